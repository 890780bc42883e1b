/*
 * Builds a received-payments report from the settlement records of receivable titles. One query
 * method opens its own context from a factory and loads each settlement eagerly with its
 * installment, title, client, holder, document, plan and cost-center apportionments, retentions,
 * and the bank or cash account that received it. Filters that depend only on the settlement or its
 * title run in the database; the rest run in memory after loading. Each settlement yields one row
 * per plan apportionment, with amounts scaled by the share of the title the settlement covers and
 * by the plan's percentage. Rows come back newest receipt first.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber.Relatorios;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Horizon.Infra.Data.Repositories.ContasReceber.Relatorios;

public class ContasRecebidasRelatorioQueryRepository : IContasRecebidasRelatorioQueryRepository
{
    /// <summary>
    /// Each call creates and disposes its own context from this factory, so no context is shared
    /// between calls.
    /// </summary>
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public ContasRecebidasRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<RelatorioContasRecebidasDto>> ObterRelatorioContasRecebidasAsync(
        int? titularidadeId,
        int? centroCustoId,
        int? clienteId,
        int? documentoId,
        DateTime? dataRecebimentoInicio,
        DateTime? dataRecebimentoFim,
        decimal? valorMinimo,
        decimal? valorMaximo,
        int? planoFinanceiroId,
        int? titularidadeContaId = null,
        int? contaBancoId = null,
        int? contaCaixaId = null)
    {
        // The finally block below disposes this context even when the query or the mapping throws.
        var context = await _dbContextFactory.CreateDbContextAsync();
        try
        {
            // AsSplitQuery sends separate SQL statements for the included collections (plan
            // apportionments, cost-center apportionments, retentions) rather than one join that
            // would multiply rows. Include(b => b.Parcela) is repeated because each ThenInclude
            // chain must start again from the root.
            var query = context.BaixasTitulosReceber
                .AsSplitQuery()
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloReceber)
                        .ThenInclude(t => t.Cliente)
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloReceber)
                        .ThenInclude(t => t.Titularidade)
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
                            .ThenInclude(r => r.CentroCusto)
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloReceber)
                        .ThenInclude(t => t.Retencoes)
                .Include(b => b.ContaBanco)
                    .ThenInclude(cb => cb.Titularidade)
                .Include(b => b.ContaCaixa)
                    .ThenInclude(cc => cc.Titularidade)
                .AsQueryable();

            // Both date bounds are inclusive, using >= and <=.
            if (dataRecebimentoInicio.HasValue)
                query = query.Where(b => b.DataBaixa >= dataRecebimentoInicio.Value);

            if (dataRecebimentoFim.HasValue)
                query = query.Where(b => b.DataBaixa <= dataRecebimentoFim.Value);

            // This matches on the holder of the receiving bank or cash account, unlike
            // titularidadeId below, which matches on the title's holder.
            if (titularidadeContaId.HasValue)
                query = query.Where(b =>
                    (b.ContaBanco != null && b.ContaBanco.TitularidadeId == titularidadeContaId.Value) ||
                    (b.ContaCaixa != null && b.ContaCaixa.TitularidadeId == titularidadeContaId.Value));

            if (contaBancoId.HasValue)
                query = query.Where(b => b.ContaBancoId == contaBancoId.Value);

            if (contaCaixaId.HasValue)
                query = query.Where(b => b.ContaCaixaId == contaCaixaId.Value);

            if (titularidadeId.HasValue)
                query = query.Where(b => b.Parcela.TituloReceber.TitularidadeId == titularidadeId.Value);

            if (clienteId.HasValue)
                query = query.Where(b => b.Parcela.TituloReceber.ClienteId == clienteId.Value);

            if (documentoId.HasValue)
                query = query.Where(b => b.Parcela.TituloReceber.DocumentoId == documentoId.Value);

            // The filters above run in SQL. The cost-center, plan and value filters below need the
            // loaded apportionments, so they run in memory.
            var baixas = await query.ToListAsync();

            var result = new List<RelatorioContasRecebidasDto>();

            foreach (var baixa in baixas)
            {
                var titulo = baixa.Parcela.TituloReceber;

                // The displayed cost center is the apportionment with the highest percentage. Ties
                // keep collection order because OrderByDescending is stable. A title with no
                // cost-center apportionment shows "N/I".
                var centroCustoNome = titulo.RateiosCentrosCusto
                    .OrderByDescending(r => r.Percentual)
                    .FirstOrDefault()?.CentroCusto?.Nome ?? "N/I";

                // The title passes if any apportionment matches, so a kept row may display a
                // different cost center from the one filtered on.
                if (centroCustoId.HasValue)
                {
                    bool temCentroCusto = titulo.RateiosCentrosCusto.Any(r => r.CentroCustoId == centroCustoId.Value);
                    if (!temCentroCusto) continue;
                }

                // This is the share of the title's net value settled here. For example, net 1000
                // and a settlement of 250 give 0.25. A net value of zero or less gives 0, which
                // avoids dividing by zero and zeroes the gross, discount and retention amounts.
                decimal fatorTitulo = titulo.ValorLiquido > 0
                    ? (baixa.ValorLiquido / titulo.ValorLiquido)
                    : 0;

                // A title with no plan apportionment produces no rows for this settlement.
                foreach (var rateio in titulo.RateiosPlanos)
                {
                    if (planoFinanceiroId.HasValue && rateio.PlanoFinanceiroId != planoFinanceiroId.Value)
                        continue;

                    decimal percentualPlano = rateio.Percentual / 100m;

                    // Retentions belong to a plan by PlanoFinanceiroId. Type "Desconto" counts as
                    // discount, and any other type counts as retention.
                    var retencoesDoPlano = titulo.Retencoes
                        .Where(r => r.PlanoFinanceiroId == rateio.PlanoFinanceiroId);

                    decimal descontoTotalTitulo = retencoesDoPlano.Where(r => r.Tipo == "Desconto").Sum(r => r.Valor);
                    decimal retencaoTotalTitulo = retencoesDoPlano.Where(r => r.Tipo != "Desconto").Sum(r => r.Valor);

                    // These are scaled only by the title factor, because the retentions are
                    // already per plan. For example, a 40 discount with factor 0.25 gives 10.00.
                    decimal descontoAllocated = Math.Round(descontoTotalTitulo * fatorTitulo, 2);
                    decimal retencaoAllocated = Math.Round(retencaoTotalTitulo * fatorTitulo, 2);

                    // With gross 1200, factor 0.25 and a 60% plan, the gross is 180.00. A 250
                    // settlement gives a received amount of 150.00. Math.Round defaults to
                    // banker's rounding.
                    decimal valorBruto = Math.Round(titulo.ValorBruto * fatorTitulo * percentualPlano, 2);
                    decimal valorRecebidoAllocated = Math.Round(baixa.ValorLiquido * percentualPlano, 2);

                    // The bounds apply per plan row, so one settlement can keep some plan rows and
                    // drop others.
                    if (valorMinimo.HasValue && valorRecebidoAllocated < valorMinimo.Value)
                        continue;
                    if (valorMaximo.HasValue && valorRecebidoAllocated > valorMaximo.Value)
                        continue;

                    // Missing related names become "N/I". The account holder comes from the bank
                    // account first, then the cash account. The installment reads as number/total,
                    // for example "2/5".
                    result.Add(new RelatorioContasRecebidasDto
                    {
                        Titularidade = titulo.Titularidade?.Nome ?? "N/I",
                        TitularidadeConta = baixa.ContaBanco?.Titularidade?.Nome ?? baixa.ContaCaixa?.Titularidade?.Nome ?? "N/I",
                        CentroCusto = centroCustoNome,
                        Cliente = titulo.Cliente?.Nome ?? "N/I",
                        Documento = titulo.Documento?.Codigo ?? "N/I",
                        NumeroDocumento = titulo.NumeroDocumento,
                        Parcela = $"{baixa.Parcela.NumeroParcela}/{titulo.NumeroParcelas}",
                        DataRecebimento = baixa.DataBaixa,
                        TipoBaixa = baixa.TipoBaixa,
                        PlanoFinanceiro = rateio.PlanoFinanceiro?.Descricao ?? "N/I",
                        PlanoFinanceiroPercentual = rateio.Percentual,
                        ValorBruto = valorBruto,
                        Desconto = descontoAllocated,
                        Retencao = retencaoAllocated,
                        ValorRecebido = valorRecebidoAllocated,
                        ContaRecebimento = baixa.ContaBanco != null ? $"Banco: {baixa.ContaBanco.AgenciaConta}" : (baixa.ContaCaixa != null ? $"Caixa: {baixa.ContaCaixa.NumeroContaNomeConta}" : "N/I")
                    });
                }
            }

            // Rows with the same receipt date keep the order in which they were generated.
            return result.OrderByDescending(r => r.DataRecebimento).ToList();
        }
        finally
        {
            if (context != null)
                await context.DisposeAsync();
        }
    }
}
