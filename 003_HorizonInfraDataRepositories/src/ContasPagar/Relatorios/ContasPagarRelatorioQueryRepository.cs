/*
 * Builds a flat accounts-payable report with one row for each instalment of each payable title and
 * each financial-plan split of that title. The title filters (holder, creditor, document) run in
 * the database; the value range, cost-centre, due-date and plan filters run in memory over the
 * loaded titles. Each row's gross amount, discount and retention are prorated by the instalment's
 * share of the title's net value, and the gross is also scaled by the plan percentage. Rows come
 * back sorted by due date.
 */
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar.Relatorios;
using Horizon.Domain.Entities.ContasPagar;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.ContasPagar.Relatorios
{
    public class ContasPagarRelatorioQueryRepository : IContasPagarRelatorioQueryRepository
    {
        /// <summary>
        /// A factory rather than a shared context, so each call opens and disposes its own context.
        /// </summary>
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public ContasPagarRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        /// <summary>
        /// Every null filter argument is ignored; the result is a new list, empty when nothing
        /// matches.
        /// </summary>
        public async Task<List<RelatorioContasPagarDto>> ObterRelatorioContasPagarAsync(
            int? titularidadeId,
            int? centroCustoId,
            int? credorId,
            int? documentoId,
            DateTime? vencimentoInicio,
            DateTime? vencimentoFim,
            decimal? valorMinimo,
            decimal? valorMaximo,
            int? planoFinanceiroId)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // Split query keeps the six collection includes from multiplying into one large joined
            // result set.
            var query = context.TitulosPagar
                .Include(t => t.Credor)
                .Include(t => t.Titularidade)
                .Include(t => t.Documento)
                .Include(t => t.Parcelas)
                .Include(t => t.RateiosPlanos)
                    .ThenInclude(r => r.PlanoFinanceiro)
                .Include(t => t.RateiosCentrosCusto)
                    .ThenInclude(r => r.CentroCusto)
                .Include(t => t.Retencoes)
                .AsSplitQuery()
                .AsQueryable();

            if (titularidadeId.HasValue)
                query = query.Where(t => t.TitularidadeId == titularidadeId.Value);

            if (credorId.HasValue)
                query = query.Where(t => t.CredorId == credorId.Value);

            if (documentoId.HasValue)
                query = query.Where(t => t.DocumentoId == documentoId.Value);

            // The rest of the filtering and all row building happen in memory on these loaded
            // titles.
            var titulos = await query.ToListAsync();
            var result = new List<RelatorioContasPagarDto>();

            foreach (var t in titulos)
            {
                // Both value bounds are inclusive and compare the title's gross value, not the
                // instalment's.
                if (valorMinimo.HasValue && t.ValorBruto < valorMinimo.Value) continue;
                if (valorMaximo.HasValue && t.ValorBruto > valorMaximo.Value) continue;

                // Determine Agregate CC
                var cc = t.RateiosCentrosCusto.OrderByDescending(r => r.Percentual).FirstOrDefault()?.CentroCusto?.Nome ?? "N/I";
                // The filter passes a title if any of its cost-centre splits matches; the label in
                // cc still names the highest-percentage centre.
                if (centroCustoId.HasValue && !t.RateiosCentrosCusto.Any(r => r.CentroCustoId == centroCustoId.Value))
                    continue;


                // Iterate over parcelas
                foreach (var p in t.Parcelas)
                {
                    // An instalment with no due date passes both date bounds, because lifted
                    // comparisons with null are false.
                    if (vencimentoInicio.HasValue && p.DataVencimento < vencimentoInicio.Value) continue;
                    if (vencimentoFim.HasValue && p.DataVencimento > vencimentoFim.Value) continue;

                    // Proportion of the Parcela over the Total Title subtracting Discounts/Retentions etc
                    decimal pRatio = t.ValorLiquido > 0 ? (p.ValorParcela / t.ValorLiquido) : 0;

                    // Iterate over Plano Financeiro
                    foreach (var rateio in t.RateiosPlanos)
                    {
                        if (planoFinanceiroId.HasValue && rateio.PlanoFinanceiroId != planoFinanceiroId.Value) continue;

                        decimal pctPlano = rateio.Percentual / 100m;

                        // Discounts and retentions count only when recorded against this same
                        // plan; any type other than "Desconto" counts as a retention.
                        var retPlano = t.Retencoes.Where(r => r.PlanoFinanceiroId == rateio.PlanoFinanceiroId);
                        decimal descontosTotais = retPlano.Where(r => r.Tipo == "Desconto").Sum(r => r.Valor);
                        decimal retTotais = retPlano.Where(r => r.Tipo != "Desconto").Sum(r => r.Valor);


                        decimal proporcaoDescontos = Math.Round(descontosTotais * pRatio, 2);
                        decimal proporcaoRetencao = Math.Round(retTotais * pRatio, 2);
                        // Example: gross 1000, net 900, instalment 300, plan 60%: ratio 0.3333,
                        // gross 200.00; a 30 discount gives 10.00, a 15 retention gives 5.00, so
                        // net is 185.00.
                        decimal pVarBruto = Math.Round((t.ValorBruto * pRatio) * pctPlano, 2);

                        decimal pLiquido = pVarBruto - proporcaoDescontos - proporcaoRetencao;

                        // A positive stored incremental value is scaled by the plan percentage;
                        // otherwise the prorated net is used.
                        decimal liquidoIncremental = p.ValorLiquidoIncremental > 0
                            ? Math.Round(p.ValorLiquidoIncremental * pctPlano, 2)
                            : pLiquido;

                        result.Add(new RelatorioContasPagarDto
                        {
                            Titularidade = t.Titularidade?.Nome ?? "N/I",
                            CentroCusto = cc,
                            Credor = t.Credor?.Nome ?? "N/I",
                            Documento = t.Documento?.Codigo ?? "N/I",
                            NumeroDocumento = t.NumeroDocumento,
                            Parcela = $"{p.NumeroParcela}/{t.NumeroParcelas}",
                            DataVencimento = p.DataVencimento ?? DateTime.MinValue,
                            PlanoFinanceiro = rateio.PlanoFinanceiro?.Descricao ?? "N/I",
                            PlanoFinanceiroPercentual = rateio.Percentual,
                            ValorBruto = pVarBruto,
                            Desconto = proporcaoDescontos,
                            Retencao = proporcaoRetencao,
                            ValorLiquido = pVarBruto - proporcaoDescontos - proporcaoRetencao,
                            ValorLiquidoIncremental = liquidoIncremental
                        });
                    }
                }
            }

            // Rows whose instalment had no due date carry DateTime.MinValue, so they sort first.
            return result.OrderBy(r => r.DataVencimento).ToList();
        }
    }
}
