/*
 * Fetches project tasks for the EAP report by passing optional project-name, mask, description and
 * type filters unchanged to the injected query repository. Matching and ordering are left to the
 * repository, and the list is returned as is.
 */
using Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Services.Projetos.Relatorios;

public class TarefaProjetoRelatorioQueryService
{
    private readonly ITarefaProjetoRelatorioQueryRepository _repository;

    public TarefaProjetoRelatorioQueryService(ITarefaProjetoRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<TarefaProjeto>> ObterRelatorioTarefasAsync(
        string? projetoNome,
        string? mascara,
        string? descricao,
        string? tipo)
    {
        return await _repository.ObterRelatorioTarefasAsync(
            projetoNome,
            mascara,
            descricao,
            tipo);
    }
}
