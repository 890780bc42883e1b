/*
 * Storage contract for bank accounts: list, search by agency, status, bank, holder and account
 * number, save, removal, a related-record check, and the active accounts of one holder.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais
{
    public interface IContaBancoRepository
    {
        Task<List<ContaBanco>> ObterAsync();

        Task<List<ContaBanco>> BuscarFiltradoAsync(
            string? nomeAgencia,
            string? status,
            string? banco,
            string? titularidade,
            string? numeroConta);
        Task SalvarAsync(ContaBanco contaBanco);
        Task RemoverAsync(int id);
        Task<bool> PossuiRelacionamentosAsync(int contaBancoId);
        Task<List<ContaBanco>> BuscarAtivosPorTitularidadeAsync(int titularidadeId);
    }
}
