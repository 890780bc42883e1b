/*
 * Fetches financial-association report rows as DTOs by passing four optional text filters
 * unchanged to the injected query repository, which alone decides how each filter narrows the
 * result. This service adds no filtering, sorting or mapping.
 */
using Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;
using Horizon.Application.DTOs.Projetos;

namespace Horizon.Application.Services.Projetos.Relatorios;

public class AssociacaoFinanceiraRelatorioQueryService
{
    private readonly IAssociacaoFinanceiraRelatorioQueryRepository _repository;

    public AssociacaoFinanceiraRelatorioQueryService(IAssociacaoFinanceiraRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<RelatorioAssociacaoFinanceiraDto>> ObterRelatorioAssociacoesAsync(
        string? projetoNome,
        string? mascara,
        string? credorClienteNome,
        string? tipo)
    {
        return await _repository.ObterRelatorioAssociacoesAsync(
            projetoNome,
            mascara,
            credorClienteNome,
            tipo);
    }
}
