/*
 * Reads and writes Projeto rows through an Entity Framework context factory. Every method creates
 * and disposes its own context, so no tracked state is kept between calls. Listing and filtered
 * search both sort by Codigo. Saving chooses insert or update from the Id, GerarProximoCodigoAsync
 * proposes the next code, and PossuiRelacionamentosAsync reports whether any Planejamento still
 * points at a project.
 */
using Microsoft.EntityFrameworkCore;
using Horizon.Application.Interfaces.Repositories.Projetos;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Infra.Data.Repositories.Projetos;

public class ProjetoRepository : IProjetoRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public ProjetoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<Projeto>> ObterAsync()
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        return await context.Projetos.OrderBy(p => p.Codigo).ToListAsync();
    }

    public async Task SalvarAsync(Projeto projeto)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // An Id of 0 marks a project that is not yet stored. Any other value is attached with
        // Update, which writes every column of the passed object.
        if (projeto.Id == 0)
            context.Projetos.Add(projeto);
        else
            context.Projetos.Update(projeto);
            
        await context.SaveChangesAsync();
    }

    public async Task RemoverAsync(Projeto projeto)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        context.Projetos.Remove(projeto);
        await context.SaveChangesAsync();
    }

    public async Task<List<Projeto>> BuscarFiltradoAsync(string? codigo, string? nome, string? status)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var query = context.Projetos.AsQueryable();

        // Both sides are lowered, so the match is a case-insensitive substring: "ab" finds
        // "XAB-1".
        if (!string.IsNullOrWhiteSpace(codigo))
            query = query.Where(p => p.Codigo!.ToLower().Contains(codigo.ToLower()));

        if (!string.IsNullOrWhiteSpace(nome))
            query = query.Where(p => p.Nome.ToLower().Contains(nome.ToLower()));

        // Any status other than these two exact strings, null included, leaves activity
        // unfiltered.
        if (status == "Ativos")
            query = query.Where(p => p.Ativo == true);
        else if (status == "Inativos")
            query = query.Where(p => p.Ativo == false);

        return await query.OrderBy(p => p.Codigo).ToListAsync();
    }

    public async Task<string> GerarProximoCodigoAsync()
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // The newest row is chosen by Id, not by the highest code.
        var ultimoRegistro = await context.Projetos
            .OrderByDescending(p => p.Id)
            .FirstOrDefaultAsync();
            
        if (ultimoRegistro == null || string.IsNullOrEmpty(ultimoRegistro.Codigo))
            return "001";
            
        // Numeric codes are incremented and padded to at least three digits: "007" gives "008" and
        // "999" gives "1000". A non-numeric code falls back to three characters of a new Guid.
        if (int.TryParse(ultimoRegistro.Codigo, out int lastNum))
            return (lastNum + 1).ToString("D3");

        return Guid.NewGuid().ToString().Substring(0, 3);
    }

    public async Task<bool> PossuiRelacionamentosAsync(int projetoId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        return await context.Planejamentos.AnyAsync(p => p.ProjetoId == projetoId);
    }
}
