/*
 * An immutable record giving one cost-centre share of a financial movement as a percentage and a
 * value.
 */
namespace Horizon.Application.DTOs.CaixasBanco;

public sealed record SalvarRateioCentroCustoMovimentacaoCommand(
    int Id,
    int MovimentacaoFinanceiraId,
    int CentroCustoId,
    decimal Percentual,
    decimal Valor);
