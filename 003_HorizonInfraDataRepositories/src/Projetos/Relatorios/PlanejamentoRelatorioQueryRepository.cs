/*
 * Lists plans with their project name for a report, applying optional case-insensitive substring
 * filters on code, name and project name and ordering by code. Filtering, ordering and projection
 * run as one database query on a context created and disposed per call.
 */
using Microsoft.EntityFrameworkCore;
using Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Infra.Data.Repositories.Projetos.Relatorios
{
    public class PlanejamentoRelatorioQueryRepository : IPlanejamentoRelatorioQueryRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;
        public PlanejamentoRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory) => _dbContextFactory = dbContextFactory;

        public async Task<List<Planejamento>> ObterRelatorioPlanejamentosAsync(string? codigo, string? nome, string? projeto)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            var query = context.Planejamentos
                .Include(p => p.Projeto)
                .AsNoTracking();

            if (!string.IsNullOrWhiteSpace(codigo))
                query = query.Where(p => p.Codigo.ToLower().Contains(codigo.ToLower()));

            if (!string.IsNullOrWhiteSpace(nome))
                query = query.Where(p => p.Nome.ToLower().Contains(nome.ToLower()));

            if (!string.IsNullOrWhiteSpace(projeto))
                query = query.Where(p => p.Projeto.Nome.ToLower().Contains(projeto.ToLower()));

            // The projection returns new, untracked Planejamento objects whose Projeto carries
            // only Nome; other Projeto properties stay at their defaults, so callers should read
            // only the name from it.
            return await query
                .OrderBy(p => p.Codigo)
                .Select(p => new Planejamento
                {
                    Id = p.Id,
                    Codigo = p.Codigo,
                    Nome = p.Nome,
                    ProjetoId = p.ProjetoId,
                    DataInicio = p.DataInicio,
                    DataTermino = p.DataTermino,
                    Projeto = new Projeto { Nome = p.Projeto.Nome }
                })
                .ToListAsync();
        }
    }
}
