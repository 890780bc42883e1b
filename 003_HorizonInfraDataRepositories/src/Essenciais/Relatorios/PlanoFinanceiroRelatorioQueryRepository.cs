/*
 * Lists financial plan entries for a report. Optional filters on code prefix, description, type
 * and status are added to an untracked query from a per-call context. Results are ordered by code
 * and projected into new PlanoFinanceiro objects that keep Nivel and PaiId alongside code,
 * description, type and active flag.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais.Relatorios;

public class PlanoFinanceiroRelatorioQueryRepository : IPlanoFinanceiroRelatorioQueryRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public PlanoFinanceiroRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<PlanoFinanceiro>> ObterRelatorioPlanosFinanceirosAsync(string codigo, string descricao, string tipo, string status)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        var query = context.PlanosFinanceiros.AsNoTracking();

        if (!string.IsNullOrWhiteSpace(codigo))
        {
            // Unlike the other code filters, this is a prefix match: "1.2" finds "1.2" and
            // "1.2.01" but also "1.20", and not "3.1.2".
            query = query.Where(p => p.Codigo.StartsWith(codigo));
        }

        if (!string.IsNullOrWhiteSpace(descricao))
        {
            query = query.Where(p => p.Descricao.ToLower().Contains(descricao.ToLower()));
        }

        if (!string.IsNullOrWhiteSpace(tipo) && tipo != "Todos")
        {
            query = query.Where(p => p.Tipo == tipo);
        }

        // Any status besides "Ativos" or "Inativos" returns active and inactive entries together.
        if (status == "Ativos")
        {
            query = query.Where(p => p.Ativo);
        }
        else if (status == "Inativos")
        {
            query = query.Where(p => !p.Ativo);
        }

        return await query
            .OrderBy(p => p.Codigo)
            .Select(p => new PlanoFinanceiro
            {
                Id = p.Id,
                Codigo = p.Codigo,
                Descricao = p.Descricao,
                Tipo = p.Tipo,
                Ativo = p.Ativo,
                Nivel = p.Nivel,
                PaiId = p.PaiId
            })
            .ToListAsync();
    }
}
