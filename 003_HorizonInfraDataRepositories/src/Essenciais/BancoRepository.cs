/*
 * Reads and writes Banco rows. Every method opens its own AppDbContext from the factory and
 * disposes it on return, so no tracked state outlives a call. Listings come back untracked and
 * ordered by Codigo, and SalvarAsync later attaches them to a fresh context.
 * PossuiRelacionamentosAsync lets a caller see whether a bank is still referenced before calling
 * RemoverAsync.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais;

public class BancoRepository : IBancoRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public BancoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<Banco>> ObterTodosAsync()
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        return await context.Bancos.AsNoTracking().OrderBy(b => b.Codigo).ToListAsync();
    }

    /// <summary>
    /// Each filter is added only when its argument is set. Code matches by substring, and name
    /// matches by substring with both sides lower-cased. Status narrows only for exactly "Ativos"
    /// or "Inativos"; any other value, null included, returns both.
    /// </summary>
    public async Task<List<Banco>> BuscarFiltradoAsync(string codigo, string nome, string status)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var query = context.Bancos.AsNoTracking().AsQueryable();

        if (!string.IsNullOrWhiteSpace(codigo))
        {
            query = query.Where(c => c.Codigo.Contains(codigo));
        }

        if (!string.IsNullOrWhiteSpace(nome))
        {
            query = query.Where(c => c.Nome.ToLower().Contains(nome.ToLower()));
        }

        if (status == "Ativos")
        {
            query = query.Where(c => c.Ativo);
        }
        else if (status == "Inativos")
        {
            query = query.Where(c => !c.Ativo);
        }

        return await query.OrderBy(c => c.Codigo).ToListAsync();
    }

    public async Task SalvarAsync(Banco banco)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // An Id of 0 marks a new bank to insert. Any other Id is attached with Update, which marks
        // every column modified.
        if (banco.Id == 0)
        {
            context.Bancos.Add(banco);
        }
        else
        {
            context.Bancos.Update(banco);
        }
        await context.SaveChangesAsync();
    }

    public async Task RemoverAsync(int id)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // FindAsync yields null for an unknown id, and then nothing is removed or saved.
        var banco = await context.Bancos.FindAsync(id);
        if (banco != null)
        {
            context.Bancos.Remove(banco);
            await context.SaveChangesAsync();
        }
    }

    public async Task<bool> PossuiRelacionamentosAsync(int bancoId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var possuiContasBanco = await context.ContasBanco.AnyAsync(c => c.BancoId == bancoId);
        // The credit card query is skipped once a bank account already references the bank.
        if (!possuiContasBanco) 
        {
            possuiContasBanco = await context.CartoesCredito.AnyAsync(c => c.BancoId == bancoId);
        }
        return possuiContasBanco;
    }
}
