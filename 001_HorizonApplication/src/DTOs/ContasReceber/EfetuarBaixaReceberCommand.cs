/*
 * Positional record that takes a read-only list of ParcelasIds, so a single command covers several
 * ids sharing one type, date, accounts and note.
 */
using Horizon.Domain.Enuns;

namespace Horizon.Application.DTOs.ContasReceber;

public sealed record EfetuarBaixaReceberCommand(
    System.Collections.Generic.IReadOnlyList<int> ParcelasIds,
    TipoBaixaReceber Tipo,
    System.DateTime DataBaixa,
    int? ContaCaixaId,
    int? ContaBancoId,
    string? Observacao);
