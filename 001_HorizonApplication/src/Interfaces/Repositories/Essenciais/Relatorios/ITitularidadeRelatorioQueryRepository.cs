/*
 * Declares a single report query that returns Titularidade records for nullable codigo, nome,
 * cpfCnpj, tipo and status filters.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;

public interface ITitularidadeRelatorioQueryRepository
{
    Task<List<Titularidade>> ObterRelatorioTitularidadesAsync(
        string? codigo,
        string? nome,
        string? cpfCnpj,
        string? tipo,
        string? status);
}
