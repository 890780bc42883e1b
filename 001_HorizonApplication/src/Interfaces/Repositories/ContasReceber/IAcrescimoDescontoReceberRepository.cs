/*
 * Storage contract for one receivable installment's history of surcharges and discounts: read,
 * save one entry, delete by id.
 */
using Horizon.Domain.Entities.ContasReceber;

namespace Horizon.Application.Interfaces.Repositories.ContasReceber
{
    public interface IAcrescimoDescontoReceberRepository
    {
        Task<List<AcrescimoDescontoParcelaReceber>> ObterEvolucoesPorParcelaAsync(int parcelaId);
        Task SalvarEvolucaoAsync(AcrescimoDescontoParcelaReceber evolucao);
        Task ExcluirEvolucaoAsync(int id);
    }
}
