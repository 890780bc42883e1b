/*
 * Query contract that lists payable installments by creditor, document, holder, title number and
 * payment date range.
 */
using Horizon.Domain.Entities.ContasPagar;

namespace Horizon.Application.Interfaces.Repositories.ContasPagar
{
    public interface IConsultaTituloPagarRepository
    {
        Task<List<ParcelaTituloPagar>> ConsultarParcelasAsync(
            int? credorId,
            int? documentoId,
            int? titularidadeId,
            string? numeroTitulo,
            DateTime? dataPagamentoInicio,
            DateTime? dataPagamentoFim);
    }
}
