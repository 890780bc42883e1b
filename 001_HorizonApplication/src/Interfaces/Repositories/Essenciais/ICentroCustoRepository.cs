/*
 * Storage contract for cost centers: list, search, save, removal, a related-record check, and
 * next-code generation from a given code string.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais
{
    public interface ICentroCustoRepository
    {
        Task<List<CentroCusto>> ObterTodosAsync();
        Task<List<CentroCusto>> BuscarFiltradoAsync(string? codigo, string? nome, string? status);
        Task SalvarAsync(CentroCusto centroCusto);
        Task RemoverAsync(int id);
        Task<string> GerarProximoCodigoAsync(string codigo);
        Task<bool> PossuiRelacionamentosAsync(int centroCustoId);
    }
}
