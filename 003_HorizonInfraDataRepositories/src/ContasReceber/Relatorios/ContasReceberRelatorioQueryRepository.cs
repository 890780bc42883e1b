/*
 * Builds the accounts-receivable report as one row per title, installment and financial-plan
 * allocation. Holder, client and document filters run in the database, and the remaining filters
 * run in memory over the loaded titles and their included collections. Each row's gross, discount
 * and retention values are scaled by the installment's share of the title, and the rows are
 * returned ordered by due date.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber.Relatorios;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.ContasReceber.Relatorios
{
    public class ContasReceberRelatorioQueryRepository : IContasReceberRelatorioQueryRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        /// <summary>
        /// The factory lets each report call open its own context and dispose of it when the method
        /// returns, so no tracked entities are kept between calls.
        /// </summary>
        public ContasReceberRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<RelatorioContasReceberDto>> ObterRelatorioContasReceberAsync(
            int? titularidadeId,
            int? centroCustoId,
            int? clienteId,
            int? documentoId,
            DateTime? vencimentoInicio,
            DateTime? vencimentoFim,
            decimal? valorMinimo,
            decimal? valorMaximo,
            int? planoFinanceiroId)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // 1) Carrega no banco o conjunto reduzido de titulos pelos filtros principais
            var titulosQuery = context.TitulosReceber
                .Include(t => t.Cliente)
                .Include(t => t.Titularidade)
                .Include(t => t.Documento)
                .Include(t => t.Parcelas)
                .Include(t => t.RateiosPlanos).ThenInclude(r => r.PlanoFinanceiro)
                .Include(t => t.RateiosCentrosCusto).ThenInclude(r => r.CentroCusto)
                .Include(t => t.Retencoes)
                .AsQueryable();

            // Only these three filters become part of the SQL query; an absent argument leaves
            // that column unfiltered.
            if (titularidadeId.HasValue)
                titulosQuery = titulosQuery.Where(t => t.TitularidadeId == titularidadeId.Value);
            if (clienteId.HasValue)
                titulosQuery = titulosQuery.Where(t => t.ClienteId == clienteId.Value);
            if (documentoId.HasValue)
                titulosQuery = titulosQuery.Where(t => t.DocumentoId == documentoId.Value);

            // 2) Materializa antes de filtros que dependem de coleções/IDs dinâmicos (centros de custo, planos, retenções)
            var titulos = await titulosQuery.ToListAsync();

            var resultado = new List<RelatorioContasReceberDto>();

            foreach (var titulo in titulos)
            {
                // Both bounds are inclusive and test the whole title's gross value, not the
                // per-installment amounts shown in the rows.
                if (valorMinimo.HasValue && titulo.ValorBruto < valorMinimo.Value) continue;
                if (valorMaximo.HasValue && titulo.ValorBruto > valorMaximo.Value) continue;

                // The center with the largest percentage is picked before the center filter, so a
                // title kept for a minor center still shows its main one. Ties keep collection
                // order, and a title with no center allocations shows "N/I".
                string centroCustoPrincipal = titulo.RateiosCentrosCusto
                    .OrderByDescending(r => r.Percentual)
                    .FirstOrDefault()?.CentroCusto?.Nome ?? "N/I";

                if (centroCustoId.HasValue && !titulo.RateiosCentrosCusto.Any(r => r.CentroCustoId == centroCustoId.Value))
                    continue;

                foreach (var parcela in titulo.Parcelas)
                {
                    // A null due date fails neither comparison, so such installments pass both
                    // date filters and later appear as DateTime.MinValue, sorted first.
                    if (vencimentoInicio.HasValue && parcela.DataVencimento < vencimentoInicio.Value) continue;
                    if (vencimentoFim.HasValue && parcela.DataVencimento > vencimentoFim.Value) continue;

                    // Proporção da parcela sobre o líquido do título (aprox.)
                    decimal proporcaoParcela = titulo.ValorLiquido > 0 ? (parcela.ValorParcela / titulo.ValorLiquido) : 0;

                    // A title with no plan allocations produces no rows, even when its
                    // installments match.
                    foreach (var rateio in titulo.RateiosPlanos)
                    {
                        if (planoFinanceiroId.HasValue && rateio.PlanoFinanceiroId != planoFinanceiroId.Value) continue;

                        // Percentages are stored on a 0–100 scale, so 40 becomes 0.4.
                        decimal percTitulo = rateio.Percentual / 100m;
                        
                        // Retentions are already tied to this plan, so below they are scaled only
                        // by the installment share and not by the plan percentage. Anything not
                        // typed exactly "Desconto" counts as a retention.
                        var retencoesAssociadas = titulo.Retencoes.Where(r => r.PlanoFinanceiroId == rateio.PlanoFinanceiroId);
                        decimal descontoAssociado = retencoesAssociadas.Where(r => r.Tipo == "Desconto").Sum(r => r.Valor);
                        decimal retencaoAssociada = retencoesAssociadas.Where(r => r.Tipo != "Desconto").Sum(r => r.Valor);

                        decimal descontoRateado = Math.Round(descontoAssociado * proporcaoParcela, 2);
                        decimal retencaoRateada = Math.Round(retencaoAssociada * proporcaoParcela, 2);
                        // Example: gross 1000, net 900 and installment 300 give a share of 1/3. At
                        // 40% the row's gross is round(1000 × 0.3333… × 0.4, 2) = 133.33, and a
                        // plan discount of 30 becomes 10.00.
                        decimal valorBrutoRateio = Math.Round(titulo.ValorBruto * proporcaoParcela * percTitulo, 2);
                        decimal valorLiquidoRateio = valorBrutoRateio - descontoRateado - retencaoRateada;
                        // A positive incremental net on the installment is split by plan
                        // percentage; otherwise the computed net above is used.
                        decimal liquidoIncremental = parcela.ValorLiquidoIncremental > 0
                            ? Math.Round(parcela.ValorLiquidoIncremental * percTitulo, 2)
                            : valorLiquidoRateio;

                        resultado.Add(new RelatorioContasReceberDto
                        {
                            Titularidade = titulo.Titularidade?.Nome ?? "N/I",
                            CentroCusto = centroCustoPrincipal,
                            Cliente = titulo.Cliente?.Nome ?? "N/I",
                            Documento = titulo.Documento?.Codigo ?? "N/I",
                            NumeroDocumento = titulo.NumeroDocumento,
                            Parcela = $"{parcela.NumeroParcela}/{titulo.NumeroParcelas}",
                            DataVencimento = parcela.DataVencimento ?? DateTime.MinValue,
                            PlanoFinanceiro = rateio.PlanoFinanceiro?.Descricao ?? "N/I",
                            PlanoFinanceiroPercentual = rateio.Percentual,
                            ValorBruto = valorBrutoRateio,
                            Desconto = descontoRateado,
                            Retencao = retencaoRateada,
                            ValorLiquido = valorBrutoRateio - descontoRateado - retencaoRateada,
                            ValorLiquidoIncremental = liquidoIncremental
                        });
                    }
                }
            }

            // The sort is stable, so rows with the same due date keep title, installment and plan
            // order.
            return resultado.OrderBy(r => r.DataVencimento).ToList();
        }
    }
}
