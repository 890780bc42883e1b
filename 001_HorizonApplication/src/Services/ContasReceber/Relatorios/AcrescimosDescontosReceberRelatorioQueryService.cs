using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber.Relatorios;

namespace Horizon.Application.Services.ContasReceber.Relatorios;

/// <summary>
/// Returns report rows of the same DTO type that AcrescimosDescontosReceberRelatorioExportService
/// renders.
/// </summary>
public class AcrescimosDescontosReceberRelatorioQueryService
{
    private readonly IAcrescimosDescontosReceberRelatorioQueryRepository _repository;

    public AcrescimosDescontosReceberRelatorioQueryService(IAcrescimosDescontosReceberRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// tipoMovimento ("Todos", "Acrescimo" or "Desconto") is passed to the repository unchanged.
    /// </summary>
    public async Task<List<RelatorioAcrescimoDescontoReceberDto>> ObterRelatorioAsync(
        int? titularidadeId, int? centroCustoId, int? planoFinanceiroId, int? clienteId, int? documentoId,
        string tipoMovimento, DateTime? dataInicio, DateTime? dataFim)
    {
        return await _repository.ObterRelatorioAsync(
            titularidadeId, centroCustoId, planoFinanceiroId, clienteId, documentoId, tipoMovimento, dataInicio, dataFim);
    }
}
