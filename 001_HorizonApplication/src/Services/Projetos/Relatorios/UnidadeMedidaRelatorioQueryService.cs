/*
 * Fetches units of measure for the report by passing optional code, description and status filters
 * unchanged to the injected query repository, which decides how each filter narrows the list.
 * Nothing is filtered, sorted or mapped here.
 */
using Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Services.Projetos.Relatorios;

public class UnidadeMedidaRelatorioQueryService
{
    private readonly IUnidadeMedidaRelatorioQueryRepository _repository;

    public UnidadeMedidaRelatorioQueryService(IUnidadeMedidaRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<UnidadeMedida>> ObterRelatorioUnidadesMedidaAsync(
        string? codigo,
        string? descricao,
        string? status)
    {
        return await _repository.ObterRelatorioUnidadesMedidaAsync(
            codigo,
            descricao,
            status);
    }
}
