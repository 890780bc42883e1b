/*
 * Source record kinds for reconciled entries, numbered 1 to 4.
 */
namespace Horizon.Domain.Enuns;

public enum OrigemLancamento
{
    MovimentacaoFinanceira = 1,
    BaixaTituloPagar = 2,
    BaixaTituloReceber = 3,
    TransferenciaConta = 4
}
