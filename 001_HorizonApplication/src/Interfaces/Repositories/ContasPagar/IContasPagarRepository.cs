/*
 * Storage contract for payable titles. It offers a filtered read where every filter is optional,
 * and saves a title together with its installments. It reads or saves one title's installments,
 * removes a title by id, and returns the next code as a string.
 */
using Horizon.Domain.Entities.ContasPagar;

namespace Horizon.Application.Interfaces.Repositories.ContasPagar
{
    public interface IContasPagarRepository
    {
        Task<List<TituloPagar>> ObterAsync(
            int? credorId = null,
            int? documentoId = null,
            string? numeroDocumento = null,
            int? titularidadeId = null,
            string? numeroTitulo = null,
            DateTime? dataEmissaoInicio = null,
            DateTime? dataEmissaoFim = null);
        Task SalvarComParcelasAsync(TituloPagar titulo);
        Task<List<ParcelaTituloPagar>> ObterParcelasPorTituloAsync(int tituloId);
        Task SalvarParcelasIndividualmenteAsync(int tituloId, List<ParcelaTituloPagar> parcelasModificadas);
        Task RemoverAsync(int id);
        Task<string> GerarProximoCodigoAsync();
    }
}
