/*
 * Immutable record holding one BaixaId, its TipoBaixaReceber, a date, optional ContaCaixa and
 * ContaBanco ids, and an optional note.
 */
using Horizon.Domain.Enuns;

namespace Horizon.Application.DTOs.ContasReceber;

public sealed record EditarBaixaReceberCommand(
    int BaixaId,
    TipoBaixaReceber Tipo,
    System.DateTime DataBaixa,
    int? ContaCaixaId,
    int? ContaBancoId,
    string? Observacao);
