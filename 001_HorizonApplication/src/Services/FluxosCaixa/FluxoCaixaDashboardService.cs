using Horizon.Application.DTOs.Relatorios.FluxosCaixa;
using Horizon.Application.Interfaces.Repositories.FluxosCaixa;

namespace Horizon.Application.Services.FluxosCaixa;

/// <summary>
/// Forwards the dashboard's and the matrix's queries to the repository with the same filter.
/// </summary>
public class FluxoCaixaDashboardService
{
    private readonly IFluxoCaixaDashboardRepository _repository;

    public FluxoCaixaDashboardService(IFluxoCaixaDashboardRepository repository)
    {
        _repository = repository;
    }

    public async Task<FluxoCaixaGraficosDto> ObterDadosGraficosAsync(FiltroFluxoCaixaDto filtro)
    {
        return await _repository.ObterDadosGraficosAsync(filtro);
    }

    public async Task<FluxoCaixaMatrizDto> ObterDadosMatrizAsync(FiltroFluxoCaixaDto filtro)
    {
        return await _repository.ObterDadosMatrizAsync(filtro);
    }
}
