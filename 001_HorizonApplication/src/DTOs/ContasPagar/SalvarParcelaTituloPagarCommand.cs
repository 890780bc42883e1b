/*
 * Sealed positional record with a number, a nullable date, an amount, a boolean flag and two
 * incremental adjustment amounts.
 */
namespace Horizon.Application.DTOs.ContasPagar;

public sealed record SalvarParcelaTituloPagarCommand(
    int Id,
    int NumeroParcela,
    DateTime? DataVencimento,
    decimal ValorParcela,
    bool Quitada,
    decimal ValorAcrescimoIncremental,
    decimal ValorDescontoIncremental
);
