/*
 * Serves the received-payments report query by handing every filter straight to the injected
 * repository. It returns the repository's list unchanged, with no validation, defaults or
 * post-processing of its own.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber.Relatorios;

namespace Horizon.Application.Services.ContasReceber.Relatorios;

public class ContasRecebidasRelatorioQueryService
{
    private readonly IContasRecebidasRelatorioQueryRepository _repository;

    public ContasRecebidasRelatorioQueryService(IContasRecebidasRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// The last three filters are null when omitted. Every argument is forwarded in the same
    /// position, so a change to this parameter list must match the repository's signature.
    /// </summary>
    public async Task<List<RelatorioContasRecebidasDto>> ObterRelatorioContasRecebidasAsync(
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
        return await _repository.ObterRelatorioContasRecebidasAsync(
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
            contaCaixaId);
    }
}
