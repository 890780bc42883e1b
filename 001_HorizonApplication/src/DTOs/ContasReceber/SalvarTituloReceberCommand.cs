/*
 * Immutable input for saving a receivable title with its header values and totals. The same
 * command carries the nested parcel, financial-plan split, retention and cost-center split
 * commands, so the whole title arrives in one piece.
 */
namespace Horizon.Application.DTOs.ContasReceber;

public sealed record SalvarTituloReceberCommand(
    int Id,
    string Codigo,
    int ClienteId,
    int TitularidadeId,
    int DocumentoId,
    string NumeroDocumento,
    DateTime? DataEmissao,
    DateTime? DataPrimeiroVencimento,
    decimal ValorBruto,
    int NumeroParcelas,
    decimal ValorDescontos,
    decimal ValorRetencoes,
    decimal ValorLiquido,
    bool Ativo,
    string? Observacoes,
    List<SalvarParcelaTituloReceberCommand> Parcelas,
    List<SalvarRateioPlanoReceberCommand> RateiosPlanos,
    List<SalvarRetencaoTituloReceberCommand> Retencoes,
    List<SalvarRateioCentroCustoReceberCommand> RateiosCentrosCusto);
