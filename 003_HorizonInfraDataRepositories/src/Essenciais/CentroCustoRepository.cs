/*
 * Manages CentroCusto records, with a fresh AppDbContext for each call. Entities read here come
 * back untracked and are saved later by attaching them to a new context. Besides listing, filtered
 * search, save and delete, it checks five tables for references before a removal. It also proposes
 * the next code from the most recently inserted record. Listings and searches are ordered by
 * Codigo.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace Horizon.Infra.Data.Repositories.Essenciais;

public class CentroCustoRepository : ICentroCustoRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public CentroCustoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<CentroCusto>> ObterTodosAsync()
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        return await context.CentroCustos.AsNoTracking().OrderBy(cc => cc.Codigo).ToListAsync();
    }

    public async Task SalvarAsync(CentroCusto centroCusto)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // Id 0 means not yet stored, so the entity is added. Otherwise the context-level Update
        // attaches it and marks all its properties modified.
        if (centroCusto.Id == 0)
        {
            context.CentroCustos.Add(centroCusto);
        }
        else
        {
            context.Update(centroCusto);
        }
        await context.SaveChangesAsync();
    }

    public async Task RemoverAsync(int id)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // A missing id is ignored: nothing is removed and no save happens.
        var centroCusto = await context.CentroCustos.FindAsync(id);
        if (centroCusto != null)
        {
            context.CentroCustos.Remove(centroCusto);
            await context.SaveChangesAsync();
        }
    }

    /// <summary>
    /// A blank code or name skips that filter, and name matching lower-cases both sides. Only
    /// "Ativos" or "Inativos" narrow by status; any other value returns active and inactive rows
    /// alike.
    /// </summary>
    public async Task<List<CentroCusto>> BuscarFiltradoAsync(string codigo, string nome, string status)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var query = context.CentroCustos.AsNoTracking().AsQueryable();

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

    public async Task<bool> PossuiRelacionamentosAsync(int centroCustoId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // The queries run one after another and stop at the first table that references the cost
        // centre. The order is payable, receivable and movement apportionments, then card entries,
        // then transfers on either the origin or the destination side.
        var possuiRateio = await context.RateiosCentrosCustoPagar.AnyAsync(r => r.CentroCustoId == centroCustoId);
        if (!possuiRateio)
        {
            possuiRateio = await context.RateiosCentrosCustoReceber.AnyAsync(r => r.CentroCustoId == centroCustoId);
        }
        if (!possuiRateio)
        {
            possuiRateio = await context.RateiosCentrosCustoMovimentacao.AnyAsync(r => r.CentroCustoId == centroCustoId);
        }
        if (!possuiRateio)
        {
            possuiRateio = await context.LancamentosCartaoCredito.AnyAsync(l => l.CentroCustoId == centroCustoId);
        }
        if (!possuiRateio)
        {
            possuiRateio = await context.TransferenciasContas.AnyAsync(t => t.CentroCustoOrigemId == centroCustoId || t.CentroCustoDestinoId == centroCustoId);
        }
        return possuiRateio;
    }

    public async Task<string> GerarProximoCodigoAsync(string codigo)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // The latest record is the one with the highest Id, not the highest code, so the result
        // follows insertion order.
        var ultimoRegistro = await context.CentroCustos
            .OrderByDescending(c => c.Id)
            .FirstOrDefaultAsync();

        // With no rows, or an empty code on the latest row, numbering starts at "001".
        if (ultimoRegistro == null || string.IsNullOrEmpty(ultimoRegistro.Codigo))
        {
            return "001";
        }
        else
        {
            // A numeric code is incremented and padded to at least three digits: "042" gives
            // "043", while "999" gives "1000", since D3 only sets a minimum width. Otherwise the
            // first three characters of a new Guid string are returned.
            if (int.TryParse(ultimoRegistro.Codigo, out int ultimoNumero))
            {
                return (ultimoNumero + 1).ToString("D3");
            }
            else
            {
                // Caso o código não seja apenas números (ex: letra)
                return Guid.NewGuid().ToString().Substring(0, 3);
            }
        }
    }
}
