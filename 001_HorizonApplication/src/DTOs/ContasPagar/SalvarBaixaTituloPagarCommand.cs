/*
 * Positional record holding a parent id, a string type, a date, gross and net amounts, two
 * nullable account ids and an optional note.
 */
namespace Horizon.Application.DTOs.ContasPagar;

public record SalvarBaixaTituloPagarCommand(
    int Id,
    int ParcelaTituloPagarId,
    string TipoBaixa,
    DateTime DataBaixa,
    decimal ValorBruto,
    decimal ValorLiquido,
    int? ContaCaixaId,
    int? ContaBancoId,
    string? Observacao
);
