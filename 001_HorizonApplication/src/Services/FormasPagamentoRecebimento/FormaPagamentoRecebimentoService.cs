using Horizon.Application.DTOs.FormasPagamentoRecebimento;
using Horizon.Application.Interfaces.Repositories.FormasPagamentoRecebimento;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.FormasPagamentoRecebimento;

/// <summary>
/// Passes the payment and receipt form splits of one parcel through to the repository.
/// </summary>
public class FormaPagamentoRecebimentoService
{
    private readonly IFormaPagamentoRecebimentoRepository _repository;

    public FormaPagamentoRecebimentoService(IFormaPagamentoRecebimentoRepository repository)
    {
        _repository = repository;
    }

    public async Task<Resultado> SalvarRateioPagamentoAsync(int parcelaId, IEnumerable<FormaPagamentoRecebimentoRateioCommand> rateios)
    {
        return await _repository.SalvarRateioPagamentoAsync(parcelaId, rateios);
    }

    public async Task<IEnumerable<FormaPagamentoRecebimentoRateioCommand>> ObterRateiosPagamentoPorParcelaAsync(int parcelaId)
    {
        return await _repository.ObterRateiosPagamentoPorParcelaAsync(parcelaId);
    }

    public async Task<Resultado> RemoverRateioPagamentoAsync(int parcelaId)
    {
        return await _repository.RemoverRateioPagamentoAsync(parcelaId);
    }

    public async Task<Resultado> SalvarRateioRecebimentoAsync(int parcelaId, IEnumerable<FormaPagamentoRecebimentoRateioCommand> rateios)
    {
        return await _repository.SalvarRateioRecebimentoAsync(parcelaId, rateios);
    }

    public async Task<IEnumerable<FormaPagamentoRecebimentoRateioCommand>> ObterRateiosRecebimentoPorParcelaAsync(int parcelaId)
    {
        return await _repository.ObterRateiosRecebimentoPorParcelaAsync(parcelaId);
    }

    public async Task<Resultado> RemoverRateioRecebimentoAsync(int parcelaId)
    {
        return await _repository.RemoverRateioRecebimentoAsync(parcelaId);
    }
}
