/*
 * Declares a report query that returns TarefaPlanejamento records for nullable planejamentoNome,
 * mascara and descricao filters.
 */
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;

public interface ITarefaPlanejamentoRelatorioQueryRepository
{
    Task<List<TarefaPlanejamento>> ObterRelatorioTarefasPlanejamentoAsync(
        string? planejamentoNome, string? mascara, string? descricao);
}
