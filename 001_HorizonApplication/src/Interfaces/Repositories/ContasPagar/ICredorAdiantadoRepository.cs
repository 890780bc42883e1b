/*
 * Storage contract for creditor advances: filtered search, save, removal by id, and spending a
 * credit by generating a title from a command.
 */
using Horizon.Domain.Entities.ContasPagar;

namespace Horizon.Application.Interfaces.Repositories.ContasPagar
{
    public interface ICredorAdiantadoRepository
    {
        Task<List<CredorAdiantado>> BuscarFiltradoAsync(int? credorId, int? titularidadeId);
        Task SalvarAsync(CredorAdiantado adiantado);
        Task RemoverAsync(int id);
        Task ConsumirCreditoGerandoTituloAsync(Application.DTOs.ContasPagar.ConsumirCreditoAdiantadoCommand comando);
    }
}
