/*
 * Forwards cash-book report filters unchanged to an injected repository and returns its rows.
 * These rows have the element type that LivroCaixaRelatorioExportService takes.
 */
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Application.Interfaces.Repositories.CaixasBanco.Relatorios;

namespace Horizon.Application.Services.CaixasBanco.Relatorios;

public class LivroCaixaRelatorioQueryService
{
    private readonly ILivroCaixaRelatorioQueryRepository _repository;

    public LivroCaixaRelatorioQueryService(ILivroCaixaRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// The five ids are optional and may be null, while both period bounds are non-nullable, so a
    /// caller must always supply dataInicio and dataFim.
    /// </summary>
    public async Task<List<RelatorioLivroCaixaDto>> ObterRelatorioLivroCaixaAsync(
        int? titularidadeId, int? contaBancoId, int? contaCaixaId, 
        int? documentoId, int? centroCustoId, 
        DateTime dataInicio, DateTime dataFim)
    {
        return await _repository.ObterRelatorioLivroCaixaAsync(
            titularidadeId, contaBancoId, contaCaixaId, 
            documentoId, centroCustoId, 
            dataInicio, dataFim);
    }
}
