/*
 * Sealed positional record holding a string Tipo, a PlanoFinanceiroId and an amount.
 */
namespace Horizon.Application.DTOs.ContasPagar;

public sealed record SalvarRetencaoTituloPagarCommand(
    int Id,
    string Tipo,
    int PlanoFinanceiroId,
    decimal Valor
);
