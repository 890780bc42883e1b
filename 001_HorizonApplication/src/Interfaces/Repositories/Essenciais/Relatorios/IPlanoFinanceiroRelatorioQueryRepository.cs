/*
 * Declares a single report query that returns PlanoFinanceiro records for nullable codigo,
 * descricao, tipo and status filters.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;

public interface IPlanoFinanceiroRelatorioQueryRepository
{
    Task<List<PlanoFinanceiro>> ObterRelatorioPlanosFinanceirosAsync(
        string? codigo,
        string? descricao,
        string? tipo,
        string? status);
}
