/*
 * Declares two mirrored sets of operations on FormaPagamentoRecebimentoRateioCommand rateios, one
 * for Pagamento parcelas and one for Recebimento parcelas, each keyed by parcelaId. Save and
 * remove return a Resultado, and reads return the same command type that is saved.
 */
using Horizon.Application.DTOs.FormasPagamentoRecebimento;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.FormasPagamentoRecebimento;

public interface IFormaPagamentoRecebimentoRepository
{
    // ==========================================
    // OPERAÇÕES PARA PAGAMENTOS (Contas a Pagar)
    // ==========================================
    Task<Resultado> SalvarRateioPagamentoAsync(
        int parcelaId,
        IEnumerable<FormaPagamentoRecebimentoRateioCommand> rateios);

    /// <summary>
    /// Reads back the rateios of one parcela as the same command type passed to
    /// SalvarRateioPagamentoAsync.
    /// </summary>
    Task<IEnumerable<FormaPagamentoRecebimentoRateioCommand>> ObterRateiosPagamentoPorParcelaAsync(
        int parcelaId);

    Task<Resultado> RemoverRateioPagamentoAsync(int parcelaId);

    // ==========================================
    // OPERAÇÕES PARA RECEBIMENTOS (Contas a Receber)
    // ==========================================
    Task<Resultado> SalvarRateioRecebimentoAsync(
        int parcelaId,
        IEnumerable<FormaPagamentoRecebimentoRateioCommand> rateios);

    Task<IEnumerable<FormaPagamentoRecebimentoRateioCommand>> ObterRateiosRecebimentoPorParcelaAsync(
        int parcelaId);

    Task<Resultado> RemoverRateioRecebimentoAsync(int parcelaId);
}
