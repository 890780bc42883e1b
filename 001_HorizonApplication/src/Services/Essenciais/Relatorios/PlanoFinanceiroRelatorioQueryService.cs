/*
 * Forwards the four nullable financial-plan report filters (code, description, type and status) to
 * the query repository and returns its list. That is the same List of PlanoFinanceiro the plan
 * export service takes.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais.Relatorios;

public class PlanoFinanceiroRelatorioQueryService
{
    private readonly IPlanoFinanceiroRelatorioQueryRepository _repository;

    public PlanoFinanceiroRelatorioQueryService(IPlanoFinanceiroRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<PlanoFinanceiro>> ObterRelatorioPlanosFinanceirosAsync(
        string? codigo,
        string? descricao,
        string? tipo,
        string? status)
    {
        return await _repository.ObterRelatorioPlanosFinanceirosAsync(
            codigo,
            descricao,
            tipo,
            status);
    }
}
