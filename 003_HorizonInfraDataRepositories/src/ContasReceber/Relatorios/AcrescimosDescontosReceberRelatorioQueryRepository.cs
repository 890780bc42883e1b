/*
 * Builds the receivables surcharge and discount report by querying adjustment records together
 * with their installment, title, client, document, holder and financial plans, then turning each
 * record into one or two report rows. ObterRelatorioAsync narrows the query in the database by
 * date, title header fields, cost-center allocation and movement type. It repeats the movement and
 * plan checks in memory while building rows. Each call creates and disposes its own context from
 * the factory, so calls share no state.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber.Relatorios;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Enuns;
using Microsoft.EntityFrameworkCore;
using Horizon.Infra.Data;
namespace Horizon.Infra.Data.Repositories.ContasReceber.Relatorios
{
    public class AcrescimosDescontosReceberRelatorioQueryRepository : IAcrescimosDescontosReceberRelatorioQueryRepository
    {
        /// <summary>
        /// A factory rather than one injected context, so each report call creates and disposes its
        /// own short-lived context.
        /// </summary>
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public AcrescimosDescontosReceberRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<RelatorioAcrescimoDescontoReceberDto>> ObterRelatorioAsync(
            int? titularidadeId, int? centroCustoId, int? planoFinanceiroId, int? clienteId, int? documentoId, string tipoMovimento, DateTime? dataInicio, DateTime? dataFim)
        {
            await using var _dbContext = await _dbContextFactory.CreateDbContextAsync();

            // Related title, client, document, holder and both plans are eager-loaded because the
            // row-building loop reads them from the materialized list. AsNoTracking is used
            // because the entities are only read.
            var query = _dbContext.AcrescimosDescontosParcelasReceber
                .Include(a => a.ParcelaTituloReceber)
                    .ThenInclude(p => p.TituloReceber)
                        .ThenInclude(t => t.Cliente)
                .Include(a => a.ParcelaTituloReceber)
                    .ThenInclude(p => p.TituloReceber)
                        .ThenInclude(t => t.Documento)
                .Include(a => a.ParcelaTituloReceber)
                    .ThenInclude(p => p.TituloReceber)
                        .ThenInclude(t => t.Titularidade)
                .Include(a => a.PlanoFinanceiroAcrescimo)
                .Include(a => a.PlanoFinanceiroDesconto)
                .AsNoTracking();

            // Filtros de Data
            if (dataInicio.HasValue) query = query.Where(a => a.DataRegistro >= dataInicio.Value);
            // Both date bounds are inclusive. If DataRegistro holds a time of day, a dataFim at
            // midnight excludes later records from that same day.
            if (dataFim.HasValue) query = query.Where(a => a.DataRegistro <= dataFim.Value);

            // Filtros de Cabeçalho do Título
            if (titularidadeId.HasValue) query = query.Where(a => a.ParcelaTituloReceber.TituloReceber.TitularidadeId == titularidadeId.Value);
            if (clienteId.HasValue) query = query.Where(a => a.ParcelaTituloReceber.TituloReceber.ClienteId == clienteId.Value);
            if (documentoId.HasValue) query = query.Where(a => a.ParcelaTituloReceber.TituloReceber.DocumentoId == documentoId.Value);

            // Filtro Subtabela Centros de Custo (Títulos que 'tenham qualquer' rateio de CC)
            if (centroCustoId.HasValue)
            {
                // Keeps an adjustment when its title has at least one cost-center allocation with
                // the given id.
                query = query.Where(a => a.ParcelaTituloReceber.TituloReceber.RateiosCentrosCusto.Any(r => r.CentroCustoId == centroCustoId.Value));
            }

            // Lógica de Movimento: Acréscimo vs Desconto
            if (tipoMovimento == "Acrescimo")
            {
                // Only records with a positive surcharge pass, and the plan filter then checks the
                // surcharge plan only.
                query = query.Where(a => a.ValorAcrescimo > 0);
                if (planoFinanceiroId.HasValue) query = query.Where(a => a.PlanoFinanceiroAcrescimoId == planoFinanceiroId.Value);
            }
            else if (tipoMovimento == "Desconto")
            {
                query = query.Where(a => a.ValorDesconto > 0);
                if (planoFinanceiroId.HasValue) query = query.Where(a => a.PlanoFinanceiroDescontoId == planoFinanceiroId.Value);
            }
            else // Todos
            {
                if (planoFinanceiroId.HasValue)
                {
                    query = query.Where(a => a.PlanoFinanceiroAcrescimoId == planoFinanceiroId.Value || a.PlanoFinanceiroDescontoId == planoFinanceiroId.Value);
                }
            }

            // Rows are ordered by registration date, then by title code, and the loop keeps this
            // order in the output.
            var evolucoes = await query.OrderBy(a => a.DataRegistro).ThenBy(a => a.ParcelaTituloReceber.TituloReceber.Codigo).ToListAsync();

            var relatorio = new List<RelatorioAcrescimoDescontoReceberDto>();

            foreach (var evo in evolucoes)
            {
                // Se registrou acréscimo, e o usuário pediu Todos ou Acrescimo, e o filtro de PF (se existir) bate
                if (evo.ValorAcrescimo > 0 && (tipoMovimento == "Todos" || tipoMovimento == "Acrescimo"))
                {
                    if (!planoFinanceiroId.HasValue || evo.PlanoFinanceiroAcrescimoId == planoFinanceiroId.Value)
                    {
                        // ValorAtualParcela comes from the record's ValorLiquidoAtual rather than
                        // from the installment, and a missing plan description becomes "N/I".
                        relatorio.Add(new RelatorioAcrescimoDescontoReceberDto
                        {
                            EvolucaoId = evo.Id,
                            DataRegistro = evo.DataRegistro,
                            TituloCodigo = evo.ParcelaTituloReceber.TituloReceber.Codigo,
                            ClienteNome = evo.ParcelaTituloReceber.TituloReceber.Cliente.Nome,
                            DocumentoNome = evo.ParcelaTituloReceber.TituloReceber.Documento.Nome,
                            NumeroDocumento = evo.ParcelaTituloReceber.TituloReceber.NumeroDocumento,
                            TipoMovimento = "Acréscimo",
                            PlanoFinanceiroDescricao = evo.PlanoFinanceiroAcrescimo?.Descricao ?? "N/I",
                            ValorMovimento = evo.ValorAcrescimo,
                            ValorOriginalParcela = evo.ParcelaTituloReceber.ValorParcela,
                            ValorAtualParcela = evo.ValorLiquidoAtual
                        });
                    }
                }

                // Se registrou desconto, e o usuário pediu Todos ou Desconto, e o filtro de PF bate
                if (evo.ValorDesconto > 0 && (tipoMovimento == "Todos" || tipoMovimento == "Desconto"))
                {
                    // Same rule as the surcharge branch, applied to the discount value and the
                    // discount plan.
                    if (!planoFinanceiroId.HasValue || evo.PlanoFinanceiroDescontoId == planoFinanceiroId.Value)
                    {
                        relatorio.Add(new RelatorioAcrescimoDescontoReceberDto
                        {
                            EvolucaoId = evo.Id,
                            DataRegistro = evo.DataRegistro,
                            TituloCodigo = evo.ParcelaTituloReceber.TituloReceber.Codigo,
                            ClienteNome = evo.ParcelaTituloReceber.TituloReceber.Cliente.Nome,
                            DocumentoNome = evo.ParcelaTituloReceber.TituloReceber.Documento.Nome,
                            NumeroDocumento = evo.ParcelaTituloReceber.TituloReceber.NumeroDocumento,
                            TipoMovimento = "Desconto",
                            PlanoFinanceiroDescricao = evo.PlanoFinanceiroDesconto?.Descricao ?? "N/I",
                            ValorMovimento = evo.ValorDesconto,
                            ValorOriginalParcela = evo.ParcelaTituloReceber.ValorParcela,
                            ValorAtualParcela = evo.ValorLiquidoAtual
                        });
                    }
                }
            }

            // The list is empty when nothing matches or when tipoMovimento is none of the three
            // recognized strings.
            return relatorio;
        }
    }
}
