/*
 * Declares a report query that returns Planejamento records for nullable codigo, nome and projeto
 * filters.
 */
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;

public interface IPlanejamentoRelatorioQueryRepository
{
    Task<List<Planejamento>> ObterRelatorioPlanejamentosAsync(string? codigo, string? nome, string? projeto);
}
