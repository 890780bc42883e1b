/*
 * Builds a read-only list of cash accounts for a report, filtered by optional criteria and sorted
 * by account number. Each call gets its own context from the factory, each non-empty argument adds
 * one more Where, and the rows are copied into new, untracked ContaCaixa objects holding only the
 * report fields.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais.Relatorios;

public class ContaCaixaRelatorioQueryRepository : IContaCaixaRelatorioQueryRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public ContaCaixaRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<ContaCaixa>> ObterRelatorioContasCaixaAsync(string numeroConta, string nomeConta, string titularidade, string status)
    {
        // The context is disposed when the method returns, so ToListAsync must fully run the query
        // before then.
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        var query = context.ContasCaixas
            .Include(c => c.Titularidade)
            .AsNoTracking();

        if (!string.IsNullOrWhiteSpace(numeroConta))
        {
            query = query.Where(c => c.NumeroConta.Contains(numeroConta));
        }

        if (!string.IsNullOrWhiteSpace(nomeConta))
        {
            // Lowering both sides makes the name match case-insensitive.
            query = query.Where(c => c.NomeConta.ToLower().Contains(nomeConta.ToLower()));
        }

        if (!string.IsNullOrWhiteSpace(titularidade))
        {
            query = query.Where(c => c.Titularidade.Nome.ToLower().Contains(titularidade.ToLower()));
        }

        // Any other status, including null or empty, applies no status filter and returns both
        // active and inactive accounts.
        if (status == "Ativos")
        {
            query = query.Where(c => c.Ativo);
        }
        else if (status == "Inativos")
        {
            query = query.Where(c => !c.Ativo);
        }

        return await query
            .OrderBy(c => c.NumeroConta)
            .Select(c => new ContaCaixa
            {
                Id = c.Id,
                NumeroConta = c.NumeroConta,
                NomeConta = c.NomeConta,
                Ativo = c.Ativo,
                TitularidadeId = c.TitularidadeId,
                Titularidade = new Titularidade { Nome = c.Titularidade.Nome }
            })
            .ToListAsync();
    }
}
