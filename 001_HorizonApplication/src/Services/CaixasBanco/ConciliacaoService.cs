/*
 * Exposes statement reconciliation operations by awaiting the matching method of the injected
 * IConciliacaoRepository and returning its result unchanged. These operations are reading a
 * statement, reconciling and unreconciling items, and fetching allocation detail. The service does
 * no filtering, validation or state handling beyond holding the repository reference.
 */
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Application.Interfaces.Repositories.CaixasBanco;
using Horizon.Domain.Enuns;

namespace Horizon.Application.Services.CaixasBanco;

public class ConciliacaoService
{
    private readonly IConciliacaoRepository _repository;

    public ConciliacaoService(IConciliacaoRepository repository)
    {
        _repository = repository;
    }

    public async Task<ResultadoExtratoConciliacao> ObterExtratoAsync(FiltroConciliacao filtroconciliado)
    {
        return await _repository.ObterExtratoAsync(filtroconciliado);
    }

    private async Task<decimal> ObterSaldoInicialContaAsync(FiltroConciliacao filtroconciliado)
    {
        return await _repository.ObterSaldoInicialContaAsync(filtroconciliado);
    }

    private async Task<List<ItemExtratoConciliacao>> MontarItensAsync(FiltroConciliacao filtroconciliado)
    {
        return await _repository.MontarItensAsync(filtroconciliado);
    }

    /// <summary>
    /// The reconciliation date and the filter are handed to the repository together with the items;
    /// what gets recorded for each item is decided there.
    /// </summary>
    public async Task ConciliarAsync(List<ItemExtratoConciliacao> itens, DateTime dataConciliacao, FiltroConciliacao filtro)
    {
        await _repository.ConciliarAsync(itens, dataConciliacao, filtro);
    }

    public async Task DesconciliarAsync(List<int> lancamentoConciliadoIds)
    {
        await _repository.DesconciliarAsync(lancamentoConciliadoIds);
    }

    /// <summary>
    /// The result is nullable, so callers must handle the case where the repository returns no
    /// allocation detail for the given origin and id.
    /// </summary>
    public async Task<RateioDetalheDto?> ObterRateioDetalheAsync(OrigemLancamento origem, int origemId)
    {
        return await _repository.ObterRateioDetalheAsync(origem, origemId);
    }
}
