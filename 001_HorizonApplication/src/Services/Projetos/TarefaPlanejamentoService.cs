using System.Collections.Generic;
using System.Threading.Tasks;
using Horizon.Application.DTOs.Projetos;
using Horizon.Application.Interfaces.Repositories.Projetos;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Services.Projetos;

/// <summary>
/// Passes calls through to ITarefaPlanejamentoRepository, which recalculates the synthetic tasks'
/// dates after each save.
/// </summary>
public class TarefaPlanejamentoService
{
    private readonly ITarefaPlanejamentoRepository _repository;

    public TarefaPlanejamentoService(ITarefaPlanejamentoRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<TarefaPlanejamento>> ObterPorPlanejamentoAsync(int planejamentoId)
    {
        return await _repository.ObterPorPlanejamentoAsync(planejamentoId);
    }

    /// <summary>
    /// DuracaoDias and ValorDiarioPlanejado are derived from the dates and the task, so only the
    /// keys and dates of the command are kept.
    /// </summary>
    public async Task SalvarDatasAsync(SalvarTarefaPlanejamentoCommand comando)
    {
        var entidade = new TarefaPlanejamento
        {
            Id = comando.Id,
            PlanejamentoId = comando.PlanejamentoId,
            TarefaProjetoId = comando.TarefaProjetoId,
            DataInicio = comando.DataInicio ?? default,
            DataTermino = comando.DataTermino ?? default
        };

        // Validar runs before the repository call, so a missing or reversed date stops the save.
        entidade.Validar();
        await _repository.SalvarDatasAsync(entidade);
    }
}
