/*
 * Builds a read-only report of receivable settlements. The method opens its own database context
 * and starts from each settlement with its installment, title, client, holder, document and cash
 * or bank account. It narrows the set with whichever optional filters were given, combining them
 * with AND, and an unset filter adds no condition. It then sorts the rows and projects each one
 * into a report DTO.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber.Relatorios;
using Horizon.Domain.Entities.ContasReceber;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.ContasReceber.Relatorios;

public class BaixasTitulosReceberRelatorioQueryRepository : IBaixasTitulosReceberRelatorioQueryRepository
{
    /// <summary>
    /// The factory gives each call its own context, so parallel report requests never share one.
    /// </summary>
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public BaixasTitulosReceberRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<RelatorioBaixaTituloReceberDto>> ObterRelatorioBaixasAsync(
        int? titularidadeId,
        int? centroCustoId,
        int? clienteId,
        int? documentoId,
        DateTime? dataBaixaInicio,
        DateTime? dataBaixaFim,
        decimal? valorMinimo,
        decimal? valorMaximo,
        int? planoFinanceiroId,
        int? titularidadeContaId,
        string tipoBaixa)
    {
        // The context is disposed when the method returns, and ToListAsync has already
        // materialized every row by then.
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        // AsNoTracking fits because rows are only read. Because the final Select projects to a
        // DTO, EF Core builds the joins from that projection, so these Includes do not decide what
        // is loaded.
        var query = context.BaixasTitulosReceber
            .AsNoTracking()
            .Include(b => b.Parcela)
                .ThenInclude(p => p.TituloReceber)
                    .ThenInclude(t => t.Cliente)
            .Include(b => b.Parcela)
                .ThenInclude(p => p.TituloReceber)
                    .ThenInclude(t => t.Titularidade)
            .Include(b => b.Parcela)
                .ThenInclude(p => p.TituloReceber)
                    .ThenInclude(t => t.Documento)
            .Include(b => b.ContaCaixa)
            .Include(b => b.ContaBanco)
            .AsQueryable();

        // Filtros
        if (titularidadeId.HasValue)
            query = query.Where(b => b.Parcela.TituloReceber.TitularidadeId == titularidadeId.Value);

        if (clienteId.HasValue)
            query = query.Where(b => b.Parcela.TituloReceber.ClienteId == clienteId.Value);

        if (documentoId.HasValue)
            query = query.Where(b => b.Parcela.TituloReceber.DocumentoId == documentoId.Value);

        // Both date bounds are inclusive. If DataBaixa stores times, an end bound at midnight
        // leaves out later settlements on that day.
        if (dataBaixaInicio.HasValue)
            query = query.Where(b => b.DataBaixa >= dataBaixaInicio.Value);

        if (dataBaixaFim.HasValue)
            query = query.Where(b => b.DataBaixa <= dataBaixaFim.Value);

        // Both amount bounds are inclusive and compare ValorLiquido only, never ValorBruto.
        if (valorMinimo.HasValue)
            query = query.Where(b => b.ValorLiquido >= valorMinimo.Value);

        if (valorMaximo.HasValue)
            query = query.Where(b => b.ValorLiquido <= valorMaximo.Value);

        if (!string.IsNullOrWhiteSpace(tipoBaixa) && tipoBaixa != "Todos")
            query = query.Where(b => b.TipoBaixa == tipoBaixa);

        // Any becomes an existence check, so a title with several matching apportionments still
        // yields each settlement once.
        if (centroCustoId.HasValue)
            query = query.Where(b => b.Parcela.TituloReceber.RateiosCentrosCusto.Any(r => r.CentroCustoId == centroCustoId.Value));

        if (planoFinanceiroId.HasValue)
            query = query.Where(b => b.Parcela.TituloReceber.RateiosPlanos.Any(r => r.PlanoFinanceiroId == planoFinanceiroId.Value));

        // A settlement matches when its cash account or its bank account belongs to the holder.
        // Settlements with neither account are dropped.
        if (titularidadeContaId.HasValue)
            query = query.Where(b => 
                (b.ContaCaixa != null && b.ContaCaixa.TitularidadeId == titularidadeContaId.Value) ||
                (b.ContaBanco != null && b.ContaBanco.TitularidadeId == titularidadeContaId.Value)
            );

        // Rows are sorted newest first, and client name breaks ties on the same date.
        // ContaRecebimento takes the cash account number when ContaCaixaId is set, otherwise the
        // bank account number, otherwise "N/I".
        var resultado = await query
            .OrderByDescending(b => b.DataBaixa)
            .ThenBy(b => b.Parcela.TituloReceber.Cliente.Nome)
            .Select(b => new RelatorioBaixaTituloReceberDto
            {
                BaixaId = b.Id,
                TipoBaixa = b.TipoBaixa,
                DataBaixa = b.DataBaixa,
                ValorLiquido = b.ValorLiquido,
                ValorBruto = b.ValorBruto,

                ParcelaId = b.ParcelaTituloReceberId,
                NumeroParcela = b.Parcela.NumeroParcela,
                DataVencimento = b.Parcela.DataVencimento,

                TituloId = b.Parcela.TituloReceberId,
                CodigoTitulo = b.Parcela.TituloReceber.Codigo,
                DocumentoNome = b.Parcela.TituloReceber.Documento.Nome,
                NumeroDocumento = b.Parcela.TituloReceber.NumeroDocumento,

                ClienteNome = b.Parcela.TituloReceber.Cliente.Nome,
                TitularidadeNome = b.Parcela.TituloReceber.Titularidade.Nome,
                
                ContaRecebimento = b.ContaCaixaId.HasValue ? b.ContaCaixa.NumeroConta : 
                                  (b.ContaBancoId.HasValue ? b.ContaBanco.NumeroConta : "N/I")
            })
            .ToListAsync();

        // When nothing matches, the result is an empty list, not null.
        return resultado;
    }
}
