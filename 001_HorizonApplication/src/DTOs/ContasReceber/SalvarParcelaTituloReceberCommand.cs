/*
 * Immutable input describing one parcel to save, with its amount and incremental surcharge and
 * discount values.
 */
namespace Horizon.Application.DTOs.ContasReceber;

public sealed record SalvarParcelaTituloReceberCommand(
    int Id,
    int NumeroParcela,
    DateTime? DataVencimento,
    decimal ValorParcela,
    bool Quitada,
    decimal ValorAcrescimoIncremental,
    decimal ValorDescontoIncremental
);
