/*
 * Declares asynchronous operations on Titularidade records in the same shape as the Credor
 * contract: listing, filtered search, saving, removal, next-code generation and a relationship
 * check.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais;

public interface ITitularidadeRepository
{
    Task<List<Titularidade>> ObterAsync();
    Task<List<Titularidade>> BuscarFiltradoAsync(string? codigo, string? nome, string? cpfCnpj, string? status, string? tipo);
    Task SalvarAsync(Titularidade titularidade);
    Task RemoverAsync(int id);
    Task<string> GerarProximoCodigoAsync();
    Task<bool> PossuiRelacionamentosAsync(int titularidadeId);
}
