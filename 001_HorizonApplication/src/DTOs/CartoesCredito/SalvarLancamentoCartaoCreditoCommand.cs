/*
 * Immutable record carrying one credit card charge to save, with its card, plan, cost center and
 * generated payable identifiers.
 */
namespace Horizon.Application.DTOs.CartoesCredito;

public sealed record SalvarLancamentoCartaoCreditoCommand(
    int Id,
    string Descricao,
    DateTime DataEmissao,
    DateTime DataVencimentoFatura,
    decimal Valor,
    int CartaoCreditoId,
    int TitularidadeId,
    int PlanoFinanceiroId,
    int CentroCustoId,
    int TituloPagarGeradoId
);
