/*
 * Declares asynchronous operations on Credor records: listing, search by five nullable filters,
 * saving, removal by id, next-code generation and a relationship check.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais;

public interface ICredorRepository
{
    Task<List<Credor>> ObterAsync();
    Task<List<Credor>> BuscarFiltradoAsync(string? codigo, string? nome, string? cpfCnpj, string? status, string? tipo);
    Task SalvarAsync(Credor credor);
    Task RemoverAsync(int id);
    Task<string> GerarProximoCodigoAsync();
    Task<bool> PossuiRelacionamentosAsync(int credorId);
}
