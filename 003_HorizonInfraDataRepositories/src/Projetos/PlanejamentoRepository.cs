/*
 * Stores and queries plannings, each tied to a project, and keeps a planning's task schedule in
 * step with the project's tasks. Each call opens a fresh context, so plannings passed in to save
 * or remove arrive detached and are attached by Add, Update or Remove. Listing and filtered search
 * both load the project and sort by code. SincronizarEAPAsync brings tasks added to the project
 * after the planning was created into its schedule.
 */
using Horizon.Application.Interfaces.Repositories.Projetos;
using Horizon.Domain.Entities.Projetos;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Projetos;

public class PlanejamentoRepository : IPlanejamentoRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;
        
    public PlanejamentoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<Planejamento>> ObterAsync()
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        return await context.Planejamentos
                            .Include(p => p.Projeto)
                            .OrderBy(p => p.Codigo)
                            .ToListAsync();
    }

    public async Task SalvarAsync(Planejamento planejamento)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // An Id of 0 marks a new planning to insert; any other Id is attached and marked modified
        // through Update, which also reaches entities attached to it.
        if (planejamento.Id == 0) context.Planejamentos.Add(planejamento);
        else context.Update(planejamento);
            
        await context.SaveChangesAsync();
    }

    public async Task RemoverAsync(Planejamento planejamento)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // Remove attaches the detached planning and deletes it by key when saved.
        context.Remove(planejamento);
        await context.SaveChangesAsync();
    }

    public async Task<List<Planejamento>> BuscarFiltradoAsync(string codigo, string nome, string projeto)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var query = context.Planejamentos.Include(p => p.Projeto).AsQueryable();

        // Each non-blank filter adds a case-insensitive contains condition; filters combine with
        // AND, and all blank returns every planning.
        if (!string.IsNullOrWhiteSpace(codigo)) query = query.Where(p => p.Codigo.ToLower().Contains(codigo.ToLower()));
        if (!string.IsNullOrWhiteSpace(nome)) query = query.Where(p => p.Nome.ToLower().Contains(nome.ToLower()));
        if (!string.IsNullOrWhiteSpace(projeto)) query = query.Where(p => p.Projeto.Nome.ToLower().Contains(projeto.ToLower()));

        return await query.OrderBy(p => p.Codigo).ToListAsync();
    }

    public async Task<string> GerarProximoCodigoAsync()
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // The next code follows the planning with the highest Id, not the highest code.
        var ultimo = await context.Planejamentos.OrderByDescending(p => p.Id).FirstOrDefaultAsync();
        // With no plannings, or an empty code on the last one, the sequence starts at "001".
        if (ultimo == null || string.IsNullOrEmpty(ultimo.Codigo)) return "001";
            
        // Numeric codes are incremented and padded to at least three digits: "007" gives "008",
        // while "999" gives "1000".
        if (int.TryParse(ultimo.Codigo, out int num)) return (num + 1).ToString("D3");
        // A non-numeric last code falls back to the first three characters of a new GUID.
        return Guid.NewGuid().ToString().Substring(0, 3);
    }

    public async Task<bool> PossuiRelacionamentosAsync(int planejamentoId)
    {
        // Retorna falso para liberar a exclusão.
        return await Task.FromResult(false);
    }
        
    public async Task SincronizarEAPAsync(int planejamentoId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
            
        // 1. Busca o planejamento junto com as tarefas que ele JÁ possui
        var planejamento = await context.Planejamentos
            .Include(p => p.Tarefas)
            .FirstOrDefaultAsync(p => p.Id == planejamentoId);
                
        // An unknown planning id leaves the database unchanged and raises no error.
        if (planejamento != null)
        {
            // 2. Busca todos os nós (tarefas e sub-tarefas) do Projeto original
            var todasTarefasProjeto = await context.TarefasProjeto
                .Where(t => t.ProjetoId == planejamento.ProjetoId)
                .ToListAsync();

            // 3. Pega apenas os IDs que JÁ existem no cronograma deste planejamento
            var idsTarefasJaPlanejadas = planejamento.Tarefas.Select(tp => tp.TarefaProjetoId).ToList();

            // 4. Filtra apenas as que estão faltando (Inseridas de última hora no Projeto Pai)
            var novasTarefas = todasTarefasProjeto
                .Where(t => !idsTarefasJaPlanejadas.Contains(t.Id))
                .ToList();

            // 5. Insere as tarefas faltantes no banco atrelando ao Planejamento
            foreach (var t in novasTarefas)
            {
                // New schedule entries take the planning's start and end dates, or today when
                // those are unset.
                var dto = new TarefaPlanejamento
                {
                    PlanejamentoId = planejamento.Id,
                    TarefaProjetoId = t.Id,
                    DataInicio = planejamento.DataInicio ?? DateTime.Today,
                    DataTermino = planejamento.DataTermino ?? DateTime.Today
                };
                context.TarefasPlanejamento.Add(dto);
            }

            // Saving is skipped when nothing was missing, so repeating the sync with no new
            // project tasks writes nothing.
            if (novasTarefas.Any())
            {
                await context.SaveChangesAsync();
            }
        }
    }
}
