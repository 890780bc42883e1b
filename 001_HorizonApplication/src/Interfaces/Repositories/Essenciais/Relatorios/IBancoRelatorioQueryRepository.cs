/*
 * Declares a single report query that returns Banco records for nullable codigo, nome and status
 * filters.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;

public interface IBancoRelatorioQueryRepository
{
    Task<List<Banco>> ObterRelatorioBancosAsync(string? codigo, string? nome, string? status);
}
