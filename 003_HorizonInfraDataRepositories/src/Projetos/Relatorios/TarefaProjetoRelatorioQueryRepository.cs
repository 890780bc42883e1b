/*
 * Builds the project-task report from TarefasProjeto joined with Projeto and UnidadeMedida.
 * Optional filters cover project name, mask prefix, description and type, and results are sorted
 * by project name and then mask. A context is created per call from the factory and disposed in
 * finally, so calls share no context state.
 */
using Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;
using Horizon.Domain.Entities.Projetos;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Projetos.Relatorios;

public class TarefaProjetoRelatorioQueryRepository : ITarefaProjetoRelatorioQueryRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public TarefaProjetoRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<TarefaProjeto>> ObterRelatorioTarefasAsync(
        string? projetoNome, string? mascara, string? descricao, string? tipo)
    {
        var context = await _dbContextFactory.CreateDbContextAsync();
        try
        {
            var query = context.TarefasProjeto
                .Include(t => t.Projeto)
                .Include(t => t.UnidadeMedida)
                .AsNoTracking();

            // Project name and description use lower-cased substring matching, and blank or
            // whitespace values skip the filter.
            if (!string.IsNullOrWhiteSpace(projetoNome))
                query = query.Where(t => t.Projeto.Nome.ToLower().Contains(projetoNome.ToLower()));

            // The mask is a prefix match with no lower-casing, unlike the other text filters.
            if (!string.IsNullOrWhiteSpace(mascara))
                query = query.Where(t => t.Mascara.StartsWith(mascara));

            if (!string.IsNullOrWhiteSpace(descricao))
                query = query.Where(t => t.Descricao.ToLower().Contains(descricao.ToLower()));

            if (!string.IsNullOrWhiteSpace(tipo) && tipo != "Todos")
                query = query.Where(t => t.Tipo == tipo);

            // Only the listed fields are read, and the nested Projeto holds just its Nome.
            return await query
                .OrderBy(t => t.Projeto.Nome)
                .ThenBy(t => t.Mascara)
                .Select(t => new TarefaProjeto
                {
                    Id = t.Id,
                    ProjetoId = t.ProjetoId,
                    Projeto = new Projeto { Nome = t.Projeto.Nome },
                    Mascara = t.Mascara,
                    Tipo = t.Tipo,
                    Descricao = t.Descricao,
                    Quantidade = t.Quantidade,
                    ValorUnitario = t.ValorUnitario,
                    ValorTotal = t.ValorTotal,
                    UnidadeMedida = t.UnidadeMedida != null
                        ? new UnidadeMedida { Codigo = t.UnidadeMedida.Codigo }
                        : null
                })
                .ToListAsync();
        }
        finally
        {
            await context.DisposeAsync();
        }
    }
}
