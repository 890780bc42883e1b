/*
 * Serves the client advance statement query by forwarding its filters to the injected repository
 * and returning the resulting list unchanged.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber.Relatorios;

namespace Horizon.Application.Services.ContasReceber.Relatorios;

public class ExtratoAdiantamentoClienteRelatorioQueryService
{
    private readonly IExtratoAdiantamentoClienteRelatorioQueryRepository _repository;

    public ExtratoAdiantamentoClienteRelatorioQueryService(IExtratoAdiantamentoClienteRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<ExtratoAdiantamentoClienteDto>> ObterExtratoAsync(
        int? titularidadeId,
        int? centroCustoId,
        List<int> clientesIds,
        DateTime? dataMovimentoInicio,
        DateTime? dataMovimentoFim)
    {
        // The clientesIds reference is passed on as is, whether it is null, empty or filled. What
        // those cases mean is decided past this call.
        return await _repository.ObterExtratoAsync(
            titularidadeId,
            centroCustoId,
            clientesIds,
            dataMovimentoInicio,
            dataMovimentoFim);
    }
}
