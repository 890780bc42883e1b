/*
 * Immutable record of the fields for editing a baixa; ContaCaixaId and ContaBancoId may each be
 * null.
 */
using Horizon.Domain.Enuns;

namespace Horizon.Application.DTOs.ContasPagar;

public sealed record EditarBaixaPagarCommand(
    int BaixaId,
    TipoBaixaPagar Tipo,
    DateTime DataBaixa,
    int? ContaCaixaId,
    int? ContaBancoId,
    string Observacao);
