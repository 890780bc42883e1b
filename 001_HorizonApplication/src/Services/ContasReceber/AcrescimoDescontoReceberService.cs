/*
 * Checks and normalizes an increase/discount entry for one installment, then saves it. Lookups and
 * deletes go straight to the repository. The save path rounds both amounts first, runs every check
 * on the rounded values, and clears plan ids for unused sides before the repository call.
 */
using Horizon.Application.Interfaces.Repositories.ContasReceber;
using Horizon.Domain.Entities.ContasReceber;

namespace Horizon.Application.Services.ContasReceber;

public class AcrescimoDescontoReceberService
{
    private readonly IAcrescimoDescontoReceberRepository _repository;

    public AcrescimoDescontoReceberService(IAcrescimoDescontoReceberRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<AcrescimoDescontoParcelaReceber>> ObterEvolucoesPorParcelaAsync(int parcelaId)
    {
        return await _repository.ObterEvolucoesPorParcelaAsync(parcelaId);
    }

    public async Task SalvarEvolucaoAsync(AcrescimoDescontoParcelaReceber evolucao)
    {
        // Rounding comes before the checks, so an amount like 0.004 becomes 0 and is then treated
        // as absent by the zero rules below.
        evolucao.ValorAcrescimo = Math.Round(evolucao.ValorAcrescimo, 2);
        evolucao.ValorDesconto = Math.Round(evolucao.ValorDesconto, 2);

        if (evolucao.ValorAcrescimo < 0 || evolucao.ValorDesconto < 0)
            throw new InvalidOperationException("Os valores não podem ser negativos.");

        // At least one side must remain positive after rounding. An entry with both amounts at
        // zero is rejected, not saved.
        if (evolucao.ValorAcrescimo == 0 && evolucao.ValorDesconto == 0)
            throw new InvalidOperationException("Informe um valor de acréscimo ou de desconto.");

        if (evolucao.ValorAcrescimo > 0 && evolucao.PlanoFinanceiroAcrescimoId is null)
            throw new InvalidOperationException("Informe o plano financeiro do acréscimo.");

        if (evolucao.ValorDesconto > 0 && evolucao.PlanoFinanceiroDescontoId is null)
            throw new InvalidOperationException("Informe o plano financeiro do desconto.");

        // A side at zero has its plan id cleared, so a saved entry only carries a plan id for a
        // side with a positive amount.
        if (evolucao.ValorAcrescimo == 0)
            evolucao.PlanoFinanceiroAcrescimoId = null;

        if (evolucao.ValorDesconto == 0)
            evolucao.PlanoFinanceiroDescontoId = null;

        await _repository.SalvarEvolucaoAsync(evolucao);
    }

    public async Task ExcluirEvolucaoAsync(int id)
    {
        await _repository.ExcluirEvolucaoAsync(id);
    }
}
