/*
 * Fetches projects for the project report by passing optional code, name and status filters
 * unchanged to the injected query repository, which decides how each filter narrows the list. This
 * service adds nothing on top.
 */
using Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Services.Projetos.Relatorios;

public class ProjetoRelatorioQueryService
{
    private readonly IProjetoRelatorioQueryRepository _repository;

    public ProjetoRelatorioQueryService(IProjetoRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<Projeto>> ObterRelatorioProjetosAsync(
        string? codigo,
        string? nome,
        string? status)
    {
        return await _repository.ObterRelatorioProjetosAsync(
            codigo,
            nome,
            status);
    }
}
