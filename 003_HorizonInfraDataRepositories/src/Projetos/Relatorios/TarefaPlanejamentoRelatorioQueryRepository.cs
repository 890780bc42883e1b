/*
 * Builds the task-planning report by joining TarefasPlanejamento with its Planejamento and
 * TarefaProjeto. Optional filters on planning name, mask prefix and description narrow the rows,
 * which are then ordered by planning name and mask. Each call uses a context of its own from the
 * factory and disposes it afterwards.
 */
using Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;
using Horizon.Domain.Entities.Projetos;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Projetos.Relatorios;

public class TarefaPlanejamentoRelatorioQueryRepository : ITarefaPlanejamentoRelatorioQueryRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public TarefaPlanejamentoRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<TarefaPlanejamento>> ObterRelatorioTarefasPlanejamentoAsync(
        string? planejamentoNome, string? mascara, string? descricao)
    {
        var context = await _dbContextFactory.CreateDbContextAsync();
        try
        {
            // The query reads both related rows because the filters, the ordering and the
            // projection below all read fields through these navigations.
            var query = context.TarefasPlanejamento
                .Include(tp => tp.Planejamento)
                .Include(tp => tp.TarefaProjeto)
                .AsNoTracking();

            // The name and description filters lower-case both sides and match anywhere in the
            // text. Blank values add no filter.
            if (!string.IsNullOrWhiteSpace(planejamentoNome))
                query = query.Where(tp => tp.Planejamento.Nome.ToLower().Contains(planejamentoNome.ToLower()));

            // The mask is matched as a leading prefix without lower-casing, so "1.2" keeps "1.2"
            // and "1.2.3" but not "2.1.2".
            if (!string.IsNullOrWhiteSpace(mascara))
                query = query.Where(tp => tp.TarefaProjeto.Mascara.StartsWith(mascara));

            if (!string.IsNullOrWhiteSpace(descricao))
                query = query.Where(tp => tp.TarefaProjeto.Descricao.ToLower().Contains(descricao.ToLower()));

            // Sorting on mask after planning name groups rows by planning and then by mask within
            // each planning.
            return await query
                .OrderBy(tp => tp.Planejamento.Nome)
                .ThenBy(tp => tp.TarefaProjeto.Mascara)
                .Select(tp => new TarefaPlanejamento
                {
                    Id = tp.Id,
                    PlanejamentoId = tp.PlanejamentoId,
                    Planejamento = new Planejamento { Nome = tp.Planejamento.Nome },
                    TarefaProjetoId = tp.TarefaProjetoId,
                    TarefaProjeto = new TarefaProjeto
                    {
                        Mascara = tp.TarefaProjeto.Mascara,
                        Tipo = tp.TarefaProjeto.Tipo,
                        Descricao = tp.TarefaProjeto.Descricao,
                        ValorTotal = tp.TarefaProjeto.ValorTotal
                    },
                    DataInicio = tp.DataInicio,
                    DataTermino = tp.DataTermino
                })
                .ToListAsync();
        }
        finally
        {
            // Kept in finally so the context is disposed on both success and failure.
            await context.DisposeAsync();
        }
    }
}
