/*
 * Builds the payable-installment accruals and discounts report. It loads adjustment rows together
 * with their installment, title, creditor, document, holder and financial plans. The optional
 * filters narrow the rows in the database, and each fetched row is then split in memory into one
 * report line per positive movement. Each call works on its own context from the factory, so calls
 * share no state.
 */
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar.Relatorios;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.ContasPagar.Relatorios;

public class AcrescimosDescontosRelatorioQueryRepository : IAcrescimosDescontosRelatorioQueryRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public AcrescimosDescontosRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<RelatorioAcrescimoDescontoDto>> ObterRelatorioAsync(
        int? titularidadeId, int? centroCustoId, int? planoFinanceiroId, 
        int? credorId, int? documentoId, string tipoMovimento, 
        DateTime? dataInicio, DateTime? dataFim)
    {
        // The context is disposed when the method returns, which is safe because ToListAsync has
        // already materialized every entity used in the loop below.
        await using var _context = await _dbContextFactory.CreateDbContextAsync();

        // The navigations are eagerly loaded because the mapping loop reads them after the query
        // has run. AsNoTracking fits because the rows are only read.
        var query = _context.AcrescimosDescontosParcelasPagar
            .Include(a => a.ParcelaTituloPagar)
                .ThenInclude(p => p.TituloPagar)
                    .ThenInclude(t => t.Credor)
            .Include(a => a.ParcelaTituloPagar)
                .ThenInclude(p => p.TituloPagar)
                    .ThenInclude(t => t.Documento)
            .Include(a => a.ParcelaTituloPagar)
                .ThenInclude(p => p.TituloPagar)
                    .ThenInclude(t => t.Titularidade)
            .Include(a => a.PlanoFinanceiroAcrescimo)
            .Include(a => a.PlanoFinanceiroDesconto)
            .AsNoTracking();

        // Both date bounds are inclusive. If DataRegistro carries a time of day, a dataFim at
        // midnight excludes rows registered later that same day.
        if (dataInicio.HasValue) query = query.Where(a => a.DataRegistro >= dataInicio.Value);
        if (dataFim.HasValue) query = query.Where(a => a.DataRegistro <= dataFim.Value);
        if (titularidadeId.HasValue) query = query.Where(a => a.ParcelaTituloPagar.TituloPagar.TitularidadeId == titularidadeId.Value);
        if (credorId.HasValue) query = query.Where(a => a.ParcelaTituloPagar.TituloPagar.CredorId == credorId.Value);
        if (documentoId.HasValue) query = query.Where(a => a.ParcelaTituloPagar.TituloPagar.DocumentoId == documentoId.Value);
        
        if (centroCustoId.HasValue)
        {
            // Any keeps each adjustment once, even when its title has several allocations to the
            // same cost center.
            query = query.Where(a => a.ParcelaTituloPagar.TituloPagar.RateiosCentrosCusto.Any(r => r.CentroCustoId == centroCustoId.Value));
        }

        if (tipoMovimento == "Acrescimo")
        {
            query = query.Where(a => a.ValorAcrescimo > 0);
            if (planoFinanceiroId.HasValue) query = query.Where(a => a.PlanoFinanceiroAcrescimoId == planoFinanceiroId.Value);
        }
        else if (tipoMovimento == "Desconto")
        {
            query = query.Where(a => a.ValorDesconto > 0);
            if (planoFinanceiroId.HasValue) query = query.Where(a => a.PlanoFinanceiroDescontoId == planoFinanceiroId.Value);
        }
        else
        {
            // With no movement type, a row passes if either plan matches. The loop then rechecks
            // the plan per side, so a row matching only its discount plan yields only the discount
            // line.
            if (planoFinanceiroId.HasValue) 
                query = query.Where(a => a.PlanoFinanceiroAcrescimoId == planoFinanceiroId.Value || a.PlanoFinanceiroDescontoId == planoFinanceiroId.Value);
        }

        var registros = await query.OrderBy(a => a.DataRegistro).ThenBy(a => a.ParcelaTituloPagar.TituloPagar.Codigo).ToListAsync();

        var resultado = new List<RelatorioAcrescimoDescontoDto>();

        foreach (var r in registros)
        {
            if (r.ValorAcrescimo > 0 && (tipoMovimento == "Todos" || tipoMovimento == "Acrescimo"))
            {
                if (!planoFinanceiroId.HasValue || r.PlanoFinanceiroAcrescimoId == planoFinanceiroId.Value)
                {
                    resultado.Add(new RelatorioAcrescimoDescontoDto
                    {
                        EvolucaoId = r.Id,
                        DataRegistro = r.DataRegistro,
                        TituloCodigo = r.ParcelaTituloPagar.TituloPagar.Codigo,
                        CredorNome = r.ParcelaTituloPagar.TituloPagar.Credor.Nome,
                        DocumentoNome = r.ParcelaTituloPagar.TituloPagar.Documento.Nome,
                        NumeroDocumento = r.ParcelaTituloPagar.TituloPagar.NumeroDocumento,
                        TipoMovimento = "Acréscimo",
                        PlanoFinanceiroDescricao = r.PlanoFinanceiroAcrescimo?.Descricao ?? "N/I",
                        ValorMovimento = r.ValorAcrescimo,
                        ValorOriginalParcela = r.ParcelaTituloPagar.ValorParcela,
                        ValorAtualParcela = r.ValorLiquidoAtual
                    });
                }
            }

            if (r.ValorDesconto > 0 && (tipoMovimento == "Todos" || tipoMovimento == "Desconto"))
            {
                // The continue skips only this discount block, since it is the last step of the
                // iteration.
                if (planoFinanceiroId.HasValue && r.PlanoFinanceiroDescontoId != planoFinanceiroId.Value) continue;

                resultado.Add(new RelatorioAcrescimoDescontoDto
                {
                    EvolucaoId = r.Id,
                    DataRegistro = r.DataRegistro,
                    TituloCodigo = r.ParcelaTituloPagar.TituloPagar.Codigo,
                    CredorNome = r.ParcelaTituloPagar.TituloPagar.Credor.Nome,
                    DocumentoNome = r.ParcelaTituloPagar.TituloPagar.Documento.Nome,
                    NumeroDocumento = r.ParcelaTituloPagar.TituloPagar.NumeroDocumento,
                    TipoMovimento = "Desconto",
                    PlanoFinanceiroDescricao = r.PlanoFinanceiroDesconto?.Descricao ?? "N/I",
                    ValorMovimento = r.ValorDesconto,
                    ValorOriginalParcela = r.ParcelaTituloPagar.ValorParcela,
                    ValorAtualParcela = r.ValorLiquidoAtual
                });
            }
        }

        // Lines follow the query order, registration date then title code, with the accrual before
        // the discount within each row.
        return resultado;
    }
}
