/*
 * Builds a per-customer statement of advance movements. Adiantamento receipts add to a customer's
 * balance and Abatimento receipts subtract from it. The receipts are loaded for the listed
 * customers and optionally filtered by titularidade and cost center. When a start date is given,
 * earlier movements are summed into an opening balance per customer and left out of the rows. The
 * remaining movements are ordered by date and id, and each row carries its customer's running
 * balance.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber.Relatorios;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.ContasReceber.Relatorios;

public class ExtratoAdiantamentoClienteRelatorioQueryRepository : IExtratoAdiantamentoClienteRelatorioQueryRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public ExtratoAdiantamentoClienteRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<ExtratoAdiantamentoClienteDto>> ObterExtratoAsync(
        int? titularidadeId,
        int? centroCustoId,
        List<int> clientesIds,
        DateTime? dataMovimentoInicio,
        DateTime? dataMovimentoFim)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        // A null or empty customer list returns an empty statement without querying.
        if (clientesIds == null || !clientesIds.Any())
        {
            return new List<ExtratoAdiantamentoClienteDto>();
        }

        // Recupera todas as baixas do tipo Adiantamento ou Abatimento do cliente
        var query = context.BaixasTitulosReceber
            .Include(b => b.Parcela)
                .ThenInclude(p => p.TituloReceber)
                    .ThenInclude(t => t.Cliente)
            .Include(b => b.Parcela)
                .ThenInclude(p => p.TituloReceber)
                    .ThenInclude(t => t.Documento)
            .Where(b => (b.TipoBaixa == "Adiantamento" || b.TipoBaixa == "Abatimento") && clientesIds.Contains(b.Parcela.TituloReceber.ClienteId))
            .AsNoTracking();

        // These filters are applied before the opening balances are computed, so the balances
        // honour the same titularidade and cost center.
        if (titularidadeId.HasValue)
        {
            query = query.Where(b => b.Parcela.TituloReceber.TitularidadeId == titularidadeId.Value);
        }

        if (centroCustoId.HasValue)
        {
            // A title matches if any of its cost center apportionments uses the given cost center.
            query = query.Where(b => b.Parcela.TituloReceber.RateiosCentrosCusto.Any(r => r.CentroCustoId == centroCustoId.Value));
        }

        var saldosAnteriores = new Dictionary<int, decimal>();
        if (dataMovimentoInicio.HasValue)
        {
            // Example: a 500 advance and a 200 abatement before the start date give an opening
            // balance of 300.
            saldosAnteriores = await query
                .Where(b => b.DataBaixa < dataMovimentoInicio.Value)
                .GroupBy(b => b.Parcela.TituloReceber.ClienteId)
                .Select(g => new
                {
                    ClienteId = g.Key,
                    Saldo = g.Sum(b => b.TipoBaixa == "Adiantamento" ? b.ValorLiquido : -b.ValorLiquido)
                })
                .ToDictionaryAsync(x => x.ClienteId, x => x.Saldo);

            // The start date is inclusive, matching the strict < used for the opening balance, so
            // no movement is counted twice.
            query = query.Where(b => b.DataBaixa >= dataMovimentoInicio.Value);
        }

        if (dataMovimentoFim.HasValue)
        {
            // The end date is inclusive. A value at midnight leaves out later times on that day.
            query = query.Where(b => b.DataBaixa <= dataMovimentoFim.Value);
        }

        // Rows for different customers interleave, but each customer's balance accumulates in
        // chronological order.
        var baixas = await query
            .OrderBy(b => b.DataBaixa)
            .ThenBy(b => b.Id)
            .ToListAsync();

        var dtos = new List<ExtratoAdiantamentoClienteDto>();
        // Every balance starts at the customer's balance before the start date, or zero. The query keeps only these customers, so the indexer below
        // always finds its key. Duplicate ids make ToDictionary throw.
        var saldosPorCliente = clientesIds.ToDictionary(id => id, id => saldosAnteriores.GetValueOrDefault(id));

        foreach (var baixa in baixas)
        {
            var clienteId = baixa.Parcela.TituloReceber.ClienteId;
            // The row's Valor stays positive. Only the running balance applies the sign.
            var valor = baixa.ValorLiquido; // Soma de Crédito ou Subtração de Abatimento

            // Example: from an opening balance of 300, a 100 advance gives 400, and a later 150
            // abatement gives 250.
            if (baixa.TipoBaixa == "Adiantamento")
            {
                saldosPorCliente[clienteId] += valor;
            }
            else if (baixa.TipoBaixa == "Abatimento")
            {
                saldosPorCliente[clienteId] -= valor;
            }

            dtos.Add(new ExtratoAdiantamentoClienteDto
            {
                DataMovimento = baixa.DataBaixa,
                ClienteNome = baixa.Parcela.TituloReceber.Cliente.Nome,
                DocumentoNome = baixa.Parcela.TituloReceber.Documento.Nome,
                NumeroDocumento = baixa.Parcela.TituloReceber.NumeroDocumento,
                TipoMovimento = baixa.TipoBaixa,
                Valor = valor,
                SaldoAcumulado = saldosPorCliente[clienteId]
            });
        }

        return dtos;
    }
}
