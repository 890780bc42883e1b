/*
 * Hands the code, name and status filters unchanged to IDocumentoRelatorioQueryRepository and
 * returns the document types it loads.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais.Relatorios;

public class DocumentoRelatorioQueryService
{
    private readonly IDocumentoRelatorioQueryRepository _repository;

    public DocumentoRelatorioQueryService(IDocumentoRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<Documento>> ObterRelatorioDocumentosAsync(string? codigo, string? nome, string? status)
    {
        // This is a straight pass-through with no added filtering.
        return await _repository.ObterRelatorioDocumentosAsync(codigo, nome, status);
    }
}
