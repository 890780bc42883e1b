/*
 * Builds the unit-of-measure report from a no-tracking query over UnidadesMedida with optional
 * code, description and status filters, ordered by code. Each call makes a context from the
 * factory and disposes it in finally.
 */
using Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;
using Horizon.Domain.Entities.Projetos;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Projetos.Relatorios;

public class UnidadeMedidaRelatorioQueryRepository : IUnidadeMedidaRelatorioQueryRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public UnidadeMedidaRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<UnidadeMedida>> ObterRelatorioUnidadesMedidaAsync(
        string? codigo, string? descricao, string? status)
    {
        var context = await _dbContextFactory.CreateDbContextAsync();
        try
        {
            var query = context.UnidadesMedida.AsNoTracking();

            // Blank values skip the filter. Others match anywhere after both sides are
            // lower-cased, so "kg" matches "KG" and "XKG".
            if (!string.IsNullOrWhiteSpace(codigo))
                query = query.Where(u => u.Codigo.ToLower().Contains(codigo.ToLower()));

            if (!string.IsNullOrWhiteSpace(descricao))
                query = query.Where(u => u.Descricao.ToLower().Contains(descricao.ToLower()));

            // Only the exact texts "Ativos" and "Inativos" filter by Ativo. Null or any other
            // status returns both active and inactive units.
            if (status == "Ativos")
                query = query.Where(u => u.Ativo == true);
            else if (status == "Inativos")
                query = query.Where(u => u.Ativo == false);

            // The projection reads just these four columns, and other members stay at their
            // defaults.
            return await query
                .OrderBy(u => u.Codigo)
                .Select(u => new UnidadeMedida
                {
                    Id = u.Id,
                    Codigo = u.Codigo,
                    Descricao = u.Descricao,
                    Ativo = u.Ativo
                })
                .ToListAsync();
        }
        finally
        {
            await context.DisposeAsync();
        }
    }
}
