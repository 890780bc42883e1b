/*
 * Declares a single report query that returns Documento records for nullable codigo, nome and
 * status filters.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;

public interface IDocumentoRelatorioQueryRepository
{
    Task<List<Documento>> ObterRelatorioDocumentosAsync(string? codigo, string? nome, string? status);
}
