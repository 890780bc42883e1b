/*
 * Exposes the paid-payables report query to callers by delegating straight to an injected
 * repository.
 */
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar.Relatorios;

namespace Horizon.Application.Services.ContasPagar.Relatorios;

public class ContasPagasRelatorioQueryService
{
    private readonly IContasPagasRelatorioQueryRepository _repository;

    public ContasPagasRelatorioQueryService(IContasPagasRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Forwards all twelve filters unchanged and in the same order. The last three default to null
    /// so callers can omit them. Nothing is validated or defaulted here, so the treatment of null
    /// filters and of start/end ranges depends on the repository.
    /// </summary>
    public async Task<List<RelatorioContasPagasDto>> ObterRelatorioContasPagasAsync(
        int? titularidadeId,
        int? centroCustoId,
        int? credorId,
        int? documentoId,
        DateTime? dataPagamentoInicio,
        DateTime? dataPagamentoFim,
        decimal? valorMinimo,
        decimal? valorMaximo,
        int? planoFinanceiroId,
        int? titularidadeContaId = null,
        int? contaBancoId = null,
        int? contaCaixaId = null)
    {
        return await _repository.ObterRelatorioContasPagasAsync(
            titularidadeId,
            centroCustoId,
            credorId,
            documentoId,
            dataPagamentoInicio,
            dataPagamentoFim,
            valorMinimo,
            valorMaximo,
            planoFinanceiroId,
            titularidadeContaId,
            contaBancoId,
            contaCaixaId
        );
    }
}
