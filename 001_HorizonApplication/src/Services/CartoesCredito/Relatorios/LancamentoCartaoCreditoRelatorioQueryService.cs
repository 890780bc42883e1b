/*
 * Wraps ILancamentoCartaoCreditoRelatorioQueryRepository for the purchase report with a single
 * awaited call that returns the repository's list unchanged.
 */
using Horizon.Application.Interfaces.Repositories.CartoesCredito.Relatorios;
using Horizon.Domain.Entities.CartoesCredito;

namespace Horizon.Application.Services.CartoesCredito.Relatorios;

/// <summary>
/// Filters reach the repository unchanged; ids of zero or less count as no filter there.
/// </summary>
public class LancamentoCartaoCreditoRelatorioQueryService
{
    private readonly ILancamentoCartaoCreditoRelatorioQueryRepository _repository;

    public LancamentoCartaoCreditoRelatorioQueryService(ILancamentoCartaoCreditoRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Unlike LancamentoCartaoCreditoService.BuscarFiltradoAsync, apenasAbertos has no default
    /// here, so each caller must pass it; the three int? filters can be swapped without a compile
    /// error.
    /// </summary>
    public async Task<List<LancamentoCartaoCredito>> ObterRelatorioLancamentosAsync(
        int? cartaoCreditoId,
        DateTime? emissaoInicio,
        DateTime? emissaoFim,
        int? planoFinanceiroId,
        int? centroCustoId,
        bool apenasAbertos)
    {
        return await _repository.ObterRelatorioLancamentosAsync(
            cartaoCreditoId, emissaoInicio, emissaoFim, planoFinanceiroId, centroCustoId, apenasAbertos);
    }
}
