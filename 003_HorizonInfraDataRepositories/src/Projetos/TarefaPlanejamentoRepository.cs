/*
 * Loads the tasks of one planning together with their project task, and keeps the dates of
 * synthetic tasks equal to the span of their descendants. Saving a task's dates writes it in one
 * context. RecalcularDatasSinteticasAsync then reloads the whole planning in a second context, so
 * the recalculation sees the stored values.
 */
using Horizon.Application.Interfaces.Repositories.Projetos;
using Horizon.Domain.Entities.Projetos;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Projetos;

public class TarefaPlanejamentoRepository : ITarefaPlanejamentoRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public TarefaPlanejamentoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<TarefaPlanejamento>> ObterPorPlanejamentoAsync(int planejamentoId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        return await context.TarefasPlanejamento
            .Include(tp => tp.TarefaProjeto)
            .Where(tp => tp.PlanejamentoId == planejamentoId)
            .OrderBy(tp => tp.TarefaProjeto.Mascara)
            .ToListAsync();
    }

    public async Task SalvarDatasAsync(TarefaPlanejamento tarefaAtualizada)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        context.TarefasPlanejamento.Update(tarefaAtualizada);
        await context.SaveChangesAsync();

        // Recalcula automaticamente as datas de todos os grupos a partir dele
        await RecalcularDatasSinteticasAsync(tarefaAtualizada.PlanejamentoId);
    }

    public async Task RecalcularDatasSinteticasAsync(int planejamentoId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        
        var todas = await context.TarefasPlanejamento
            .Include(t => t.TarefaProjeto)
            .Where(t => t.PlanejamentoId == planejamentoId)
            .ToListAsync();

        // Deeper synthetic tasks have longer masks and come first, so a nested group's span is
        // updated before an outer group reads it.
        var sinteticas = todas
            .Where(t => t.TarefaProjeto.Tipo == "Sintética")
            .OrderByDescending(t => t.TarefaProjeto.Mascara.Length)
            .ToList();

        foreach (var sintetica in sinteticas)
        {
            // The trailing dot keeps mask "1" from matching "10" while still matching "1.2" and
            // "1.2.3". Descendants at every depth count, not just direct children.
            var prefixoFilhas = $"{sintetica.TarefaProjeto.Mascara}.";
            var filhas = todas.Where(t => t.TarefaProjeto.Mascara.StartsWith(prefixoFilhas)).ToList();

            // A synthetic task with no descendants keeps its stored dates.
            if (filhas.Any())
            {
                sintetica.DataInicio = filhas.Min(f => f.DataInicio);
                sintetica.DataTermino = filhas.Max(f => f.DataTermino);
                context.Update(sintetica);
            }
        }

        await context.SaveChangesAsync();
    }
}
