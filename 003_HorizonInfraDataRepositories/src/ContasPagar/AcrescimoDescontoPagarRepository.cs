/*
 * Keeps the surcharges and discounts recorded against a payable installment, and the installment's
 * running net value, in step with each other. Each method opens its own context from the factory.
 * Saving and deleting both run in a transaction and refuse settled installments. Each writes its
 * row change, then has RecalcularAsync replay every entry of that installment and store the new
 * totals before the commit. If the recalculation throws, the transaction is disposed without a
 * commit, so the earlier save is rolled back.
 */
using Horizon.Application.Interfaces.Repositories.ContasPagar;
using Horizon.Domain.Entities.ContasPagar;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace Horizon.Infra.Data.Repositories.ContasPagar;

public class AcrescimoDescontoPagarRepository : IAcrescimoDescontoPagarRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public AcrescimoDescontoPagarRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    /// <summary>
    /// Read-only listing, untracked, with both plan accounts loaded, in the same date-then-id order
    /// that RecalcularAsync replays.
    /// </summary>
    public async Task<List<AcrescimoDescontoParcelaPagar>> ObterEvolucoesPorParcelaAsync(int parcelaId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        return await context.AcrescimosDescontosParcelasPagar
            .AsNoTracking()
            .Include(e => e.PlanoFinanceiroAcrescimo)
            .Include(e => e.PlanoFinanceiroDesconto)
            .Where(e => e.ParcelaTituloPagarId == parcelaId)
            .OrderBy(e => e.DataRegistro)
            .ThenBy(e => e.Id)
            .ToListAsync();
    }

    public async Task SalvarEvolucaoAsync(AcrescimoDescontoParcelaPagar evolucao)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        await using var tx = await context.Database.BeginTransactionAsync();
        var parcela = await context.ParcelasTitulosPagar
            .FirstOrDefaultAsync(p => p.Id == evolucao.ParcelaTituloPagarId)
            ?? throw new InvalidOperationException("Parcela não encontrada.");

        if (parcela.Quitada)
            throw new InvalidOperationException("Parcela quitada não pode receber acréscimos ou descontos.");

        // Clearing the navigations stops Add or Update from also tracking attached related
        // objects, so only the foreign key ids are written.
        evolucao.ParcelaTituloPagar = null!;
        evolucao.PlanoFinanceiroAcrescimo = null!;
        evolucao.PlanoFinanceiroDesconto = null!;

        // An Id of 0 means a new row to insert. Any other Id is updated with all its columns
        // marked modified.
        if (evolucao.Id == 0)
            context.AcrescimosDescontosParcelasPagar.Add(evolucao);
        else
            context.AcrescimosDescontosParcelasPagar.Update(evolucao);

        // The row must be saved first, because RecalcularAsync reads the entries back from the
        // database.
        await context.SaveChangesAsync();
        await RecalcularAsync(context, parcela);
        await tx.CommitAsync();
    }

    /// <summary>
    /// A missing entry or installment returns without error and changes nothing.
    /// </summary>
    public async Task ExcluirEvolucaoAsync(int id)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        await using var tx = await context.Database.BeginTransactionAsync();
        var evolucao = await context.AcrescimosDescontosParcelasPagar.FindAsync(id);
        if (evolucao == null)
            return;

        var parcela = await context.ParcelasTitulosPagar.FindAsync(evolucao.ParcelaTituloPagarId);
        if (parcela == null)
            return;

        if (parcela.Quitada)
            throw new InvalidOperationException("Parcela quitada não permite excluir acréscimos ou descontos.");

        context.AcrescimosDescontosParcelasPagar.Remove(evolucao);
        await context.SaveChangesAsync();
        await RecalcularAsync(context, parcela);
        await tx.CommitAsync();
    }

    private static async Task RecalcularAsync(AppDbContext context, ParcelaTituloPagar parcela)
    {
        // Entities are tracked here, so the ValorLiquidoAtual values set in the loop are written
        // by the final SaveChangesAsync.
        var evolucoes = (await context.AcrescimosDescontosParcelasPagar
                .Where(e => e.ParcelaTituloPagarId == parcela.Id)
                .ToListAsync())
            .OrderBy(e => e.DataRegistro)
            .ThenBy(e => e.Id)
            .ToList();

        // Example: ValorParcela 100, then +10 surcharge and then 30 discount gives running values
        // 110 and 80, and 80 is the final net.
        var liquidoAtual = parcela.ValorParcela;
        foreach (var evolucao in evolucoes)
        {
            liquidoAtual += evolucao.ValorAcrescimo - evolucao.ValorDesconto;
            evolucao.ValorLiquidoAtual = liquidoAtual;
        }

        // Only the final value is checked. With 100, a 120 discount and then a 50 surcharge, the
        // running value passes through -20 but ends at 30, which is accepted.
        if (liquidoAtual < 0)
            throw new InvalidOperationException("O valor líquido da parcela não pode ficar negativo.");

        parcela.ValorAcrescimoIncremental = evolucoes.Sum(e => e.ValorAcrescimo);
        parcela.ValorDescontoIncremental = evolucoes.Sum(e => e.ValorDesconto);
        parcela.ValorLiquidoIncremental = liquidoAtual;
        await context.SaveChangesAsync();
    }
}
