/*
 * Declares a report query that returns Projeto records for nullable codigo, nome and status
 * filters.
 */
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;

public interface IProjetoRelatorioQueryRepository
{
    Task<List<Projeto>> ObterRelatorioProjetosAsync(string? codigo, string? nome, string? status);
}
