/*
 * Stores and queries financial movements and keeps the balance of the linked bank or cash account
 * in step with them. Each method opens its own context from the factory and saves once at the end.
 * Saves and removals go through AplicarImpactoSaldo, which adds or subtracts the movement's total
 * from the account balance. An update first reverses the stored version's effect and then applies
 * the new one. It also replaces the movement's apportionment rows wholesale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Horizon.Domain.Entities.CaixasBanco;
using Horizon.Application.Interfaces.Repositories.CaixasBanco;

namespace Horizon.Infra.Data.Repositories.CaixasBanco
{
    public class MovimentacaoFinanceiraRepository : IMovimentacaoFinanceiraRepository
    {
        /// <summary>
        /// Each call creates and disposes its own context, so no tracked entities carry over
        /// between calls.
        /// </summary>
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public MovimentacaoFinanceiraRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<MovimentacaoFinanceira>> ObterAsync(
            DateTime? dataInicio = null,
            DateTime? dataFim = null,
            int? documentoId = null,
            string? numeroDocumento = null,
            string? tipoMovimentacao = null,
            decimal? valorMinimo = null,
            decimal? valorMaximo = null)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // The includes load the holder, document, accounts with their bank, and both
            // apportionment lists with their plan or cost centre.
            var query = context.MovimentacoesFinanceiras
                .Include(m => m.Titularidade)
                    .Include(m => m.Documento)
                    .Include(m => m.ContaBanco).ThenInclude(cb => cb.Banco)
                    .Include(m => m.ContaCaixa)
                    .Include(m => m.RateiosPlanos).ThenInclude(r => r.PlanoFinanceiro)
                    .Include(m => m.RateiosCentrosCusto).ThenInclude(r => r.CentroCusto)
                    .AsQueryable();

            if (dataInicio.HasValue) query = query.Where(m => m.DataMovimentacao >= dataInicio.Value);
            if (dataFim.HasValue) query = query.Where(m => m.DataMovimentacao <= dataFim.Value);
            // A documentoId of zero or less, like a null or empty string elsewhere, adds no
            // filter.
            if (documentoId.HasValue && documentoId.Value > 0) query = query.Where(m => m.DocumentoId == documentoId.Value);
            if (!string.IsNullOrEmpty(tipoMovimentacao)) query = query.Where(m => m.TipoMovimentacao == tipoMovimentacao);
            if (valorMinimo.HasValue) query = query.Where(m => m.ValorTotal >= valorMinimo.Value);
            if (valorMaximo.HasValue) query = query.Where(m => m.ValorTotal <= valorMaximo.Value);
            
            if (!string.IsNullOrEmpty(numeroDocumento))
            {
                // This is a substring match: "12" matches a document numbered "A-123".
                query = query.Where(t => t.NumeroDocumento.Contains(numeroDocumento));
            }

            return await query.OrderByDescending(m => m.DataMovimentacao).ToListAsync();
        }

        public async Task SalvarAsync(MovimentacaoFinanceira mov)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // Clearing navigations lets Add or Update attach only the movement and its
            // apportionments by foreign key, without also attaching the related entities.
            mov.Titularidade = null!;
            mov.Documento = null!;
            mov.ContaCaixa = null!;
            mov.ContaBanco = null!;

            if (mov.RateiosPlanos != null)
            {
                foreach (var r in mov.RateiosPlanos)
                {
                    r.PlanoFinanceiro = null!;
                    r.MovimentacaoFinanceira = null!;
                    // On an existing movement, ids are reset so these rows are inserted fresh
                    // after the old ones are removed below.
                    if (mov.Id > 0) r.Id = 0;
                }
            }
            if (mov.RateiosCentrosCusto != null)
            {
                foreach (var r in mov.RateiosCentrosCusto)
                {
                    r.CentroCusto = null!;
                    r.MovimentacaoFinanceira = null!;
                    if (mov.Id > 0) r.Id = 0;
                }
            }

            if (mov.Id == 0)
            {
                AplicarImpactoSaldo(context, mov, false);
                context.MovimentacoesFinanceiras.Add(mov);
            }
            else
            {
                // The stored version is read untracked so it does not clash with attaching mov
                // through Update.
                var original = await context.MovimentacoesFinanceiras
                    .AsNoTracking()
                    .FirstOrDefaultAsync(m => m.Id == mov.Id);

                if (original != null)
                {
                    // Undoing the stored impact first gives the net change: a stored Entrada of
                    // 100 edited to 150 subtracts 100, then adds 150, for +50. If no stored row
                    // exists, only the new impact is applied.
                    AplicarImpactoSaldo(context, original, true);
                }

                AplicarImpactoSaldo(context, mov, false);

                var rateiosPlanosAntigos = context.RateiosPlanosMovimentacao.Where(r => r.MovimentacaoFinanceiraId == mov.Id);
                context.RateiosPlanosMovimentacao.RemoveRange(rateiosPlanosAntigos);

                var rateiosCCAntigos = context.RateiosCentrosCustoMovimentacao.Where(r => r.MovimentacaoFinanceiraId == mov.Id);
                context.RateiosCentrosCustoMovimentacao.RemoveRange(rateiosCCAntigos);

                context.Update(mov);
            }

            // A single save commits the balance changes, the deleted apportionments and the
            // movement together.
            await context.SaveChangesAsync();
        }

        public async Task RemoverAsync(MovimentacaoFinanceira mov)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // Reversing undoes the movement's effect: removing an Entrada of 100 subtracts 100
            // from the account.
            AplicarImpactoSaldo(context, mov, true);
            // The accounts were just loaded by Find; the listed copies must not be attached beside them.
            mov.ContaCaixa = null!;
            mov.ContaBanco = null!;
            context.MovimentacoesFinanceiras.Remove(mov);
            await context.SaveChangesAsync();
        }

        /// <summary>
        /// reverso flips the direction. When both ids are set, the bank account takes precedence
        /// and the cash account is left untouched.
        /// </summary>
        private void AplicarImpactoSaldo(AppDbContext context, MovimentacaoFinanceira mov, bool reverso)
        {
            var valor = mov.ValorTotal;
            // Any type other than exactly "Entrada" is subtracted.
            var isSum = mov.TipoMovimentacao == "Entrada";
            if (reverso) isSum = !isSum;

            if (mov.ContaBancoId.HasValue && mov.ContaBancoId.Value > 0)
            {
                // Find returns an already tracked instance if there is one, so two calls within
                // one save accumulate on the same account.
                var conta = context.ContasBanco.Find(mov.ContaBancoId.Value);
                if (conta != null)
                {
                    conta.SaldoAtual += isSum ? valor : -valor;
                    context.Update(conta);
                }
            }
            else if (mov.ContaCaixaId.HasValue && mov.ContaCaixaId.Value > 0)
            {
                var caixa = context.ContasCaixas.Find(mov.ContaCaixaId.Value);
                if (caixa != null)
                {
                    caixa.SaldoAtual += isSum ? valor : -valor;
                    context.Update(caixa);
                }
            }
        }
    }
}
