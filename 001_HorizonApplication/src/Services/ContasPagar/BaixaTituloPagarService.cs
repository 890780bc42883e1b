/*
 * Wraps the payable write-off repository. It searches open installments by optional filters,
 * settles a set of selected installments, loads a title for editing and removes a write-off. Only
 * EfetuarBaixaAsync adds a rule of its own, requiring at least one installment.
 */
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Enuns;

namespace Horizon.Application.Services.ContasPagar;

public class BaixaTituloPagarService
{
    private readonly IBaixaTituloPagarRepository _repository;

    public BaixaTituloPagarService(IBaixaTituloPagarRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<ParcelaTituloPagar>> BuscarParcelasAbertasAsync(
        int? credorId,
        int? documentoId,
        int? titularidadeId,
        string? numeroTitulo,
        DateTime? dataInicio,
        DateTime? dataFim,
        TipoForma? formaPagamento = null,
        bool somenteSemForma = false
    )
    {
        return await _repository.BuscarParcelasAbertasAsync(credorId, documentoId, titularidadeId, numeroTitulo, dataInicio, dataFim, formaPagamento, somenteSemForma);
    }

    /// <summary>
    /// This method is not async, so the empty-selection exception is thrown at call time instead of
    /// being stored in the returned task. ParcelasIds is enumerated twice, once by Any and once by
    /// ToList.
    /// </summary>
    public Task EfetuarBaixaAsync(EfetuarBaixaPagarCommand command)
    {
        if (!command.ParcelasIds.Any())
        {
            throw new InvalidOperationException("Selecione ao menos uma parcela.");
        }

        return _repository.EfetuarBaixaAsync(command.ParcelasIds.ToList(), command.Tipo, command.DataBaixa, command.ContaCaixaId, command.ContaBancoId, command.Observacao);
    }
    public Task<TituloPagar> ObterTituloParaEdicaoAsync(int tituloPagarId)
    {
        return _repository.ObterTituloParaEdicaoAsync(tituloPagarId);
    }
    public async Task ExcluirBaixaAsync(int baixaId)
    {
        await _repository.ExcluirBaixaAsync(baixaId);
    }
}
