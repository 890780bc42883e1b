/*
 * Builds the project report from a no-tracking query over Projetos with optional code, name and
 * status filters, sorted by code. Each call creates its own context from the factory and disposes
 * it before returning.
 */
using Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;
using Horizon.Domain.Entities.Projetos;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Projetos.Relatorios;

public class ProjetoRelatorioQueryRepository : IProjetoRelatorioQueryRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public ProjetoRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<Projeto>> ObterRelatorioProjetosAsync(string? codigo, string? nome, string? status)
    {
        var context = await _dbContextFactory.CreateDbContextAsync();
        try
        {
            var query = context.Projetos.AsNoTracking();

            // Blank or whitespace filters are skipped. Other values match anywhere in the field
            // once both sides are lower-cased, so "ab" matches code "XAB-1".
            if (!string.IsNullOrWhiteSpace(codigo))
                query = query.Where(p => p.Codigo.ToLower().Contains(codigo.ToLower()));

            if (!string.IsNullOrWhiteSpace(nome))
                query = query.Where(p => p.Nome.ToLower().Contains(nome.ToLower()));

            // The comparison is exact. "Ativos" keeps Ativo true and "Inativos" keeps false, while
            // null or other text such as "ativos" applies no status filter.
            if (status == "Ativos")
                query = query.Where(p => p.Ativo == true);
            else if (status == "Inativos")
                query = query.Where(p => p.Ativo == false);

            // Only these columns are read, so any other Projeto members keep their default values.
            return await query
                .OrderBy(p => p.Codigo)
                .Select(p => new Projeto
                {
                    Id = p.Id,
                    Codigo = p.Codigo,
                    Nome = p.Nome,
                    DataInicio = p.DataInicio,
                    DataTermino = p.DataTermino,
                    ValorEstimado = p.ValorEstimado,
                    Ativo = p.Ativo
                })
                .ToListAsync();
        }
        finally
        {
            // Disposal is in finally so the context is released even when the query throws.
            await context.DisposeAsync();
        }
    }
}
