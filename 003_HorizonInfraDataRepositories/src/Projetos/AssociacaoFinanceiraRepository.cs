/*
 * Links project tasks to installments of payable and receivable titles, each link carrying part of
 * the installment's value, and lists, removes and searches those links and installments. The
 * payable and receivable halves mirror each other method for method, differing only in entity sets
 * and in the party loaded: creditor for payables, client for receivables. Every method opens its
 * own short-lived context from the factory and disposes it on return, so nothing is tracked
 * between calls and returned entities are detached. Creating a link checks that the links on an
 * installment never add up to more than its value.
 */
using Horizon.Application.Interfaces.Repositories.Projetos;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Projetos;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Projetos;

public class AssociacaoFinanceiraRepository : IAssociacaoFinanceiraRepository
{
    /// <summary>
    /// Source of a new context for each call; no context is kept in the instance.
    /// </summary>
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;
        
    public AssociacaoFinanceiraRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<AssociacaoTarefaParcelaPagar>> ObterAssociacoesPagarPorTarefaAsync(int tarefaId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // Eager-loads the installment, its title and the creditor so callers can read them after
        // the context is disposed; an unknown task id yields an empty list.
        return await context.AssociacoesTarefasPagar
            .Include(a => a.ParcelaTituloPagar)
            .ThenInclude(p => p.TituloPagar)
            .ThenInclude(t => t.Credor)
            .Where(a => a.TarefaProjetoId == tarefaId)
            .ToListAsync();
    }

    public async Task AssociarParcelaPagarAsync(int tarefaId, int parcelaId, decimal valorDesejado)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
            
        // FindAsync looks up by primary key, and a missing installment stops the call before any
        // link is written.
        var parcela = await context.ParcelasTitulosPagar.FindAsync(parcelaId);
        if (parcela == null) throw new Exception("Parcela não encontrada.");

        // Sums the existing links on this installment across all tasks, not just the given one;
        // with no links the sum is zero.
        var totalJaAssociado = await context.AssociacoesTarefasPagar
            .Where(a => a.ParcelaTituloPagarId == parcelaId)
            .SumAsync(a => a.ValorAssociado);

        // The available balance is the installment value minus the linked total, and an exact
        // match is allowed: with value 1000 and 600 already linked, 400 passes while 400.01
        // throws.
        if (valorDesejado > (parcela.ValorParcela - totalJaAssociado))
            throw new Exception("O valor desejado ultrapassa o saldo disponível nesta parcela.");

        var associacao = new AssociacaoTarefaParcelaPagar
        {
            TarefaProjetoId = tarefaId,
            ParcelaTituloPagarId = parcelaId,
            ValorAssociado = valorDesejado
        };

        context.AssociacoesTarefasPagar.Add(associacao);
        await context.SaveChangesAsync();
    }

    public async Task RemoverAssociacaoPagarAsync(int associacaoId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // Removal by id does nothing when the link is not found, so a repeated call does not
        // throw.
        var associacao = await context.AssociacoesTarefasPagar.FindAsync(associacaoId);
        if (associacao != null)
        {
            context.AssociacoesTarefasPagar.Remove(associacao);
            await context.SaveChangesAsync();
        }
    }

    public async Task<List<ParcelaTituloPagar>> BuscarParcelasPagarParaVinculoAsync(string termoBusca)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var query = context.ParcelasTitulosPagar
            .Include(p => p.TituloPagar)
            .ThenInclude(t => t.Credor)
            .AsQueryable();

        if (!string.IsNullOrWhiteSpace(termoBusca))
        {
            // Both sides are lowercased, so matching on title code or creditor name ignores case;
            // "abc" matches a code "ABC-01".
            var termo = termoBusca.ToLower();
            query = query.Where(p => p.TituloPagar.Codigo.ToLower().Contains(termo) || p.TituloPagar.Credor.Nome.ToLower().Contains(termo));
        }

        // A blank or whitespace term skips the filter, so up to 20 installments come back
        // unfiltered.
        return await query.Take(20).ToListAsync(); // Limite de busca
    }

    public async Task<List<AssociacaoTarefaParcelaReceber>> ObterAssociacoesReceberPorTarefaAsync(int tarefaId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // Same shape as the payable lookup, but loads the receivable title and its client.
        return await context.AssociacoesTarefasReceber
            .Include(a => a.ParcelaTituloReceber)
            .ThenInclude(p => p.TituloReceber)
            .ThenInclude(t => t.Cliente)
            .Where(a => a.TarefaProjetoId == tarefaId)
            .ToListAsync();
    }

    public async Task AssociarParcelaReceberAsync(int tarefaId, int parcelaId, decimal valorDesejado)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
            
        var parcela = await context.ParcelasTitulosReceber.FindAsync(parcelaId);
        if (parcela == null) throw new Exception("Parcela não encontrada.");

        // Mirrors the payable rule, counting only links on this receivable installment.
        var totalJaAssociado = await context.AssociacoesTarefasReceber
            .Where(a => a.ParcelaTituloReceberId == parcelaId)
            .SumAsync(a => a.ValorAssociado);

        if (valorDesejado > (parcela.ValorParcela - totalJaAssociado))
            throw new Exception("O valor desejado ultrapassa o saldo disponível nesta parcela.");

        var associacao = new AssociacaoTarefaParcelaReceber
        {
            TarefaProjetoId = tarefaId,
            ParcelaTituloReceberId = parcelaId,
            ValorAssociado = valorDesejado
        };

        context.AssociacoesTarefasReceber.Add(associacao);
        await context.SaveChangesAsync();
    }

    public async Task RemoverAssociacaoReceberAsync(int associacaoId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var associacao = await context.AssociacoesTarefasReceber.FindAsync(associacaoId);
        if (associacao != null)
        {
            context.AssociacoesTarefasReceber.Remove(associacao);
            await context.SaveChangesAsync();
        }
    }

    public async Task<List<ParcelaTituloReceber>> BuscarParcelasReceberParaVinculoAsync(string termoBusca)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var query = context.ParcelasTitulosReceber
            .Include(p => p.TituloReceber)
            .ThenInclude(t => t.Cliente)
            .AsQueryable();

        if (!string.IsNullOrWhiteSpace(termoBusca))
        {
            var termo = termoBusca.ToLower();
            // Matches on receivable title code or client name, ignoring case, with the same cap of
            // 20 as the payable search.
            query = query.Where(p => p.TituloReceber.Codigo.ToLower().Contains(termo) || p.TituloReceber.Cliente.Nome.ToLower().Contains(termo));
        }

        return await query.Take(20).ToListAsync(); // Limite de busca
    }
}
