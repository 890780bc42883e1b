/*
 * Storage contract for receivable titles. It offers a filtered read where every filter is
 * optional, and saves a title together with its installments. It reads or saves one title's
 * installments, removes a title by id, and returns the next code as a string.
 */
using Horizon.Domain.Entities.ContasReceber;

namespace Horizon.Application.Interfaces.Repositories.ContasReceber
{
    public interface IContasReceberRepository
    {
        Task<List<TituloReceber>> ObterAsync(
            int? clienteId = null,
            int? documentoId = null,
            string? numeroDocumento = null,
            int? titularidadeId = null,
            string? numeroTitulo = null,
            DateTime? dataEmissaoInicio = null,
            DateTime? dataEmissaoFim = null);
        Task SalvarComParcelasAsync(TituloReceber titulo);
        Task<List<ParcelaTituloReceber>> ObterParcelasPorTituloAsync(int tituloId);
        Task SalvarParcelasIndividualmenteAsync(int tituloId, List<ParcelaTituloReceber> parcelasModificadas);
        Task RemoverAsync(int id);
        Task<string> GerarProximoCodigoAsync();
    }
}
