/*
 * Builds a date-ordered statement of advance and deduction settlements for the chosen creditors,
 * with a running balance per creditor. Settlements of type "Adiantamento" or "Abatimento" are
 * filtered by creditor, and optionally by holder and cost center. When a start date is given, the
 * settlements before it are summed per creditor as an opening balance, and only then is the query
 * narrowed to the date range. The loaded rows are walked in date and id order: advances add to the
 * creditor's balance, deductions subtract from it, and each row records the balance after its
 * movement.
 */
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar.Relatorios;
using Horizon.Domain.Entities.ContasPagar;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.ContasPagar.Relatorios;

public class ExtratoAdiantamentoCredorRelatorioQueryRepository : IExtratoAdiantamentoCredorRelatorioQueryRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public ExtratoAdiantamentoCredorRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<ExtratoAdiantamentoCredorDto>> ObterExtratoAsync(
        int? titularidadeId,
        int? centroCustoId,
        List<int> credoresIds,
        DateTime? dataMovimentoInicio,
        DateTime? dataMovimentoFim)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        // A null or empty creditor list returns an empty statement without querying.
        if (credoresIds == null || !credoresIds.Any()) return new List<ExtratoAdiantamentoCredorDto>();

        // The Include chains load the creditor and document that each row's names come from.
        // AsNoTracking fits because the rows are only read.
        var query = context.BaixasTitulosPagar
            .Include(b => b.Parcela).ThenInclude(p => p.TituloPagar).ThenInclude(t => t.Credor)
            .Include(b => b.Parcela).ThenInclude(p => p.TituloPagar).ThenInclude(t => t.Documento)
            .Where(b => (b.TipoBaixa == "Adiantamento" || b.TipoBaixa == "Abatimento") && credoresIds.Contains(b.Parcela.TituloPagar.CredorId))
            .AsNoTracking();

        if (titularidadeId.HasValue) query = query.Where(b => b.Parcela.TituloPagar.TitularidadeId == titularidadeId.Value);
        // A title is kept if any of its apportionments uses the cost center, and its settlement
        // then counts at full value.
        if (centroCustoId.HasValue) query = query.Where(b => b.Parcela.TituloPagar.RateiosCentrosCusto.Any(r => r.CentroCustoId == centroCustoId.Value));
        var saldosIniciais = new Dictionary<int, decimal>();
        if (dataMovimentoInicio.HasValue)
        {
            // The opening balance already reflects the holder and cost center filters, but not the
            // end date. For example, a 500 advance and a 200 deduction before the start give an
            // opening balance of 300.
            saldosIniciais = await query
                .Where(b => b.DataBaixa < dataMovimentoInicio.Value)
                .GroupBy(b => b.Parcela.TituloPagar.CredorId)
                .Select(g => new { CredorId = g.Key, Saldo = g.Sum(b => b.TipoBaixa == "Adiantamento" ? b.ValorLiquido : -b.ValorLiquido) })
                .ToDictionaryAsync(x => x.CredorId, x => x.Saldo);
            // This filter comes after the opening-balance query so that query can still see the
            // earlier rows.
            query = query.Where(b => b.DataBaixa >= dataMovimentoInicio.Value);
        }
        if (dataMovimentoFim.HasValue) query = query.Where(b => b.DataBaixa <= dataMovimentoFim.Value);

        // Sorting by Id within a date keeps same-day movements in a fixed order, so the running
        // balances come out the same on every run.
        var baixas = await query.OrderBy(b => b.DataBaixa).ThenBy(b => b.Id).ToListAsync();

        var extrato = new List<ExtratoAdiantamentoCredorDto>();
        // Every balance starts from the net of settlements before the start date, or zero if none.
        // Duplicate creditor ids make ToDictionary throw.
        var saldosPorCredor = credoresIds.ToDictionary(id => id, id => saldosIniciais.TryGetValue(id, out var saldoInicial) ? saldoInicial : 0.00m);

        foreach (var baixa in baixas)
        {
            var credorId = baixa.Parcela.TituloPagar.CredorId;
            var valor = baixa.ValorLiquido;

            // The key always exists because the query returns only settlements whose creditor is
            // in credoresIds.
            if (baixa.TipoBaixa == "Adiantamento") saldosPorCredor[credorId] += valor;
            else if (baixa.TipoBaixa == "Abatimento") saldosPorCredor[credorId] -= valor;

            // SaldoAcumulado is the balance after this movement. For example, an opening balance
            // of 300 followed by a 100 deduction shows 200.
            extrato.Add(new ExtratoAdiantamentoCredorDto
            {
                DataMovimento = baixa.DataBaixa,
                CredorNome = baixa.Parcela.TituloPagar.Credor.Nome,
                DocumentoNome = baixa.Parcela.TituloPagar.Documento.Nome,
                NumeroDocumento = baixa.Parcela.TituloPagar.NumeroDocumento,
                TipoMovimento = baixa.TipoBaixa,
                Valor = valor,
                SaldoAcumulado = saldosPorCredor[credorId]
            });
        }

        // Creditors are interleaved in one date-ordered list, and each row's balance refers only
        // to its own creditor.
        return extrato;
    }
}
