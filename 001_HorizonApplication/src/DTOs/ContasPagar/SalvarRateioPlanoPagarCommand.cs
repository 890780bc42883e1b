/*
 * Sealed positional record pairing a PlanoFinanceiroId with a percentage and an amount.
 */
namespace Horizon.Application.DTOs.ContasPagar;

public sealed record SalvarRateioPlanoPagarCommand(
    int Id,
    int PlanoFinanceiroId,
    decimal Percentual,
    decimal Valor
);
