/*
 * Reads credit card entries for a report, applying optional filters and returning them newest
 * first as entity objects that carry only selected columns plus the display fields of their card,
 * holder, financial plan and cost center. Each call creates and disposes its own context, so calls
 * share no state.
 */
using Horizon.Application.Interfaces.Repositories.CartoesCredito.Relatorios;
using Horizon.Domain.Entities.CartoesCredito;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.CartoesCredito.Relatorios;

public class LancamentoCartaoCreditoRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory) : ILancamentoCartaoCreditoRelatorioQueryRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory = dbContextFactory;

    public async Task<List<LancamentoCartaoCredito>> ObterRelatorioLancamentosAsync(
        int? cartaoCreditoId,
        DateTime? emissaoInicio, 
        DateTime? emissaoFim, 
        int? planoFinanceiroId, 
        int? centroCustoId, 
        bool apenasAbertos)
    {
        // The context lives only for this call and is disposed after the list is materialized.
        await using var db = await _dbContextFactory.CreateDbContextAsync();
        
        var query = db.LancamentosCartaoCredito
            .Include(l => l.CartaoCredito)
            .Include(l => l.Titularidade)
            .Include(l => l.CentroCusto)
            .Include(l => l.PlanoFinanceiro)
            .AsNoTracking();

        // A null, zero or negative id means no filter on that field, here and for plan and cost
        // center.
        if (cartaoCreditoId.HasValue && cartaoCreditoId.Value > 0)
            query = query.Where(l => l.CartaoCreditoId == cartaoCreditoId.Value);

        // Both date bounds are inclusive and compare the full DateTime, so an end value at
        // midnight excludes entries later that same day.
        if (emissaoInicio.HasValue)
            query = query.Where(l => l.DataEmissao >= emissaoInicio.Value);

        if (emissaoFim.HasValue)
            query = query.Where(l => l.DataEmissao <= emissaoFim.Value);
            
        if (planoFinanceiroId.HasValue && planoFinanceiroId.Value > 0)
            query = query.Where(l => l.PlanoFinanceiroId == planoFinanceiroId.Value);

        if (centroCustoId.HasValue && centroCustoId.Value > 0)
            query = query.Where(l => l.CentroCustoId == centroCustoId.Value);

        // An entry counts as open while no payable title has been generated from it.
        if (apenasAbertos)
            query = query.Where(l => l.TituloPagarGeradoId == null);

        // Related objects are built with only name or description fields (card also gets nickname
        // and number); every other property keeps its default.
        var lancamentos = await query
            .OrderByDescending(l => l.DataEmissao)
            .Select(l => new LancamentoCartaoCredito
            {
                Id = l.Id,
                Descricao = l.Descricao,
                DataEmissao = l.DataEmissao,
                DataVencimentoFatura = l.DataVencimentoFatura,
                Valor = l.Valor,
                CartaoCreditoId = l.CartaoCreditoId,
                TitularidadeId = l.TitularidadeId,
                PlanoFinanceiroId = l.PlanoFinanceiroId,
                CentroCustoId = l.CentroCustoId,
                TituloPagarGeradoId = l.TituloPagarGeradoId,
                CartaoCredito = new CartaoCredito { ApelidoCartao = l.CartaoCredito.ApelidoCartao, NumeroCartao = l.CartaoCredito.NumeroCartao },
                Titularidade = new Domain.Entities.Essenciais.Titularidade { Nome = l.Titularidade.Nome },
                PlanoFinanceiro = new Domain.Entities.Essenciais.PlanoFinanceiro { Descricao = l.PlanoFinanceiro.Descricao },
                CentroCusto = new Domain.Entities.Essenciais.CentroCusto { Nome = l.CentroCusto.Nome }
            })
            .ToListAsync();

        // Returns an empty list when nothing matches.
        return lancamentos;
    }
}
