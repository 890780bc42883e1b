/*
 * Storage contract for banks: full list, text-filtered search, save, removal by id, and a check
 * for related records.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais
{
    public interface IBancoRepository
    {
        Task<List<Banco>> ObterTodosAsync();
        Task<List<Banco>> BuscarFiltradoAsync(string? codigo, string? nome, string? status);
        Task SalvarAsync(Banco banco);
        Task RemoverAsync(int id);
        Task<bool> PossuiRelacionamentosAsync(int bancoId);
    }
}
