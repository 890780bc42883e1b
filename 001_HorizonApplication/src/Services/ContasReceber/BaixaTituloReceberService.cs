/*
 * A thin service over the receivables settlement repository. It searches open installments with
 * optional filters, settles a selected set, loads a title for editing and deletes a settlement.
 * Only settlement adds a rule of its own, rejecting an empty selection. Every other method
 * forwards its arguments unchanged.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Enuns;

namespace Horizon.Application.Services.ContasReceber;

public class BaixaTituloReceberService
{
    private readonly IBaixaTituloReceberRepository _repository;

    public BaixaTituloReceberService(IBaixaTituloReceberRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Null filters and the two trailing defaults are passed through as given. How they combine is
    /// decided by the repository.
    /// </summary>
    public async Task<List<ParcelaTituloReceber>> BuscarParcelasAbertasAsync(
        int? clienteId,
        int? documentoId,
        int? titularidadeId,
        string? numeroTitulo,
        DateTime? dataInicio,
        DateTime? dataFim,
        TipoForma? formaRecebimento = null,
        bool somenteSemForma = false)
    {
        return await _repository.BuscarParcelasAbertasAsync(
            clienteId,
            documentoId,
            titularidadeId,
            numeroTitulo,
            dataInicio,
            dataFim,
            formaRecebimento,
            somenteSemForma);
    }

    /// <summary>
    /// This method is not async, so the empty-selection exception is thrown at call time rather
    /// than stored in the returned task. Repository failures surface when the caller awaits.
    /// </summary>
    public Task EfetuarBaixaAsync(EfetuarBaixaReceberCommand command)
    {
        // An empty selection stops here. ToList then hands the repository a new list of the ids.
        if (command.ParcelasIds.Count == 0)
            throw new InvalidOperationException("Selecione ao menos uma parcela.");

        return _repository.EfetuarBaixaAsync(
            command.ParcelasIds.ToList(),
            command.Tipo,
            command.DataBaixa,
            command.ContaCaixaId,
            command.ContaBancoId,
            command.Observacao);
    }

    public Task<TituloReceber?> ObterTituloParaEdicaoAsync(int tituloReceberId)
    {
        return _repository.ObterTituloParaEdicaoAsync(tituloReceberId);
    }

    public async Task ExcluirBaixaAsync(int baixaId)
    {
        await _repository.ExcluirBaixaAsync(baixaId);
    }
}
