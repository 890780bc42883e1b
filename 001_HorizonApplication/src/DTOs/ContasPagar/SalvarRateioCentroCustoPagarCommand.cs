/*
 * Sealed positional record pairing a CentroCustoId with a percentage and an amount.
 */
namespace Horizon.Application.DTOs.ContasPagar;

public sealed record SalvarRateioCentroCustoPagarCommand(
    int Id,
    int CentroCustoId,
    decimal Percentual,
    decimal Valor
);
