/*
 * Query contract that lists receivable installments by client, document, holder, title number and
 * receipt date range.
 */
using Horizon.Domain.Entities.ContasReceber;

namespace Horizon.Application.Interfaces.Repositories.ContasReceber
{
    public interface IConsultaTituloReceberRepository
    {
        Task<List<ParcelaTituloReceber>> ConsultarParcelasAsync(
            int? clienteId,
            int? documentoId,
            int? titularidadeId,
            string? numeroTitulo,
            DateTime? dataRecebimentoInicio,
            DateTime? dataRecebimentoFim);
    }
}
