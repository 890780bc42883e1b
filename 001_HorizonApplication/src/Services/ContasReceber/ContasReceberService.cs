/*
 * The application entry point for receivable titles: filtered listing, saving a title with its
 * installments, reading and saving one title's installments, removal, and next-code generation.
 * Each method awaits the matching repository call with its arguments unchanged, so validation and
 * persistence rules sit behind the repository.
 */
using Horizon.Application.Interfaces.Repositories.ContasReceber;
using Horizon.Domain.Entities.ContasReceber;

namespace Horizon.Application.Services.ContasReceber;

public class ContasReceberService
{
    private readonly IContasReceberRepository _repository;

    public ContasReceberService(IContasReceberRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Every filter defaults to null, so calling ObterAsync() with no arguments forwards seven
    /// nulls.
    /// </summary>
    public async Task<List<TituloReceber>> ObterAsync(
        int? clienteId = null,
        int? documentoId = null,
        string? numeroDocumento = null,
        int? titularidadeId = null,
        string? numeroTitulo = null,
        DateTime? dataEmissaoInicio = null,
        DateTime? dataEmissaoFim = null)
    {
        return await _repository.ObterAsync(
            clienteId,
            documentoId,
            numeroDocumento,
            titularidadeId,
            numeroTitulo,
            dataEmissaoInicio,
            dataEmissaoFim);
    }

    public async Task SalvarComParcelasAsync(TituloReceber titulo)
    {
        await _repository.SalvarComParcelasAsync(titulo);
    }

    public async Task<List<ParcelaTituloReceber>> ObterParcelasPorTituloAsync(int tituloId)
    {
        return await _repository.ObterParcelasPorTituloAsync(tituloId);
    }

    /// <summary>
    /// Takes a title id plus only the changed installments. SalvarComParcelasAsync, by contrast,
    /// receives the whole title.
    /// </summary>
    public async Task SalvarParcelasIndividualmenteAsync(int tituloId, List<ParcelaTituloReceber> parcelasModificadas)
    {
        await _repository.SalvarParcelasIndividualmenteAsync(tituloId, parcelasModificadas);
    }

    public async Task RemoverAsync(int id)
    {
        await _repository.RemoverAsync(id);
    }

    /// <summary>
    /// ClienteAdiantadoService uses this same repository generator before it consumes a credit.
    /// </summary>
    public async Task<string> GerarProximoCodigoAsync()
    {
        return await _repository.GerarProximoCodigoAsync();
    }
}
