/*
 * Keeps a receivable installment's surcharge and discount entries and its running totals in step.
 * Each write opens its own context from the factory and runs in a transaction. It rejects
 * installments marked Quitada, saves the entry change, then calls RecalcularAsync. RecalcularAsync
 * replays every entry from ValorParcela in date-then-Id order and updates the installment totals
 * before the commit. Reads are untracked and load both plan navigations.
 */
using Horizon.Application.Interfaces.Repositories.ContasReceber;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.ContasReceber
{
    public class AcrescimoDescontoReceberRepository : IAcrescimoDescontoReceberRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public AcrescimoDescontoReceberRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<AcrescimoDescontoParcelaReceber>> ObterEvolucoesPorParcelaAsync(int parcelaId)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // Same DataRegistro-then-Id order RecalcularAsync replays, so each entry's
            // ValorLiquidoAtual reads as a running balance down the list.
            return await context.AcrescimosDescontosParcelasReceber
                .AsNoTracking()
                .Include(e => e.PlanoFinanceiroAcrescimo)
                .Include(e => e.PlanoFinanceiroDesconto)
                .Where(e => e.ParcelaTituloReceberId == parcelaId)
                .OrderBy(e => e.DataRegistro).ThenBy(e => e.Id)
                .ToListAsync();
        }

        public async Task SalvarEvolucaoAsync(AcrescimoDescontoParcelaReceber evolucao)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            await using var tx = await context.Database.BeginTransactionAsync();

            var parcela = await context.ParcelasTitulosReceber
                .FirstOrDefaultAsync(p => p.Id == evolucao.ParcelaTituloReceberId)
                ?? throw new InvalidOperationException("Parcela não encontrada.");

            if (parcela.Quitada)
                throw new InvalidOperationException("Parcela quitada não pode receber acréscimos ou descontos.");

            // Add and Update also attach reachable navigations; clearing them means only the entry
            // row is inserted or updated, linked by its foreign key.
            evolucao.ParcelaTituloReceber = null;
            evolucao.PlanoFinanceiroAcrescimo = null;
            evolucao.PlanoFinanceiroDesconto = null;

            // An Id of 0 marks a new entry; any other Id updates that row.
            if (evolucao.Id == 0)
                context.AcrescimosDescontosParcelasReceber.Add(evolucao);
            else
                context.AcrescimosDescontosParcelasReceber.Update(evolucao);

            // Must be saved before recalculating, because RecalcularAsync queries the database and
            // an unsaved insert or removal would not be reflected.
            await context.SaveChangesAsync();
            await RecalcularAsync(context, parcela);

            await tx.CommitAsync();
        }

        public async Task ExcluirEvolucaoAsync(int id)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            await using var tx = await context.Database.BeginTransactionAsync();

            var evolucao = await context.AcrescimosDescontosParcelasReceber.FindAsync(id);
            // A missing entry or installment returns without committing, so nothing is changed.
            if (evolucao == null) return;

            var parcela = await context.ParcelasTitulosReceber.FindAsync(evolucao.ParcelaTituloReceberId);
            if (parcela == null) return;

            if (parcela.Quitada)
                throw new InvalidOperationException("Parcela quitada não permite excluir acréscimos ou descontos.");

            context.AcrescimosDescontosParcelasReceber.Remove(evolucao);
            await context.SaveChangesAsync();
            await RecalcularAsync(context, parcela);

            await tx.CommitAsync();
        }

        private static async Task RecalcularAsync(AppDbContext context, ParcelaTituloReceber parcela)
        {
            var evolucoes = await context.AcrescimosDescontosParcelasReceber
                .Where(e => e.ParcelaTituloReceberId == parcela.Id)
                .ToListAsync();

            evolucoes = evolucoes.OrderBy(e => e.DataRegistro).ThenBy(e => e.Id).ToList();

            // Example: ValorParcela 100, entries (+10, -0) then (+0, -30) give running values 110
            // and 80, totals 10 and 30, net 80. With no entries the net stays ValorParcela and
            // both totals are 0.
            decimal liquidoAtual = parcela.ValorParcela;
            foreach (var e in evolucoes)
            {
                liquidoAtual += e.ValorAcrescimo - e.ValorDesconto;
                e.ValorLiquidoAtual = liquidoAtual;
            }

            // Only the final balance is checked. Throwing skips the commit, so disposing the
            // transaction rolls back the earlier save too.
            if (liquidoAtual < 0)
                throw new InvalidOperationException("O valor líquido da parcela não pode ficar negativo.");

            parcela.ValorAcrescimoIncremental = evolucoes.Sum(e => e.ValorAcrescimo);
            parcela.ValorDescontoIncremental = evolucoes.Sum(e => e.ValorDesconto);
            parcela.ValorLiquidoIncremental = liquidoAtual;

            await context.SaveChangesAsync();
        }
    }
}
