/*
 * Declares operations on TarefaPlanejamento: listing by planejamento id, saving the dates of one
 * tarefa, and RecalcularDatasSinteticasAsync for a planejamento.
 */
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Interfaces.Repositories.Projetos;

public interface ITarefaPlanejamentoRepository
{
    Task<List<TarefaPlanejamento>> ObterPorPlanejamentoAsync(int planejamentoId);
    Task SalvarDatasAsync(TarefaPlanejamento tarefaAtualizada);
    Task RecalcularDatasSinteticasAsync(int planejamentoId);
}
