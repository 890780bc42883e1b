/*
 * Passes the five nullable titleholder report filters (code, name, CPF/CNPJ, type and status)
 * unchanged to the query repository and returns its list. The result is the same List of
 * Titularidade that TitularidadeRelatorioExportService takes for CSV or PDF output.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais.Relatorios;

public class TitularidadeRelatorioQueryService
{
    private readonly ITitularidadeRelatorioQueryRepository _repository;

    public TitularidadeRelatorioQueryService(ITitularidadeRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<Titularidade>> ObterRelatorioTitularidadesAsync(
        string? codigo,
        string? nome,
        string? cpfCnpj,
        string? tipo,
        string? status)
    {
        return await _repository.ObterRelatorioTitularidadesAsync(
            codigo,
            nome,
            cpfCnpj,
            tipo,
            status);
    }
}
