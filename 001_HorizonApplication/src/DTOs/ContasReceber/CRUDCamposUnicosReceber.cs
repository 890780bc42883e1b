/*
 * Positional records that carry the input values for save commands; they hold data only, compare
 * by value and do no validation of their own.
 */
namespace Horizon.Application.DTOs.ContasReceber;

public sealed record SalvarRateioPlanoReceberCommand(
    int Id,
    int PlanoFinanceiroId,
    decimal Percentual,
    decimal Valor);

public sealed record SalvarRetencaoTituloReceberCommand(
    int Id,
    string Tipo,
    int PlanoFinanceiroId,
    decimal Valor);

public sealed record SalvarRateioCentroCustoReceberCommand(
    int Id,
    int CentroCustoId,
    decimal Percentual,
    decimal Valor);

/// <summary>
/// Unlike the three records above, this one and the next are not sealed, so other records can
/// derive from them; either account id may be null.
/// </summary>
public record SalvarBaixaTituloReceberCommand(
    int Id,
    int ParcelaTituloReceberId,
    string TipoBaixa,
    DateTime DataBaixa,
    decimal ValorBruto,
    decimal ValorLiquido,
    int? ContaCaixaId,
    int? ContaBancoId,
    string Observacao);

public record SalvarClienteAdiantadoCommand(
    int Id,
    int ClienteId,
    int TitularidadeId,
    decimal ValorCredito,
    DateTime DataRegistro,
    string Observacao);
