/*
 * Storage contract for clients: list, search by code, name, tax id, status and type, save,
 * removal, a related-record check, and next-code generation from a code.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais
{
    public interface IClienteRepository
    {
        Task<List<Cliente>> ObterAsync();

        Task<List<Cliente>> BuscarFiltradoAsync(
            string? codigo,
            string? nome,
            string? cpfCnpj,
            string? status,
            string? tipo);
        Task SalvarAsync(Cliente cliente);
        Task RemoverAsync(int id);
        Task<string> GerarProximoCodigoAsync(string codigo);
        Task<bool> PossuiRelacionamentosAsync(int clienteId);
    }
}
