/*
 * Stores units of measure and lists them sorted by Codigo. Each method runs on its own short-lived
 * context. An Id of 0 inserts a new row and any other Id updates the whole row.
 */
using Microsoft.EntityFrameworkCore;
using Horizon.Application.Interfaces.Repositories.Projetos;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Infra.Data.Repositories.Projetos;

public class UnidadeMedidaRepository : IUnidadeMedidaRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public UnidadeMedidaRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<UnidadeMedida>> ObterTodosAsync()
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        return await context.UnidadesMedida.OrderBy(u => u.Codigo).ToListAsync();
    }

    public async Task SalvarAsync(UnidadeMedida unidade)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        if (unidade.Id == 0)
            context.UnidadesMedida.Add(unidade);
        else
            context.UnidadesMedida.Update(unidade);
            
        await context.SaveChangesAsync();
    }

    public async Task RemoverAsync(UnidadeMedida unidade)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        context.UnidadesMedida.Remove(unidade);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Returns true when any project task references the unit. TarefaProjetoRepository clears
    /// UnidadeMedidaId on synthetic tasks when saving them, so only non-synthetic tasks can count
    /// here.
    /// </summary>
    public async Task<bool> PossuiRelacionamentosAsync(int unidadeId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        return await context.TarefasProjeto.AnyAsync(t => t.UnidadeMedidaId == unidadeId);
    }
}
