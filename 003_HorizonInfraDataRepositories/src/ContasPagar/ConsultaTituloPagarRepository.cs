/*
 * Loads installments of payable titles together with their title, creditor and Pix keys, document,
 * ownership, write-offs with cash or bank account and bank, cost center splits and payment forms.
 * Each optional filter that has a value narrows the query, filters combine with AND, and rows come
 * back by due date, latest first. Each call creates and disposes its own context from the factory,
 * so the repository keeps no context between calls.
 */
using Horizon.Application.Interfaces.Repositories.ContasPagar;
using Horizon.Domain.Entities.ContasPagar;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Horizon.Infra.Data.Repositories.ContasPagar
{
    public class ConsultaTituloPagarRepository : IConsultaTituloPagarRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public ConsultaTituloPagarRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<ParcelaTituloPagar>> ConsultarParcelasAsync(
            int? credorId,
            int? documentoId,
            int? titularidadeId,
            string? numeroTitulo,
            DateTime? dataPagamentoInicio,
            DateTime? dataPagamentoFim)
        {
            // The context is disposed when the method returns, after ToListAsync has run, so the
            // returned entities are no longer tracked by a live context.
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // AsSplitQuery makes EF Core load each included collection in its own SQL query, so
            // the many collection includes do not multiply rows in one large join.
            var query = context.ParcelasTitulosPagar
                .Include(p => p.TituloPagar)
                    .ThenInclude(t => t.Credor)
                        .ThenInclude(c => c.ChavesPix)
                .Include(p => p.TituloPagar)
                    .ThenInclude(t => t.Documento)
                .Include(p => p.TituloPagar)
                    .ThenInclude(t => t.Titularidade)
                .Include(p => p.Baixas)
                    .ThenInclude(b => b.ContaCaixa)
                .Include(p => p.Baixas)
                    .ThenInclude(b => b.ContaBanco)
                        .ThenInclude(cb => cb.Banco)
                .Include(p => p.TituloPagar)
                    .ThenInclude(t => t.RateiosCentrosCusto)
                .Include(p => p.FormasPagamento)
                .AsSplitQuery()
                .AsQueryable();

            if (credorId.HasValue)
            {
                query = query.Where(p => p.TituloPagar.CredorId == credorId.Value);
            }

            if (documentoId.HasValue)
            {
                query = query.Where(p => p.TituloPagar.DocumentoId == documentoId.Value);
            }

            if (titularidadeId.HasValue)
            {
                query = query.Where(p => p.TituloPagar.TitularidadeId == titularidadeId.Value);
            }

            // An empty string skips this filter just as null does, and any other value matches
            // titles whose code contains it.
            if (!string.IsNullOrEmpty(numeroTitulo))
            {
                query = query.Where(p => p.TituloPagar.Codigo.Contains(numeroTitulo));
            }

            // An installment matches when at least one write-off falls in the range, with both
            // bounds inclusive and a missing bound left open. The Baixas include still loads all
            // of its write-offs, not only the matching ones.
            if (dataPagamentoInicio.HasValue || dataPagamentoFim.HasValue)
            {
                query = query.Where(p => p.Baixas.Any(b => 
                    (!dataPagamentoInicio.HasValue || b.DataBaixa >= dataPagamentoInicio.Value) &&
                    (!dataPagamentoFim.HasValue || b.DataBaixa <= dataPagamentoFim.Value)));
            }

            return await query
                .OrderByDescending(p => p.DataVencimento)
                .ToListAsync();
        }
    }
}
