/*
 * Positional records carrying a financial movement to save, with its cost-center and
 * financial-plan allocation lists nested inside.
 */
namespace Horizon.Application.DTOs.CaixasBanco;

public sealed record SalvarMovimentacaoFinanceiraCommand(
    int Id,
    int CredorId,
    int TitularidadeId,
    int DocumentoId,
    string NumeroDocumento,
    DateTime? DataMovimentacao,
    string TipoMovimentacao,
    decimal ValorTotal,
    int ContaCaixaId,
    int ContaBancoId,
    string? Observacoes,
    List<SalvarRateioCentroCustoMovimentacaoCommand> RateiosCentrosCusto,
    List<SalvarRateioPlanoMovimentacaoCommand> RateiosPlanos
);

/// <summary>
/// One financial-plan allocation line, tied to its movement by MovimentacaoFinanceiraId, holding
/// both a percentage and an amount.
/// </summary>
public sealed record SalvarRateioPlanoMovimentacaoCommand(
    int Id,
    int MovimentacaoFinanceiraId,
    int PlanoFinanceiroId,
    decimal Percentual,
    decimal Valor
);
