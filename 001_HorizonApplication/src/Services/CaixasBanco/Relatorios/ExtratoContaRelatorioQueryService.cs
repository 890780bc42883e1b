/*
 * Passes account-statement filters unchanged to an injected repository and returns the list it
 * yields, adding no logic of its own.
 */
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Application.Interfaces.Repositories.CaixasBanco.Relatorios;

namespace Horizon.Application.Services.CaixasBanco.Relatorios;

public class ExtratoContaRelatorioQueryService
{
    private readonly IExtratoContaRelatorioQueryRepository _repository;

    public ExtratoContaRelatorioQueryService(IExtratoContaRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Any filter may be null and is forwarded as null; how absent ids, open date bounds and
    /// apenasConciliados narrow the result is decided by the repository.
    /// </summary>
    public async Task<List<RelatorioExtratoContaDto>> ObterExtratoAsync(
        int? titularidadeId, int? contaBancoId, int? contaCaixaId,
        DateTime? dataInicio, DateTime? dataFim, bool apenasConciliados)
    {
        return await _repository.ObterExtratoAsync(
            titularidadeId, contaBancoId, contaCaixaId,
            dataInicio, dataFim, apenasConciliados);
    }
}
