/*
 * Thin wrapper over IBaixasTitulosPagarRelatorioQueryRepository: the eleven filters go to the
 * repository in the same order and its list comes back unchanged, in the element type that
 * BaixasTitulosPagarRelatorioExportService renders.
 */
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar.Relatorios;

namespace Horizon.Application.Services.ContasPagar.Relatorios;

/// <summary>
/// Pass-through over the payable settlements report repository.
/// </summary>
public class BaixasTitulosPagarRelatorioQueryService
{
    private readonly IBaixasTitulosPagarRelatorioQueryRepository _repository;

    public BaixasTitulosPagarRelatorioQueryService(IBaixasTitulosPagarRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Several filters share a type (titularidadeId and titularidadeContaId, the two dates, the two
    /// values), so an argument swap compiles silently; keep the order matching the repository.
    /// </summary>
    public async Task<List<RelatorioBaixaTituloPagarDto>> ObterRelatorioBaixasAsync(
        int? titularidadeId,
        int? centroCustoId,
        int? credorId,
        int? documentoId,
        DateTime? dataBaixaInicio,
        DateTime? dataBaixaFim,
        decimal? valorMinimo,
        decimal? valorMaximo,
        int? planoFinanceiroId,
        int? titularidadeContaId,
        string? tipoBaixa)
    {
        return await _repository.ObterRelatorioBaixasAsync(
            titularidadeId,
            centroCustoId,
            credorId,
            documentoId,
            dataBaixaInicio,
            dataBaixaFim,
            valorMinimo,
            valorMaximo,
            planoFinanceiroId,
            titularidadeContaId,
            tipoBaixa);
    }
}
