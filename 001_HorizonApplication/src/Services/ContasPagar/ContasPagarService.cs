/*
 * Exposes payable titles to callers: filtered listing, saving a title with its installments,
 * listing and saving a title's installments, deletion and next-code generation. All calls go to
 * one repository. The only logic added here is the domain Validar call before a full save.
 */
using Horizon.Application.Interfaces.Repositories.ContasPagar;
using Horizon.Domain.Entities.ContasPagar;

namespace Horizon.Application.Services.ContasPagar;

public class ContasPagarService
{
    private readonly IContasPagarRepository _repository;

    public ContasPagarService(IContasPagarRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Every filter defaults to null, so ObterAsync() with no arguments passes all nulls to the
    /// repository.
    /// </summary>
    public async Task<List<TituloPagar>> ObterAsync(
        int? credorId = null,
        int? documentoId = null,
        string? numeroDocumento = null,
        int? titularidadeId = null,
        string? numeroTitulo = null,
        DateTime? dataEmissaoInicio = null,
        DateTime? dataEmissaoFim = null
    )
    {
        return await _repository.ObterAsync(
            credorId, documentoId, numeroDocumento, titularidadeId, numeroTitulo, dataEmissaoInicio, dataEmissaoFim
        );
    }

    public async Task SalvarComParcelasAsync(TituloPagar titulo)
    {
        titulo.Validar(); // Validação do domínio antes de persistir
        await _repository.SalvarComParcelasAsync(titulo);
    }
    public async Task<List<ParcelaTituloPagar>> ObterParcelasPorTituloAsync(int tituloId)
    {
        return await _repository.ObterParcelasPorTituloAsync(tituloId);
    }

    /// <summary>
    /// Unlike SalvarComParcelasAsync, this method makes no Validar call; the list goes to the
    /// repository as given.
    /// </summary>
    public async Task SalvarParcelasIndividualmenteAsync(int tituloId, List<ParcelaTituloPagar> parcelasModificadas)
    {
        await _repository.SalvarParcelasIndividualmenteAsync(tituloId, parcelasModificadas);
    }
    public async Task RemoverAsync(int id)
    {
        await _repository.RemoverAsync(id);
    }
    public async Task<string> GerarProximoCodigoAsync()
    {
        return await _repository.GerarProximoCodigoAsync();
    }
}
