/*
 * Storage contract for card entries: filtered search, save with an installment count that defaults
 * to 1, removal, and closing a statement from entry ids plus a base payable title.
 */
using Horizon.Domain.Entities.CartoesCredito;
using Horizon.Domain.Entities.ContasPagar;

namespace Horizon.Application.Interfaces.Repositories.CartoesCredito
{
    public interface ILancamentoCartaoCreditoRepository
    {
        Task<List<LancamentoCartaoCredito>> BuscarFiltradoAsync(int? cartaoCreditoId, DateTime? emissaoInicio, DateTime? emissaoFim, int? planoFinanceiroId, int? centroCustoId, bool apenasAbertos = false);
        Task SalvarAsync(LancamentoCartaoCredito lancamento, int numeroParcelas = 1);
        Task RemoverAsync(LancamentoCartaoCredito lancamento);
        Task FecharFaturaAsync(List<int> lancamentosIds, TituloPagar tituloBase);
    }
}
