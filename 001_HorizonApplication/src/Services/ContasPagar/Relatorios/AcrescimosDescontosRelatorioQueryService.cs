/*
 * Forwards the report's eight optional filters to the query repository and returns its rows. The
 * rows use the same DTO type that the PDF export service takes.
 */
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar.Relatorios;

namespace Horizon.Application.Services.ContasPagar.Relatorios;

public class AcrescimosDescontosRelatorioQueryService
{
    private readonly IAcrescimosDescontosRelatorioQueryRepository _repository;

    public AcrescimosDescontosRelatorioQueryService(IAcrescimosDescontosRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<RelatorioAcrescimoDescontoDto>> ObterRelatorioAsync(
        int? titularidadeId, int? centroCustoId, int? planoFinanceiroId, int? credorId, int? documentoId,
        string? tipoMovimento, DateTime? dataInicio, DateTime? dataFim)
    {
        // Null filters are passed through unchanged. tipoMovimento is a free string, so the
        // repository decides which values it accepts.
        return await _repository.ObterRelatorioAsync(
            titularidadeId, centroCustoId, planoFinanceiroId, credorId, documentoId, tipoMovimento, dataInicio, dataFim);
    }
}
