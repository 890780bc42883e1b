/*
 * Manages the EAP tasks of a project and keeps the rolled-up money values consistent. Each save or
 * removal commits the task in its own context and then runs RecalcularTotaisEAPAsync. That method
 * reloads all tasks of the project and sets each synthetic total to the sum of its analytic
 * descendants. It also sets the project's ValorEstimado to the sum of all analytic totals.
 */
using Microsoft.EntityFrameworkCore;
using Horizon.Application.Interfaces.Repositories.Projetos;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Infra.Data.Repositories.Projetos;

public class TarefaProjetoRepository : ITarefaProjetoRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public TarefaProjetoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<TarefaProjeto>> ObterPorProjetoAsync(int projetoId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        return await context.TarefasProjeto
            .Include(t => t.UnidadeMedida)
            .Where(t => t.ProjetoId == projetoId)
            .OrderBy(t => t.Mascara)
            .ToListAsync();
    }

    public async Task SalvarAsync(TarefaProjeto tarefa)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        // Synthetic tasks carry no unit, quantity or unit price, and their ValorTotal is left to
        // the recalculation. An analytic task's total is derived here: Quantidade 4 times
        // ValorUnitario 2.5 gives 10. A Tipo matching neither string is saved unchanged.
        if (tarefa.Tipo == "Sintética")
        {
            tarefa.UnidadeMedidaId = null;
            tarefa.UnidadeMedida = null;
            tarefa.Quantidade = 0;
            tarefa.ValorUnitario = 0;
        }
        else if (tarefa.Tipo == "Analítica")
        {
            tarefa.ValorTotal = tarefa.Quantidade * tarefa.ValorUnitario;
        }

        if (tarefa.Id == 0)
            context.TarefasProjeto.Add(tarefa);
        else
            context.TarefasProjeto.Update(tarefa);
            
        await context.SaveChangesAsync();
        
        // Trigger Recálculo global
        await RecalcularTotaisEAPAsync(tarefa.ProjetoId);
    }

    public async Task RemoverAsync(TarefaProjeto tarefa)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        context.TarefasProjeto.Remove(tarefa);
        await context.SaveChangesAsync();
        
        // Uses the ProjetoId of the passed object, so the new totals no longer include the removed
        // task's value.
        await RecalcularTotaisEAPAsync(tarefa.ProjetoId);
    }

    public async Task RecalcularTotaisEAPAsync(int projetoId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        var todasTarefas = await context.TarefasProjeto
            .Where(t => t.ProjetoId == projetoId)
            .ToListAsync();

        var projeto = await context.Projetos.FindAsync(projetoId);
        // If the project row is missing, nothing is written, not even the synthetic totals.
        if (projeto == null) return;

        // 1. Somar as analíticas descendentes de cada sintética
        var analiticas = todasTarefas.Where(t => t.Tipo == "Analítica").ToList();
        var sinteticas = todasTarefas.Where(t => t.Tipo == "Sintética").ToList();

        // Only analytic values are summed, so nested synthetic totals are never counted twice and
        // the loop order does not matter.
        foreach (var s in sinteticas)
        {
            var prefixoFilhas = $"{s.Mascara}.";
            s.ValorTotal = analiticas
                .Where(a => a.Mascara.StartsWith(prefixoFilhas))
                .Sum(a => a.ValorTotal);
                
            context.TarefasProjeto.Update(s);
        }

        // 2. Somar todas as analíticas
        var valorGlobal = analiticas.Sum(a => a.ValorTotal);
        projeto.ValorEstimado = valorGlobal;
        context.Projetos.Update(projeto);

        await context.SaveChangesAsync();
    }
}
