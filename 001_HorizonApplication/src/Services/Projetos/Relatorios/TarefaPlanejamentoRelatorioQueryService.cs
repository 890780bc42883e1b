/*
 * Fetches scheduled tasks for the report by passing optional plan-name, mask and description
 * filters unchanged to the injected query repository, which alone decides matching and order. The
 * resulting list is returned as is.
 */
using Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Services.Projetos.Relatorios;

public class TarefaPlanejamentoRelatorioQueryService
{
    private readonly ITarefaPlanejamentoRelatorioQueryRepository _repository;

    public TarefaPlanejamentoRelatorioQueryService(ITarefaPlanejamentoRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<TarefaPlanejamento>> ObterRelatorioTarefasPlanejamentoAsync(
        string? planejamentoNome,
        string? mascara,
        string? descricao)
    {
        return await _repository.ObterRelatorioTarefasPlanejamentoAsync(
            planejamentoNome,
            mascara,
            descricao);
    }
}
