/*
 * Declares operations on TarefaProjeto scoped to a projeto: listing by projeto id, saving, removal
 * by entity, and RecalcularTotaisEAPAsync.
 */
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Interfaces.Repositories.Projetos;

public interface ITarefaProjetoRepository
{
    Task<List<TarefaProjeto>> ObterPorProjetoAsync(int projetoId);
    Task SalvarAsync(TarefaProjeto tarefa);
    Task RemoverAsync(TarefaProjeto tarefa);
    Task RecalcularTotaisEAPAsync(int projetoId);
}
