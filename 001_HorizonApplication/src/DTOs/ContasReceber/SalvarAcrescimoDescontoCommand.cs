/*
 * Immutable record pairing each of ValorAcrescimo and ValorDesconto with a nullable
 * PlanoFinanceiro id, alongside ValorLiquidoAtual.
 */
namespace Horizon.Application.DTOs.ContasReceber;

public sealed record SalvarAcrescimoDescontoCommand(
    int Id,
    int ParcelaTituloReceberId,
    DateTime DataRegistro,
    decimal ValorAcrescimo,
    int? PlanoFinanceiroAcrescimoId,
    decimal ValorDesconto,
    int? PlanoFinanceiroDescontoId,
    decimal ValorLiquidoAtual);
