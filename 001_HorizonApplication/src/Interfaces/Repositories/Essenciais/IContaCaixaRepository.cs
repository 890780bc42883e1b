/*
 * Storage contract for cash accounts: list, search by number, name, holder and status, save,
 * removal, a related-record check, and the active accounts of one holder.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais
{
    public interface IContaCaixaRepository
    {
        Task<List<ContaCaixa>> ObterAsync();

        Task<List<ContaCaixa>> BuscarFiltradoAsync(
            string? numeroConta,
            string? nomeConta,
            string? titularidade,
            string? status);
        Task SalvarAsync(ContaCaixa contaCaixa);
        Task RemoverAsync(int id);
        Task<bool> PossuiRelacionamentosAsync(int contaCaixaId);
        Task<List<ContaCaixa>> BuscarAtivosPorTitularidadeAsync(int titularidadeId);
    }
}
