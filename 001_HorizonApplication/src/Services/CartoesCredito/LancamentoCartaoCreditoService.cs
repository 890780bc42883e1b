using Horizon.Application.DTOs.CartoesCredito;
using Horizon.Application.Interfaces.Repositories.CartoesCredito;
using Horizon.Domain.Entities.CartoesCredito;
using Horizon.Domain.Entities.ContasPagar;

namespace Horizon.Application.Services.CartoesCredito;

/// <summary>
/// Card purchases and the closing of an invoice. The repository splits instalments, keeps the
/// card's balance and builds the payable when an invoice closes.
/// </summary>
public class LancamentoCartaoCreditoService
{
    private readonly ILancamentoCartaoCreditoRepository _repository;

    public LancamentoCartaoCreditoService(ILancamentoCartaoCreditoRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// apenasAbertos keeps only entries not yet closed into a payable.
    /// </summary>
    public async Task<List<LancamentoCartaoCredito>> BuscarFiltradoAsync(
        int? cartaoCreditoId,
        DateTime? emissaoInicio,
        DateTime? emissaoFim,
        int? planoFinanceiroId,
        int? centroCustoId,
        bool apenasAbertos = false)
    {
        return await _repository.BuscarFiltradoAsync(
            cartaoCreditoId, emissaoInicio, emissaoFim, planoFinanceiroId, centroCustoId, apenasAbertos);
    }

    /// <summary>
    /// Builds the entry from the command and validates it before the repository call. A
    /// TituloPagarGeradoId of zero or less means no payable yet and is stored as null.
    /// </summary>
    public async Task SalvarAsync(SalvarLancamentoCartaoCreditoCommand comando, int numeroParcelas = 1)
    {
        var lancamento = new LancamentoCartaoCredito
        {
            Id = comando.Id,
            Descricao = comando.Descricao,
            DataEmissao = comando.DataEmissao,
            DataVencimentoFatura = comando.DataVencimentoFatura,
            Valor = comando.Valor,
            CartaoCreditoId = comando.CartaoCreditoId,
            TitularidadeId = comando.TitularidadeId,
            PlanoFinanceiroId = comando.PlanoFinanceiroId,
            CentroCustoId = comando.CentroCustoId,
            TituloPagarGeradoId = comando.TituloPagarGeradoId > 0 ? comando.TituloPagarGeradoId : null
        };

        lancamento.Validar();
        await _repository.SalvarAsync(lancamento, numeroParcelas);
    }

    public async Task RemoverAsync(LancamentoCartaoCredito lancamento)
    {
        await _repository.RemoverAsync(lancamento);
    }

    /// <summary>
    /// The repository totals the chosen entries into tituloBase, with its parcels and splits, saves
    /// it and links the entries to it in one transaction.
    /// </summary>
    public async Task FecharFaturaAsync(List<int> lancamentosIds, TituloPagar tituloBase)
    {
        await _repository.FecharFaturaAsync(lancamentosIds, tituloBase);
    }
}
