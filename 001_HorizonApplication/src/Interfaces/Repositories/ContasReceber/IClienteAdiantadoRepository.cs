/*
 * Storage contract for client advances: filtered search, save, removal by id, and spending a
 * credit by generating a title from a command.
 */
using Horizon.Domain.Entities.ContasReceber;

namespace Horizon.Application.Interfaces.Repositories.ContasReceber
{
    public interface IClienteAdiantadoRepository
    {
        Task<List<ClienteAdiantado>> BuscarFiltradoAsync(int? clienteId, int? titularidadeId);
        Task SalvarAsync(ClienteAdiantado adiantado);
        Task RemoverAsync(int id);
        Task ConsumirCreditoGerandoTituloAsync(Application.DTOs.ContasReceber.ConsumirCreditoAdiantadoCommand comando);
    }
}
