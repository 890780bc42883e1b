/*
 * Stores and queries credit cards through Entity Framework Core, with each call creating its own
 * context from the factory and disposing it when the call ends. Both read methods load the card's
 * bank, holder and bank account, and sort by bank name and then card nickname. Saving inserts or
 * updates depending on whether the id is zero, and a new card starts with its current balance
 * equal to its initial balance. A separate query reports whether any credit card posting
 * references a given card.
 */
using Horizon.Application.Interfaces.Repositories.CartoesCredito;
using Horizon.Domain.Entities.CartoesCredito;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.CartoesCredito;

public class CartaoCreditoRepository : ICartaoCreditoRepository
{
    /// <summary>
    /// Because every method uses its own short-lived context, no change tracking carries over
    /// between calls.
    /// </summary>
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public CartaoCreditoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<CartaoCredito>> ObterAsync()
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        return await context.CartoesCredito
            .Include(c => c.Banco)
            .Include(c => c.Titularidade)
            .Include(c => c.ContaBanco)
            .OrderBy(c => c.Banco.Nome)
            .ThenBy(c => c.ApelidoCartao)
            .ToListAsync();
    }

    public async Task SalvarAsync(CartaoCredito cartaoCredito)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        // An id of 0 marks a card not yet persisted. The balance is seeded only on insert, so
        // later updates keep whatever SaldoAtual the caller holds.
        if (cartaoCredito.Id == 0)
        {
            cartaoCredito.SaldoAtual = cartaoCredito.SaldoInicial;
            context.CartoesCredito.Add(cartaoCredito);
        }
        else
        {
            // Update attaches the incoming entity and marks it modified, so all of its columns are
            // written, not just the changed ones.
            context.Update(cartaoCredito);
        }

        await context.SaveChangesAsync();
    }

    public async Task RemoverAsync(CartaoCredito cartaoCredito)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // Remove attaches the entity by its key and marks it deleted, so the card need not have
        // been loaded by this context.
        context.Remove(cartaoCredito);
        await context.SaveChangesAsync();
    }

    public async Task<List<CartaoCredito>> BuscarFiltradoAsync(string? numeroCartao, string status, string? banco, string? titularidade, string? apelidoCartao)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var query = context.CartoesCredito
            .Include(c => c.Banco)
            .Include(c => c.Titularidade)
            .Include(c => c.ContaBanco)
            .AsQueryable();

        // A filter is added only when its text is non-blank. Matching lowers both sides for a
        // case-insensitive substring test, so "visa" matches "VISA Gold".
        if (!string.IsNullOrWhiteSpace(numeroCartao)) query = query.Where(c => c.NumeroCartao.ToLower().Contains(numeroCartao.ToLower()));
        if (!string.IsNullOrWhiteSpace(apelidoCartao)) query = query.Where(c => c.ApelidoCartao.ToLower().Contains(apelidoCartao.ToLower()));
        if (!string.IsNullOrWhiteSpace(banco)) query = query.Where(c => c.Banco.Nome.ToLower().Contains(banco.ToLower()));
        if (!string.IsNullOrWhiteSpace(titularidade)) query = query.Where(c => c.Titularidade.Nome.ToLower().Contains(titularidade.ToLower()));
        // Any status other than "Ativos" or "Inativos" adds no active filter, so both active and
        // inactive cards are returned.
        if (status == "Ativos") query = query.Where(c => c.Ativo == true);
        else if (status == "Inativos") query = query.Where(c => c.Ativo == false);

        return await query.OrderBy(c => c.Banco.Nome).ThenBy(c => c.ApelidoCartao).ToListAsync();
    }

    public async Task<bool> PossuiRelacionamentosAsync(int cartaoCreditoId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // Returns true when at least one posting references the id, and false for an id with no
        // postings or one that does not exist.
        return await context.LancamentosCartaoCredito.AnyAsync(l => l.CartaoCreditoId == cartaoCreditoId);
    }
}
