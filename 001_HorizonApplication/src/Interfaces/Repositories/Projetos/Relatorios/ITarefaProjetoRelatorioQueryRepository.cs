/*
 * Declares a report query that returns TarefaProjeto records for nullable projetoNome, mascara,
 * descricao and tipo filters.
 */
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;

public interface ITarefaProjetoRelatorioQueryRepository
{
    Task<List<TarefaProjeto>> ObterRelatorioTarefasAsync(
        string? projetoNome, string? mascara, string? descricao, string? tipo);
}
