using Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Services.Projetos.Relatorios;

/// <summary>
/// Filters reach the repository unchanged, with no trimming or validation here. Null or blank
/// handling belongs to the repository.
/// </summary>
public class PlanejamentoRelatorioQueryService
{
    private readonly IPlanejamentoRelatorioQueryRepository _repository;

    public PlanejamentoRelatorioQueryService(IPlanejamentoRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<Planejamento>> ObterRelatorioPlanejamentosAsync(
        string? codigo,
        string? nome,
        string? projeto)
    {
        return await _repository.ObterRelatorioPlanejamentosAsync(
            codigo,
            nome,
            projeto);
    }
}
