/*
 * Contract for reconciliation storage. It builds a statement and its items from one filter and
 * gives the opening balance. It marks chosen items reconciled on a date, undoes reconciliations by
 * id, and splits a source over plans and cost centers.
 */
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Domain.Enuns;

namespace Horizon.Application.Interfaces.Repositories.CaixasBanco
{
    public interface IConciliacaoRepository
    {
        Task<ResultadoExtratoConciliacao> ObterExtratoAsync(FiltroConciliacao filtro);
        Task<decimal> ObterSaldoInicialContaAsync(FiltroConciliacao filtro);
        Task<List<ItemExtratoConciliacao>> MontarItensAsync(FiltroConciliacao filtro);
        Task ConciliarAsync(List<ItemExtratoConciliacao> itens, DateTime dataConciliacao, FiltroConciliacao filtro);
        Task DesconciliarAsync(List<int> lancamentoConciliadoIds);
        Task<RateioDetalheDto> ObterRateioDetalheAsync(OrigemLancamento origem, int origemId);
    }
}
