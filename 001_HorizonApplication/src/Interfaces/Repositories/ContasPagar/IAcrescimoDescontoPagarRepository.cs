/*
 * Storage contract for one payable installment's history of surcharges and discounts: read, save
 * one entry, delete by id.
 */
using Horizon.Domain.Entities.ContasPagar;

namespace Horizon.Application.Interfaces.Repositories.ContasPagar
{
    public interface IAcrescimoDescontoPagarRepository
    {
        Task<List<AcrescimoDescontoParcelaPagar>> ObterEvolucoesPorParcelaAsync(int parcelaId);
        Task SalvarEvolucaoAsync(AcrescimoDescontoParcelaPagar evolucao);
        Task ExcluirEvolucaoAsync(int id);
    }
}
