/*
 * Builds the payables settlement report by turning optional filter arguments into one Entity
 * Framework Core query over settlements. Each call opens its own context from the factory and
 * disposes it when the call ends. Each filter is added only when its argument is supplied, so all
 * supplied filters must hold together. The rows are projected straight into report DTOs, so no
 * entities are tracked or returned.
 */
using Microsoft.EntityFrameworkCore;
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar.Relatorios;

namespace Horizon.Infra.Data.Repositories.ContasPagar.Relatorios
{
    /// <summary>
    /// Repositório de consulta para o relatório de Baixas. 
    /// Acessa o contexto de dados principal através do IDbContextFactory.
    /// </summary>
    public class BaixasTitulosPagarRelatorioQueryRepository : IBaixasTitulosPagarRelatorioQueryRepository
    {
        /// <summary>
        /// The factory lets each report call create a short-lived context instead of sharing one
        /// across calls.
        /// </summary>
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public BaixasTitulosPagarRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<RelatorioBaixaTituloPagarDto>> ObterRelatorioBaixasAsync(
            int? titularidadeId,
            int? centroCustoId,
            int? credorId,
            int? documentoId,
            DateTime? dataBaixaInicio,
            DateTime? dataBaixaFim,
            decimal? valorMinimo,
            decimal? valorMaximo,
            int? planoFinanceiroId,
            int? titularidadeContaId,
            string tipoBaixa)
        {
            // The await using disposes the context once the list has been materialized. Nothing
            // built from it is used after the method returns.
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // The query is read-only, so tracking is turned off.
            var query = context.BaixasTitulosPagar
                .AsNoTracking()
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloPagar)
                        .ThenInclude(t => t.Credor)
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloPagar)
                        .ThenInclude(t => t.Titularidade)
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloPagar)
                        .ThenInclude(t => t.Documento)
                .Include(b => b.ContaCaixa)
                .Include(b => b.ContaBanco)
                .AsQueryable();

            // A null argument adds no condition. Two supplied arguments give two chained Where
            // clauses, which means both must match.
            if (titularidadeId.HasValue)
                query = query.Where(b => b.Parcela.TituloPagar.TitularidadeId == titularidadeId.Value);
            
            if (credorId.HasValue)
                query = query.Where(b => b.Parcela.TituloPagar.CredorId == credorId.Value);
            
            if (documentoId.HasValue)
                query = query.Where(b => b.Parcela.TituloPagar.DocumentoId == documentoId.Value);
            
            // Both date bounds are inclusive and compare the full DateTime. With an end of
            // 2024-05-10 00:00, a settlement at 2024-05-10 14:00 is left out.
            if (dataBaixaInicio.HasValue)
                query = query.Where(b => b.DataBaixa >= dataBaixaInicio.Value);
            
            if (dataBaixaFim.HasValue)
                query = query.Where(b => b.DataBaixa <= dataBaixaFim.Value);
            
            // The value range is checked against the net value, not the gross value.
            if (valorMinimo.HasValue)
                query = query.Where(b => b.ValorLiquido >= valorMinimo.Value);
            
            if (valorMaximo.HasValue)
                query = query.Where(b => b.ValorLiquido <= valorMaximo.Value);
            
            if (!string.IsNullOrWhiteSpace(tipoBaixa) && tipoBaixa != "Todos")
                query = query.Where(b => b.TipoBaixa == tipoBaixa);

            // A title matches if at least one of its cost-centre allocation lines uses the given
            // centre. A title split over several centres therefore appears under each of them.
            if (centroCustoId.HasValue)
                query = query.Where(b => b.Parcela.TituloPagar.RateiosCentrosCusto.Any(r => r.CentroCustoId == centroCustoId.Value));

            if (planoFinanceiroId.HasValue)
                query = query.Where(b => b.Parcela.TituloPagar.RateiosPlanos.Any(r => r.PlanoFinanceiroId == planoFinanceiroId.Value));

            // A settlement matches when its cash account or its bank account belongs to the given
            // holder. The null checks keep settlements with only one kind of account from being
            // dropped.
            if (titularidadeContaId.HasValue)
                query = query.Where(b => (b.ContaCaixa != null && b.ContaCaixa.TitularidadeId == titularidadeContaId.Value) || 
                                         (b.ContaBanco != null && b.ContaBanco.TitularidadeId == titularidadeContaId.Value));

            // Projeção direta nativa do EF Core para alta performance
            var resultado = await query
                .OrderByDescending(b => b.DataBaixa)
                .ThenBy(b => b.Parcela.TituloPagar.Credor.Nome)
                .Select(b => new RelatorioBaixaTituloPagarDto
                {
                    BaixaId = b.Id,
                    TipoBaixa = b.TipoBaixa,
                    DataBaixa = b.DataBaixa,
                    ValorLiquido = b.ValorLiquido,
                    ValorBruto = b.ValorBruto,
                    ParcelaId = b.ParcelaTituloPagarId,
                    NumeroParcela = b.Parcela.NumeroParcela,
                    DataVencimento = b.Parcela.DataVencimento,
                    TituloId = b.Parcela.TituloPagarId,
                    CodigoTitulo = b.Parcela.TituloPagar.Codigo,
                    DocumentoNome = b.Parcela.TituloPagar.Documento.Nome,
                    NumeroDocumento = b.Parcela.TituloPagar.NumeroDocumento,
                    CredorNome = b.Parcela.TituloPagar.Credor.Nome,
                    TitularidadeNome = b.Parcela.TituloPagar.Titularidade.Nome,
                    ContaPagamento = b.ContaCaixaId.HasValue ? b.ContaCaixa.NumeroConta : (b.ContaBancoId.HasValue ? b.ContaBanco.NumeroConta : "N/I")
                })
                .ToListAsync();

            // The rows are ordered newest settlement first, with ties sorted by creditor name. The
            // payment account is the cash account number when one is set, otherwise the bank
            // account number, otherwise "N/I".
            return resultado;
        }
    }
}
