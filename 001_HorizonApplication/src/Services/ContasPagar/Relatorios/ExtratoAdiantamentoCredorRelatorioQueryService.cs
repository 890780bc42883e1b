/*
 * Serves the creditor advance statement query by passing the filters straight through to an
 * injected repository.
 */
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar.Relatorios;

namespace Horizon.Application.Services.ContasPagar.Relatorios;

public class ExtratoAdiantamentoCredorRelatorioQueryService
{
    private readonly IExtratoAdiantamentoCredorRelatorioQueryRepository _repository;

    public ExtratoAdiantamentoCredorRelatorioQueryService(IExtratoAdiantamentoCredorRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// The creditor list and every other filter are forwarded unchanged. Nothing here checks for
    /// null, empty lists or date order.
    /// </summary>
    public async Task<List<ExtratoAdiantamentoCredorDto>> ObterExtratoAsync(
        int? titularidadeId,
        int? centroCustoId,
        List<int>? credoresIds,
        DateTime? dataMovimentoInicio,
        DateTime? dataMovimentoFim)
    {
        return await _repository.ObterExtratoAsync(
            titularidadeId,
            centroCustoId,
            credoresIds,
            dataMovimentoInicio,
            dataMovimentoFim
        );
    }
}
