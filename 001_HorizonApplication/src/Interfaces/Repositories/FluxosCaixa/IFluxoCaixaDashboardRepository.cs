/*
 * Declares two queries that take the same FiltroFluxoCaixaDto filter: one returns matrix data and
 * the other returns chart data.
 */
using Horizon.Application.DTOs.Relatorios.FluxosCaixa;

namespace Horizon.Application.Interfaces.Repositories.FluxosCaixa;

public interface IFluxoCaixaDashboardRepository
{
    Task<FluxoCaixaMatrizDto> ObterDadosMatrizAsync(FiltroFluxoCaixaDto filtro);

    Task<FluxoCaixaGraficosDto> ObterDadosGraficosAsync(FiltroFluxoCaixaDto filtro);
}
