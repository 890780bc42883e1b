/*
 * Builds the bank report. It opens a fresh context from the factory, narrows the untracked Bancos
 * query by whichever filters are filled in, sorts by Codigo and projects each row into a new Banco
 * that carries only Id, Codigo, Nome and Ativo.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais.Relatorios
{
    public class BancoRelatorioQueryRepository : IBancoRelatorioQueryRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public BancoRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<Banco>> ObterRelatorioBancosAsync(string? codigo, string? nome, string? status)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var query = context.Bancos.AsNoTracking();

            // Null or blank filters add no condition, so a call with all nulls returns every bank.
            if (!string.IsNullOrWhiteSpace(codigo))
                query = query.Where(b => b.Codigo.Contains(codigo));

            if (!string.IsNullOrWhiteSpace(nome))
                query = query.Where(b => b.Nome.ToLower().Contains(nome.ToLower()));

            if (status == "Ativos") query = query.Where(b => b.Ativo);
            else if (status == "Inativos") query = query.Where(b => !b.Ativo);

            return await query
                .OrderBy(b => b.Codigo)
                .Select(b => new Banco
                {
                    Id = b.Id,
                    Codigo = b.Codigo,
                    Nome = b.Nome,
                    Ativo = b.Ativo
                })
                .ToListAsync();
        }
    }
}
