/*
 * Maintains PlanoFinanceiro accounts, which are linked parent to child through PaiId. Each call
 * uses a new context from the factory, and reads are untracked. SalvarAsync derives Analitica from
 * Tipo before persisting, so that flag is recalculated on every save. PossuiRelacionamentosAsync
 * counts child accounts and any apportionment, retention, card entry or transfer row as usage, so
 * callers can check it before calling RemoverAsync.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais
{
    public class PlanoFinanceiroRepository : IPlanoFinanceiroRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public PlanoFinanceiroRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<PlanoFinanceiro>> ObterAsync()
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // Codigo is ordered as text, so "1.10" sorts before "1.2".
            return await context.PlanosFinanceiros.AsNoTracking().OrderBy(p => p.Codigo).ToListAsync();
        }

        public async Task<List<PlanoFinanceiro>> ObterContasSinteticasAsync()
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            return await context.PlanosFinanceiros.AsNoTracking()
                .Where(p => p.Tipo == "S" && p.Ativo) // Apenas sintéticas e ativas
                .OrderBy(p => p.Codigo)
                .ToListAsync();
        }

        public async Task SalvarAsync(PlanoFinanceiro plano)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // Analitica is overwritten from Tipo. "A" gives true, while "S" or any other value
            // gives false, so whatever the caller set is discarded.
            plano.Analitica = plano.Tipo == "A";
            if (plano.Id == 0) context.PlanosFinanceiros.Add(plano);
            else context.PlanosFinanceiros.Update(plano);
            await context.SaveChangesAsync();
        }

        public async Task RemoverAsync(int id)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var plano = await context.PlanosFinanceiros.FindAsync(id);
            // An unknown id is ignored. Removal checks no children or references itself.
            if (plano != null) { context.PlanosFinanceiros.Remove(plano); await context.SaveChangesAsync(); }
        }

        public async Task<List<PlanoFinanceiro>> BuscarFiltradoAsync(string codigo, string descricao, string tipo, string status)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var query = context.PlanosFinanceiros.AsNoTracking().AsQueryable();

            // Descricao is lowercased on both sides, while codigo is matched as given. Blank
            // filters are skipped.
            if (!string.IsNullOrWhiteSpace(codigo)) query = query.Where(p => p.Codigo.Contains(codigo));
            if (!string.IsNullOrWhiteSpace(descricao)) query = query.Where(p => p.Descricao.ToLower().Contains(descricao.ToLower()));

            if (status == "Ativos") query = query.Where(p => p.Ativo == true);
            else if (status == "Inativos") query = query.Where(p => p.Ativo == false);

            if (!string.IsNullOrWhiteSpace(tipo) && tipo != "Todos") query = query.Where(p => p.Tipo == tipo);

            return await query.OrderBy(p => p.Codigo).ToListAsync();
        }

        public async Task<bool> PossuiRelacionamentosAsync(int planoId)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // Child accounts are checked first. Each later query runs only while nothing has been
            // found, and a transfer counts if the plan is its origin or its destination.
            bool possui = await context.PlanosFinanceiros.AnyAsync(p => p.PaiId == planoId);
            if (!possui) possui = await context.RateiosPlanosPagar.AnyAsync(r => r.PlanoFinanceiroId == planoId);
            if (!possui) possui = await context.RetencoesTitulosPagar.AnyAsync(r => r.PlanoFinanceiroId == planoId);
            if (!possui) possui = await context.RateiosPlanosReceber.AnyAsync(r => r.PlanoFinanceiroId == planoId);
            if (!possui) possui = await context.RetencoesTitulosReceber.AnyAsync(r => r.PlanoFinanceiroId == planoId);
            if (!possui) possui = await context.RateiosPlanosMovimentacao.AnyAsync(r => r.PlanoFinanceiroId == planoId);
            if (!possui) possui = await context.LancamentosCartaoCredito.AnyAsync(l => l.PlanoFinanceiroId == planoId);
            if (!possui) possui = await context.TransferenciasContas.AnyAsync(t => t.PlanoFinanceiroOrigemId == planoId || t.PlanoFinanceiroDestinoId == planoId);
            return possui;
        }
    }
}
