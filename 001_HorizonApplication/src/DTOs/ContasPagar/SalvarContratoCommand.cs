/*
 * Immutable records carrying input for saving a creditor credit and an installment's addition and
 * discount; they hold data only, with no logic.
 */
namespace Horizon.Application.DTOs.ContasPagar;
public record SalvarCredorAdiantadoCommand(
    int Id,
    int CredorId,
    int TitularidadeId,
    decimal ValorCredito,
    DateTime DataRegistro,
    string Observacao
);
/// <summary>
/// Both plan ids are nullable, so either may be omitted.
/// </summary>
public sealed record SalvarAcrescimoDescontoCommand(
    int Id,
    int ParcelaTituloPagarId,
    DateTime DataRegistro,
    decimal ValorAcrescimo,
    int? PlanoFinanceiroAcrescimoId,
    decimal ValorDesconto,
    int? PlanoFinanceiroDescontoId,
    decimal ValorLiquidoAtual
);
