/*
 * Declares asynchronous operations on Documento records: listing, search by three nullable
 * filters, saving, removal by id and a relationship check by id.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais;

public interface IDocumentoRepository
{
    Task<List<Documento>> ObterAsync();
    Task<List<Documento>> BuscarFiltradoAsync(string? codigo, string? nome, string? status);
    Task SalvarAsync(Documento documento);
    Task RemoverAsync(int id);
    Task<bool> PossuiRelacionamentosAsync(int documentoId);
}
