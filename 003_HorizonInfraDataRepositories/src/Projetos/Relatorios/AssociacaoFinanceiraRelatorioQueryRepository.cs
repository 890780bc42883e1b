/*
 * Builds a report with one flat row per link between a project task and a payable or receivable
 * instalment. Each call loads the payable side and then the receivable side as separate
 * no-tracking queries with their related entities. Both queries are narrowed by the same optional
 * text filters, and their results are mapped into the shared row type, merged into one list and
 * sorted in memory.
 */
using Microsoft.EntityFrameworkCore;
using Horizon.Application.DTOs.Projetos;
using Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Infra.Data.Repositories.Projetos.Relatorios
{
    public class AssociacaoFinanceiraRelatorioQueryRepository : IAssociacaoFinanceiraRelatorioQueryRepository
    {
        /// <summary>
        /// Each call creates and disposes its own context from this factory, so calls on one
        /// instance never share a context.
        /// </summary>
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;
        public AssociacaoFinanceiraRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory) => _dbContextFactory = dbContextFactory;

        public async Task<List<RelatorioAssociacaoFinanceiraDto>> ObterRelatorioAssociacoesAsync(string? projetoNome, string? mascara, string? credorClienteNome, string? tipo)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            var resultado = new List<RelatorioAssociacaoFinanceiraDto>();

            // PAGAR
            if (string.IsNullOrEmpty(tipo) || tipo == "Todos" || tipo == "Pagar")
            {
                // Eager-loads every navigation the mapping below reads, so rows are filled without
                // further queries; no tracking is needed since the entities are only read before
                // the context is disposed.
                var queryPagar = context.AssociacoesTarefasPagar
                    .Include(a => a.TarefaProjeto)
                        .ThenInclude(t => t.Projeto)
                    .Include(a => a.ParcelaTituloPagar)
                        .ThenInclude(p => p.TituloPagar)
                            .ThenInclude(t => t.Credor)
                    .Include(a => a.ParcelaTituloPagar)
                        .ThenInclude(p => p.TituloPagar)
                            .ThenInclude(t => t.Documento)
                    .Include(a => a.ParcelaTituloPagar)
                        .ThenInclude(p => p.TituloPagar)
                            .ThenInclude(t => t.RateiosPlanos)
                                .ThenInclude(r => r.PlanoFinanceiro)
                    .AsNoTracking();

                // Filters are composed before ToListAsync, so they run in the database; lowering
                // both sides makes the name match case-insensitive, e.g. "obra" matches "Obra
                // Norte".
                if (!string.IsNullOrWhiteSpace(projetoNome))
                    queryPagar = queryPagar.Where(a => a.TarefaProjeto.Projeto.Nome.ToLower().Contains(projetoNome.ToLower()));

                // Prefix match, so "1.2" keeps masks such as "1.2" and "1.2.3"; unlike the name
                // filters it does not lower either side.
                if (!string.IsNullOrWhiteSpace(mascara))
                    queryPagar = queryPagar.Where(a => a.TarefaProjeto.Mascara.StartsWith(mascara));

                // On the payable side the shared counterparty filter is matched against the
                // title's creditor.
                if (!string.IsNullOrWhiteSpace(credorClienteNome))
                    queryPagar = queryPagar.Where(a => a.ParcelaTituloPagar.TituloPagar.Credor.Nome.ToLower().Contains(credorClienteNome.ToLower()));

                var dadosPagar = await queryPagar.ToListAsync();

                foreach (var assoc in dadosPagar)
                {
                    var p = assoc.ParcelaTituloPagar.TituloPagar;
                    // Only the first apportionment's plan is reported; with no apportionments the
                    // plan is null, giving a null id and "N/A" below.
                    var plano = p.RateiosPlanos?.FirstOrDefault()?.PlanoFinanceiro;

                    // A non-zero incremental net value wins, otherwise the instalment value is
                    // used: incremental 120.00 with instalment 150.00 gives 120.00, incremental 0
                    // gives 150.00.
                    decimal liquidoPagar = assoc.ParcelaTituloPagar.ValorLiquidoIncremental != 0
                        ? assoc.ParcelaTituloPagar.ValorLiquidoIncremental
                        : assoc.ParcelaTituloPagar.ValorParcela;

                    // Payable rows set ValorLiquidoPagar and leave ValorLiquidoReceber null, so
                    // either value's presence also identifies the side.
                    resultado.Add(new RelatorioAssociacaoFinanceiraDto
                    {
                        AssociacaoId = assoc.Id,
                        TipoAssociacao = "Pagar",
                        ProjetoId = assoc.TarefaProjeto.ProjetoId,
                        ProjetoNome = assoc.TarefaProjeto.Projeto.Nome,
                        TarefaId = assoc.TarefaProjetoId,
                        Mascara = assoc.TarefaProjeto.Mascara,
                        DocumentoId = p.DocumentoId,
                        DocumentoNome = p.Documento?.Nome ?? "",
                        NumeroDocumento = p.NumeroDocumento,
                        CredorClienteId = p.CredorId,
                        CredorClienteNome = p.Credor.Nome,
                        PlanoFinanceiroId = plano?.Id,
                        PlanoFinanceiroNome = plano?.Descricao ?? "N/A",
                        ParcelaId = assoc.ParcelaTituloPagarId,
                        NumeroParcela = assoc.ParcelaTituloPagar.NumeroParcela,
                        ValorAssociado = assoc.ValorAssociado,
                        ValorLiquidoPagar = liquidoPagar,
                        ValorLiquidoReceber = null
                    });
                }
            }

            // RECEBER
            if (string.IsNullOrEmpty(tipo) || tipo == "Todos" || tipo == "Receber")
            {
                // Mirrors the payable query, with the title's client in the creditor's place.
                var queryReceber = context.AssociacoesTarefasReceber
                    .Include(a => a.TarefaProjeto)
                        .ThenInclude(t => t.Projeto)
                    .Include(a => a.ParcelaTituloReceber)
                        .ThenInclude(p => p.TituloReceber)
                            .ThenInclude(t => t.Cliente)
                    .Include(a => a.ParcelaTituloReceber)
                        .ThenInclude(p => p.TituloReceber)
                            .ThenInclude(t => t.Documento)
                    .Include(a => a.ParcelaTituloReceber)
                        .ThenInclude(p => p.TituloReceber)
                            .ThenInclude(t => t.RateiosPlanos)
                                .ThenInclude(r => r.PlanoFinanceiro)
                    .AsNoTracking();

                if (!string.IsNullOrWhiteSpace(projetoNome))
                    queryReceber = queryReceber.Where(a => a.TarefaProjeto.Projeto.Nome.ToLower().Contains(projetoNome.ToLower()));

                if (!string.IsNullOrWhiteSpace(mascara))
                    queryReceber = queryReceber.Where(a => a.TarefaProjeto.Mascara.StartsWith(mascara));

                if (!string.IsNullOrWhiteSpace(credorClienteNome))
                    queryReceber = queryReceber.Where(a => a.ParcelaTituloReceber.TituloReceber.Cliente.Nome.ToLower().Contains(credorClienteNome.ToLower()));

                var dadosReceber = await queryReceber.ToListAsync();

                foreach (var assoc in dadosReceber)
                {
                    var t = assoc.ParcelaTituloReceber.TituloReceber;
                    var plano = t.RateiosPlanos?.FirstOrDefault()?.PlanoFinanceiro;

                    // Same net-value fallback as the payable side.
                    decimal liquidoReceber = assoc.ParcelaTituloReceber.ValorLiquidoIncremental != 0
                        ? assoc.ParcelaTituloReceber.ValorLiquidoIncremental
                        : assoc.ParcelaTituloReceber.ValorParcela;

                    // Receivable rows fill ValorLiquidoReceber and leave ValorLiquidoPagar null.
                    resultado.Add(new RelatorioAssociacaoFinanceiraDto
                    {
                        AssociacaoId = assoc.Id,
                        TipoAssociacao = "Receber",
                        ProjetoId = assoc.TarefaProjeto.ProjetoId,
                        ProjetoNome = assoc.TarefaProjeto.Projeto.Nome,
                        TarefaId = assoc.TarefaProjetoId,
                        Mascara = assoc.TarefaProjeto.Mascara,
                        DocumentoId = t.DocumentoId,
                        DocumentoNome = t.Documento?.Nome ?? "",
                        NumeroDocumento = t.NumeroDocumento,
                        CredorClienteId = t.ClienteId,
                        CredorClienteNome = t.Cliente.Nome,
                        PlanoFinanceiroId = plano?.Id,
                        PlanoFinanceiroNome = plano?.Descricao ?? "N/A",
                        ParcelaId = assoc.ParcelaTituloReceberId,
                        NumeroParcela = assoc.ParcelaTituloReceber.NumeroParcela,
                        ValorAssociado = assoc.ValorAssociado,
                        ValorLiquidoPagar = null,
                        ValorLiquidoReceber = liquidoReceber
                    });
                }
            }

            // Sorting after the merge interleaves both sides by project name then mask; OrderBy is
            // stable, so for equal name and mask payable rows stay ahead of receivable ones.
            return resultado.OrderBy(r => r.ProjetoNome).ThenBy(r => r.Mascara).ToList();
        }
    }
}
