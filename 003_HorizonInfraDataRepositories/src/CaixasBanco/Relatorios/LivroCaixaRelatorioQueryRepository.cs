/*
 * Builds a cash-book report for a single bank or cash account over a date range by merging three
 * sources: payments of payable titles as outflows, receipts of receivable titles as inflows, and
 * manual financial movements that can be either. Each source is queried with the same optional
 * filters, loaded without change tracking together with its related entities, and expanded into
 * one row per financial-plan allocation, or one unallocated row when a record has none. All rows
 * go into a shared list that is sorted by date before it is returned. A database context is
 * created for each call and disposed when the call ends.
 */
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Application.Interfaces.Repositories.CaixasBanco.Relatorios;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Horizon.Infra.Data.Repositories.CaixasBanco.Relatorios
{
    /// <summary>
    /// Read-only report repository; it holds no state between calls other than the injected context
    /// factory.
    /// </summary>
    public class LivroCaixaRelatorioQueryRepository : ILivroCaixaRelatorioQueryRepository
    {
        /// <summary>
        /// Lets every call open its own short-lived context instead of sharing one, so separate
        /// report requests do not contend for a single context.
        /// </summary>
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public LivroCaixaRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        /// <summary>
        /// Both date bounds are inclusive and compared as full DateTime values against the
        /// settlement or movement date. The other nullable ids are optional filters that are
        /// skipped when null.
        /// </summary>
        public async Task<List<RelatorioLivroCaixaDto>> ObterRelatorioLivroCaixaAsync(
            int? titularidadeId,
            int? contaBancoId,
            int? contaCaixaId,
            int? documentoId,
            int? centroCustoId,
            DateTime dataInicio,
            DateTime dataFim)
        {
            // This check and the next together require exactly one account. Passing neither or
            // both throws before any database work is done.
            if (!contaBancoId.HasValue && !contaCaixaId.HasValue)
            {
                throw new ArgumentException("Obrigatório informar uma Conta Banco ou Conta Caixa.");
            }

            if (contaBancoId.HasValue && contaCaixaId.HasValue)
            {
                throw new ArgumentException("Selecione apenas uma Conta Banco ou uma Conta Caixa por vez.");
            }

            // The three queries below run one after another on this context, which a single
            // DbContext requires because it does not support overlapping operations. The context
            // is disposed when the method returns or throws.
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // Collects rows from all three sources in the order payables, receivables, then manual
            // movements. The final sort depends on that order for ties.
            var resultado = new List<RelatorioLivroCaixaDto>();

            // 1. BAIXAS DE TITULOS A PAGAR (SAÍDAS)
            var baixasPagar = context.BaixasTitulosPagar
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloPagar)
                        .ThenInclude(t => t.Titularidade)
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloPagar)
                        .ThenInclude(t => t.Credor)
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloPagar)
                        .ThenInclude(t => t.Documento)
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloPagar)
                        .ThenInclude(t => t.RateiosPlanos)
                            .ThenInclude(r => r.PlanoFinanceiro)
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloPagar)
                        .ThenInclude(t => t.RateiosCentrosCusto)
                .AsNoTracking()
                .Where(b => b.DataBaixa >= dataInicio && b.DataBaixa <= dataFim);

            // Each Where is added to the IQueryable, so the filters combine with AND and are
            // translated into the single SQL query run at ToListAsync. Validation ensures that
            // only one of the two account filters applies.
            if (contaCaixaId.HasValue)
                baixasPagar = baixasPagar.Where(b => b.ContaCaixaId == contaCaixaId.Value);

            if (contaBancoId.HasValue)
                baixasPagar = baixasPagar.Where(b => b.ContaBancoId == contaBancoId.Value);

            if (titularidadeId.HasValue)
                baixasPagar = baixasPagar.Where(b => b.Parcela.TituloPagar.TitularidadeId == titularidadeId.Value);

            if (documentoId.HasValue)
                baixasPagar = baixasPagar.Where(b => b.Parcela.TituloPagar.DocumentoId == documentoId.Value);

            // A title passes if any of its cost-center allocations matches. Amounts are not
            // prorated by cost center, so the row values below are the same with or without this
            // filter.
            if (centroCustoId.HasValue)
                baixasPagar = baixasPagar.Where(b => b.Parcela.TituloPagar.RateiosCentrosCusto.Any(c => c.CentroCustoId == centroCustoId.Value));

            // Runs the query and loads every matching payment with its included navigation
            // properties.
            var listaBaixasPagar = await baixasPagar.ToListAsync();
            foreach (var baixa in listaBaixasPagar)
            {
                var titulo = baixa.Parcela.TituloPagar;
                
                // A null or empty allocation collection takes the else branch, so each payment
                // yields at least one row.
                if (titulo.RateiosPlanos != null && titulo.RateiosPlanos.Any())
                {
                    foreach (var rateioPlano in titulo.RateiosPlanos)
                    {
                        // Splits the net paid amount by the plan percentage in decimal arithmetic.
                        // For example, 1000.00 at 30 gives 300.00. Each row is rounded separately
                        // using Math.Round's default banker's rounding, so the rows need not add
                        // back to the total: 10.00 split three ways at 33.333 gives 3.33 three
                        // times, for 9.99.
                        var valorRateado = baixa.ValorLiquido * (rateioPlano.Percentual / 100m);
                        
                        resultado.Add(new RelatorioLivroCaixaDto
                        {
                            Data = baixa.DataBaixa,
                            Historico = $"{titulo.Titularidade.Nome} - {titulo.Credor.Nome} - {titulo.Documento.Codigo} {titulo.NumeroDocumento} - {rateioPlano.PlanoFinanceiro.Descricao}",
                            Saida = Math.Round(valorRateado, 2)
                        });
                    }
                }
                else
                {
                    // Without allocations the full net amount is used as it is, with no rounding.
                    resultado.Add(new RelatorioLivroCaixaDto
                    {
                        Data = baixa.DataBaixa,
                        Historico = $"{titulo.Titularidade.Nome} - {titulo.Credor.Nome} - {titulo.Documento.Codigo} {titulo.NumeroDocumento} - Sem Plano Financeiro",
                        Saida = baixa.ValorLiquido
                    });
                }
            }

            // 2. BAIXAS DE TITULOS A RECEBER (ENTRADAS)
            var baixasReceber = context.BaixasTitulosReceber
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloReceber)
                        .ThenInclude(t => t.Titularidade)
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloReceber)
                        .ThenInclude(t => t.Cliente)
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloReceber)
                        .ThenInclude(t => t.Documento)
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloReceber)
                        .ThenInclude(t => t.RateiosPlanos)
                            .ThenInclude(r => r.PlanoFinanceiro)
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloReceber)
                        .ThenInclude(t => t.RateiosCentrosCusto)
                .AsNoTracking()
                .Where(b => b.DataBaixa >= dataInicio && b.DataBaixa <= dataFim);

            if (contaCaixaId.HasValue)
                baixasReceber = baixasReceber.Where(b => b.ContaCaixaId == contaCaixaId.Value);

            if (contaBancoId.HasValue)
                baixasReceber = baixasReceber.Where(b => b.ContaBancoId == contaBancoId.Value);

            if (titularidadeId.HasValue)
                baixasReceber = baixasReceber.Where(b => b.Parcela.TituloReceber.TitularidadeId == titularidadeId.Value);

            if (documentoId.HasValue)
                baixasReceber = baixasReceber.Where(b => b.Parcela.TituloReceber.DocumentoId == documentoId.Value);

            if (centroCustoId.HasValue)
                baixasReceber = baixasReceber.Where(b => b.Parcela.TituloReceber.RateiosCentrosCusto.Any(c => c.CentroCustoId == centroCustoId.Value));

            // Same steps as for payables, with the client name in place of the creditor and the
            // amounts placed in Entrada rather than Saida.
            var listaBaixasReceber = await baixasReceber.ToListAsync();
            foreach (var baixa in listaBaixasReceber)
            {
                var titulo = baixa.Parcela.TituloReceber;
                
                // As with payables, a missing or empty allocation list produces a single
                // unallocated row.
                if (titulo.RateiosPlanos != null && titulo.RateiosPlanos.Any())
                {
                    foreach (var rateioPlano in titulo.RateiosPlanos)
                    {
                        // Uses the same per-row decimal split and rounding as for payables, so
                        // these allocation rows can also differ from the net received amount by a
                        // few cents.
                        var valorRateado = baixa.ValorLiquido * (rateioPlano.Percentual / 100m);
                        
                        resultado.Add(new RelatorioLivroCaixaDto
                        {
                            Data = baixa.DataBaixa,
                            Historico = $"{titulo.Titularidade.Nome} - {titulo.Cliente.Nome} - {titulo.Documento.Codigo} {titulo.NumeroDocumento} - {rateioPlano.PlanoFinanceiro.Descricao}",
                            Entrada = Math.Round(valorRateado, 2)
                        });
                    }
                }
                else
                {
                    resultado.Add(new RelatorioLivroCaixaDto
                    {
                        Data = baixa.DataBaixa,
                        Historico = $"{titulo.Titularidade.Nome} - {titulo.Cliente.Nome} - {titulo.Documento.Codigo} {titulo.NumeroDocumento} - Sem Plano Financeiro",
                        Entrada = baixa.ValorLiquido
                    });
                }
            }

            // 3. MOVIMENTAÇÕES MANUAIS
            var movimentacoes = context.MovimentacoesFinanceiras
                .Include(m => m.Titularidade)
                .Include(m => m.Documento)
                .Include(m => m.RateiosPlanos)
                    .ThenInclude(r => r.PlanoFinanceiro)
                .Include(m => m.RateiosCentrosCusto)
                .AsNoTracking()
                .Where(m => m.DataMovimentacao >= dataInicio && m.DataMovimentacao <= dataFim);

            // Filters apply directly to the movement's own columns because, unlike settlements, a
            // movement has no parcel or title.
            if (contaCaixaId.HasValue)
                movimentacoes = movimentacoes.Where(m => m.ContaCaixaId == contaCaixaId.Value);

            if (contaBancoId.HasValue)
                movimentacoes = movimentacoes.Where(m => m.ContaBancoId == contaBancoId.Value);

            if (titularidadeId.HasValue)
                movimentacoes = movimentacoes.Where(m => m.TitularidadeId == titularidadeId.Value);

            if (documentoId.HasValue)
                movimentacoes = movimentacoes.Where(m => m.DocumentoId == documentoId.Value);

            if (centroCustoId.HasValue)
                movimentacoes = movimentacoes.Where(m => m.RateiosCentrosCusto.Any(c => c.CentroCustoId == centroCustoId.Value));

            // Loads the manual movements, which use ValorTotal instead of a net settlement value.
            var listaMovs = await movimentacoes.ToListAsync();
            foreach (var mov in listaMovs)
            {
                // Only the exact, case-sensitive string "Entrada" counts as an inflow. Any other
                // value, including null, is reported as an outflow.
                var isEntrada = mov.TipoMovimentacao == "Entrada";

                if (mov.RateiosPlanos != null && mov.RateiosPlanos.Any())
                {
                    // Each allocation becomes its own row with the same description, using the
                    // same percentage split and rounding as the settlement rows.
                    foreach (var rateioPlano in mov.RateiosPlanos)
                    {
                        var valorRateado = mov.ValorTotal * (rateioPlano.Percentual / 100m);
                        // An observation that is empty or only whitespace is replaced by the fixed
                        // label, so the history never has a blank middle part.
                        var desc = string.IsNullOrWhiteSpace(mov.Observacao) ? "Movimentação" : mov.Observacao;
                        
                        // Exactly one of Entrada and Saida gets the rounded allocated amount, and
                        // the other stays null.
                        resultado.Add(new RelatorioLivroCaixaDto
                        {
                            Data = mov.DataMovimentacao,
                            Historico = $"{mov.Titularidade.Nome} - {desc} - {mov.Documento.Codigo} {mov.NumeroDocumento} - {rateioPlano.PlanoFinanceiro.Descricao}",
                            Entrada = isEntrada ? Math.Round(valorRateado, 2) : null,
                            Saida = !isEntrada ? Math.Round(valorRateado, 2) : null
                        });
                    }
                }
                else
                {
                    var desc = string.IsNullOrWhiteSpace(mov.Observacao) ? "Movimentação" : mov.Observacao;
                    
                    // Uses the unrounded total, placed in the in or out column according to
                    // isEntrada.
                    resultado.Add(new RelatorioLivroCaixaDto
                    {
                        Data = mov.DataMovimentacao,
                        Historico = $"{mov.Titularidade.Nome} - {desc} - {mov.Documento.Codigo} {mov.NumeroDocumento} - Sem Plano Financeiro",
                        Entrada = isEntrada ? mov.ValorTotal : null,
                        Saida = !isEntrada ? mov.ValorTotal : null
                    });
                }
            }

            // OrderBy is a stable sort, so rows with the same date keep their insertion order:
            // payables first, then receivables, then manual movements, each with its allocation
            // rows in loaded order.
            return resultado.OrderBy(r => r.Data).ToList();
        }
    }
}
