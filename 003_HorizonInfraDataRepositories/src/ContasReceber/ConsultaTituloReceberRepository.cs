/*
 * Loads receivable installments together with their title, client, Pix keys, document,
 * titularidade, settlements with cash or bank accounts, cost-centre splits and receipt forms,
 * narrowed by optional filters and sorted by due date, newest first. Each call creates its own
 * context from the factory and disposes it when the list is returned.
 */
using Horizon.Application.Interfaces.Repositories.ContasReceber;
using Horizon.Domain.Entities.ContasReceber;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.ContasReceber;

public class ConsultaTituloReceberRepository : IConsultaTituloReceberRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public ConsultaTituloReceberRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    /// <summary>
    /// A null or non-positive id, or a blank title number, adds no filter, so passing all nulls
    /// returns every installment.
    /// </summary>
    public async Task<List<ParcelaTituloReceber>> ConsultarParcelasAsync(int? ClienteId, int? documentoId, int? titularidadeId, string? numeroTitulo, DateTime? dataRecebimentoInicio, DateTime? dataRecebimentoFim)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        var query = context.ParcelasTitulosReceber
            .Include(p => p.TituloReceber)
                .ThenInclude(t => t.Cliente)
                    .ThenInclude(c => c.ChavesPix)
            .Include(p => p.TituloReceber)
                .ThenInclude(t => t.Documento)
            .Include(p => p.TituloReceber)
                .ThenInclude(t => t.Titularidade)
            .Include(p => p.Baixas)
                .ThenInclude(b => b.ContaCaixa)
            .Include(p => p.Baixas)
                .ThenInclude(b => b.ContaBanco)
                    .ThenInclude(cb => cb.Banco)
            .Include(p => p.TituloReceber.RateiosCentrosCusto)
            .Include(p => p.FormasRecebimento)
            .AsSplitQuery()
            .AsQueryable();

        if (ClienteId.HasValue && ClienteId.Value > 0)
        {
            query = query.Where(p => p.TituloReceber.ClienteId == ClienteId.Value);
        }

        if (documentoId.HasValue && documentoId.Value > 0)
        {
            query = query.Where(p => p.TituloReceber.DocumentoId == documentoId.Value);
        }

        if (titularidadeId.HasValue && titularidadeId.Value > 0)
        {
            query = query.Where(p => p.TituloReceber.TitularidadeId == titularidadeId.Value);
        }

        if (!string.IsNullOrWhiteSpace(numeroTitulo))
        {
            // Lowering both sides gives a case-insensitive substring match, so "ab" matches code
            // "XAB-1".
            query = query.Where(p => p.TituloReceber.Codigo.ToLower().Contains(numeroTitulo.ToLower()));
        }

        if (dataRecebimentoInicio.HasValue || dataRecebimentoFim.HasValue)
        {
            // An installment is kept when at least one settlement falls inside the inclusive
            // range, and a missing bound leaves that side open. Its included settlements are still
            // loaded in full, not just the matching ones.
            query = query.Where(p => p.Baixas.Any(b =>
                (!dataRecebimentoInicio.HasValue || b.DataBaixa >= dataRecebimentoInicio.Value) &&
                (!dataRecebimentoFim.HasValue || b.DataBaixa <= dataRecebimentoFim.Value)));
        }

        return await query.OrderByDescending(p => p.DataVencimento).ToListAsync();
    }
}
