/*
 * Storage contract for account transfers: read within an optional date range, save and remove.
 */
using Horizon.Domain.Entities.CaixasBanco;

namespace Horizon.Application.Interfaces.Repositories.CaixasBanco
{
    public interface ITransferenciaContaRepository
    {
        Task<List<TransferenciaConta>> ObterAsync(DateTime? dataInicio = null, DateTime? dataFim = null);
        Task SalvarAsync(TransferenciaConta transferencia);
        Task RemoverAsync(TransferenciaConta transferencia);
    }
}
