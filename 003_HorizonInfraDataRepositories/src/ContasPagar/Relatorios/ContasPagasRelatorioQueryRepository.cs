/*
 * Builds a report of paid payables with one row for each payment and financial-plan allocation of
 * the paid title. Each call opens its own context from the factory. It loads the payments with
 * their installment, title, lookups and bank or cash account, and applies the date, account and
 * title filters in the database. The cost-center, plan and value filters run in memory while each
 * payment is split across the title's plan allocations, with amounts prorated by the payment's
 * share of the title's net value. Rows come back newest payment first.
 */
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar.Relatorios;
using Horizon.Domain.Entities.ContasPagar;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.ContasPagar.Relatorios
{
    public class ContasPagasRelatorioQueryRepository : IContasPagasRelatorioQueryRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public ContasPagasRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<RelatorioContasPagasDto>> ObterRelatorioContasPagasAsync(
            int? titularidadeId,
            int? centroCustoId,
            int? credorId,
            int? documentoId,
            DateTime? dataPagamentoInicio,
            DateTime? dataPagamentoFim,
            decimal? valorMinimo,
            decimal? valorMaximo,
            int? planoFinanceiroId,
            int? titularidadeContaId = null,
            int? contaBancoId = null,
            int? contaCaixaId = null)
        {
            // The context is disposed when the method returns, so the loop can read only what the
            // Includes below have loaded.
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // AsSplitQuery sends a separate SQL query for each included collection, which avoids
            // multiplying rows across RateiosPlanos, RateiosCentrosCusto and Retencoes.
            var query = context.BaixasTitulosPagar
                .Include(b => b.Parcela).ThenInclude(p => p.TituloPagar).ThenInclude(t => t.Credor)
                .Include(b => b.Parcela).ThenInclude(p => p.TituloPagar).ThenInclude(t => t.Titularidade)
                .Include(b => b.Parcela).ThenInclude(p => p.TituloPagar).ThenInclude(t => t.Documento)
                .Include(b => b.Parcela).ThenInclude(p => p.TituloPagar).ThenInclude(t => t.RateiosPlanos).ThenInclude(r => r.PlanoFinanceiro)
                .Include(b => b.Parcela).ThenInclude(p => p.TituloPagar).ThenInclude(t => t.RateiosCentrosCusto).ThenInclude(r => r.CentroCusto)
                .Include(b => b.Parcela).ThenInclude(p => p.TituloPagar).ThenInclude(t => t.Retencoes)
                .Include(b => b.ContaBanco).ThenInclude(cb => cb.Titularidade)
                .Include(b => b.ContaCaixa).ThenInclude(cc => cc.Titularidade)
                .AsSplitQuery()
                .AsQueryable();

            if (dataPagamentoInicio.HasValue)
            {
                query = query.Where(b => b.DataBaixa >= dataPagamentoInicio.Value);
            }

            if (dataPagamentoFim.HasValue)
            {
                // Both date bounds are inclusive and compared against DataBaixa as stored. A
                // midnight end bound does not match a later time on that day.
                query = query.Where(b => b.DataBaixa <= dataPagamentoFim.Value);
            }

            if (titularidadeContaId.HasValue)
            {
                // Matches the holder of whichever account paid. A payment with neither a bank nor
                // a cash account never matches.
                query = query.Where(b =>
                    (b.ContaBanco != null && b.ContaBanco.TitularidadeId == titularidadeContaId.Value) ||
                    (b.ContaCaixa != null && b.ContaCaixa.TitularidadeId == titularidadeContaId.Value));
            }

            if (contaBancoId.HasValue)
            {
                query = query.Where(b => b.ContaBancoId == contaBancoId.Value);
            }

            if (contaCaixaId.HasValue)
            {
                query = query.Where(b => b.ContaCaixaId == contaCaixaId.Value);
            }

            // This filters on the title's holder, unlike titularidadeContaId above, which filters
            // on the holder of the paying account.
            if (titularidadeId.HasValue)
            {
                query = query.Where(b => b.Parcela.TituloPagar.TitularidadeId == titularidadeId.Value);
            }

            if (credorId.HasValue)
            {
                query = query.Where(b => b.Parcela.TituloPagar.CredorId == credorId.Value);
            }

            if (documentoId.HasValue)
            {
                query = query.Where(b => b.Parcela.TituloPagar.DocumentoId == documentoId.Value);
            }

            // Every payment that passes the database filters is loaded. The remaining filters only
            // drop rows after loading.
            var results = await query.ToListAsync();

            var report = new List<RelatorioContasPagasDto>();

            foreach (var baixa in results)
            {
                var titulo = baixa.Parcela.TituloPagar;

                // The label is the cost center with the highest percentage. Because the filter
                // below accepts any allocation, a row can match centroCustoId yet show a different
                // center.
                var primeiroRateioCc = titulo.RateiosCentrosCusto.OrderByDescending(r => r.Percentual).FirstOrDefault();
                string centroCusto = primeiroRateioCc?.CentroCusto?.Nome ?? "N/I";

                if (centroCustoId.HasValue && !titulo.RateiosCentrosCusto.Any(r => r.CentroCustoId == centroCustoId.Value))
                {
                    continue;
                }

                // Share of the title's net value covered by this payment, e.g. 250 paid on a 1000
                // title gives 0.25. It is 0 when the title's net value is not positive.
                decimal proporcaoBase = titulo.ValorLiquido > 0 ? (baixa.ValorLiquido / titulo.ValorLiquido) : 0;

                // A title with no plan allocations produces no rows.
                foreach (var rateio in titulo.RateiosPlanos)
                {
                    if (planoFinanceiroId.HasValue && rateio.PlanoFinanceiroId != planoFinanceiroId.Value)
                    {
                        continue;
                    }

                    // Percentual is on a 0–100 scale, so 60 becomes 0.60.
                    decimal pct = rateio.Percentual / 100m;

                    // Retentions belong to the plan by PlanoFinanceiroId. Type "Desconto" counts
                    // as discount and every other type as retention.
                    var retRateio = titulo.Retencoes.Where(r => r.PlanoFinanceiroId == rateio.PlanoFinanceiroId);
                    decimal descRateio = retRateio.Where(r => r.Tipo == "Desconto").Sum(r => r.Valor);
                    decimal retencaoRateio = retRateio.Where(r => r.Tipo != "Desconto").Sum(r => r.Valor);

                    // These are scaled by the payment share only, not by pct, since they already
                    // belong to this plan. For example, 40 × 0.25 gives 10.00.
                    decimal descAlocado = Math.Round(descRateio * proporcaoBase, 2);
                    decimal retAlocada = Math.Round(retencaoRateio * proporcaoBase, 2);
                    // For a 1200 gross title, 0.25 share and 60%, this gives 180.00. Rounding is
                    // per row, so row totals can differ from the title by cents.
                    decimal valorBrutoAlocado = Math.Round(titulo.ValorBruto * proporcaoBase * pct, 2);
                    // Uses the payment's own net value, so 250 × 0.60 gives 150.00.
                    decimal valorPagoAlocado = Math.Round(baixa.ValorLiquido * pct, 2);

                    // The value range is checked per row against the allocated paid amount, with
                    // both bounds inclusive.
                    if (valorMinimo.HasValue && valorPagoAlocado < valorMinimo.Value)
                    {
                        continue;
                    }

                    if (valorMaximo.HasValue && valorPagoAlocado > valorMaximo.Value)
                    {
                        continue;
                    }

                    // "N/I" fills any missing lookup. The paying account prefers the bank account
                    // over the cash account.
                    var item = new RelatorioContasPagasDto
                    {
                        Titularidade = titulo.Titularidade?.Nome ?? "N/I",
                        TitularidadeConta = baixa.ContaBanco?.Titularidade?.Nome ?? baixa.ContaCaixa?.Titularidade?.Nome ?? "N/I",
                        ContaPagamento = baixa.ContaBanco != null ? $"Banco: {baixa.ContaBanco.AgenciaConta}" : (baixa.ContaCaixa != null ? $"Caixa: {baixa.ContaCaixa.NumeroContaNomeConta}" : "N/I"),
                        CentroCusto = centroCusto,
                        Credor = titulo.Credor?.Nome ?? "N/I",
                        Documento = titulo.Documento?.Codigo ?? "N/I",
                        NumeroDocumento = titulo.NumeroDocumento,
                        Parcela = $"{baixa.Parcela.NumeroParcela}/{titulo.NumeroParcelas}",
                        DataPagamento = baixa.DataBaixa,
                        TipoBaixa = baixa.TipoBaixa,
                        PlanoFinanceiro = rateio.PlanoFinanceiro?.Descricao ?? "N/I",
                        PlanoFinanceiroPercentual = rateio.Percentual,
                        ValorBruto = valorBrutoAlocado,
                        Desconto = descAlocado,
                        Retencao = retAlocada,
                        ValorPago = valorPagoAlocado
                    };

                    report.Add(item);
                }
            }

            // Sorting happens after all rows are built. The sort is stable, so rows of one payment
            // keep their allocation order.
            return report.OrderByDescending(r => r.DataPagamento).ToList();
        }
    }
}
