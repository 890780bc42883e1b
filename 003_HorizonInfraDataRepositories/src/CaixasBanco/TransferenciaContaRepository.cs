/*
 * Keeps account transfers and the balances they move in step, using a fresh context from the
 * factory for each call. ObterAsync reads transfers with their holders and accounts for listing.
 * SalvarAsync and RemoverAsync make their balance changes through AplicarImpactoTransferencia,
 * which adjusts the bank or cash accounts in the same context, so the transfer row and the new
 * balances are written by one SaveChangesAsync. On an edit, the stored version's effect is undone
 * before the new one is applied.
 */
using Microsoft.EntityFrameworkCore;
using Horizon.Domain.Entities.CaixasBanco;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Application.Interfaces.Repositories.CaixasBanco;

namespace Horizon.Infra.Data.Repositories.CaixasBanco
{
    public class TransferenciaContaRepository : ITransferenciaContaRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public TransferenciaContaRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        /// <summary>
        /// Both date bounds are optional and inclusive. With neither bound, every transfer is
        /// returned, newest first. The context is disposed on return, so the entities come back
        /// untracked.
        /// </summary>
        public async Task<List<Horizon.Domain.Entities.CaixasBanco.TransferenciaConta>> ObterAsync(DateTime? dataInicio = null, DateTime? dataFim = null)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var query = context.TransferenciasContas
                .Include(t => t.TitularidadeOrigem)
                .Include(t => t.TitularidadeDestino)
                .Include(t => t.ContaBancoOrigem).ThenInclude(b => b.Banco)
                .Include(t => t.ContaCaixaOrigem)
                .Include(t => t.ContaBancoDestino).ThenInclude(b => b.Banco)
                .Include(t => t.ContaCaixaDestino)
                .AsQueryable();

            if (dataInicio.HasValue)
                query = query.Where(t => t.DataTransferencia >= dataInicio.Value);

            if (dataFim.HasValue)
                query = query.Where(t => t.DataTransferencia <= dataFim.Value);

            return await query.OrderByDescending(t => t.DataTransferencia).ToListAsync();
        }

        public async Task SalvarAsync(TransferenciaConta transferencia)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // Add and Update attach every entity reachable from the transfer. Clearing the
            // navigations leaves only the foreign-key ids, so related records are not inserted or
            // overwritten from these copies.
            transferencia.TitularidadeOrigem = null;
            transferencia.DocumentoOrigem = null;
            transferencia.PlanoFinanceiroOrigem = null;
            transferencia.CentroCustoOrigem = null;
            transferencia.ContaBancoOrigem = null;
            transferencia.ContaCaixaOrigem = null;

            transferencia.TitularidadeDestino = null;
            transferencia.DocumentoDestino = null;
            transferencia.PlanoFinanceiroDestino = null;
            transferencia.CentroCustoDestino = null;
            transferencia.ContaBancoDestino = null;
            transferencia.ContaCaixaDestino = null;

            if (transferencia.Id == 0)
            {
                AplicarImpactoTransferencia(context, transferencia, reverso: false);
                context.TransferenciasContas.Add(transferencia);
            }
            else
            {
                // The stored row is read without tracking so it does not clash with the instance
                // that Update attaches. If it is gone, only the new effect is applied. Find
                // returns the same tracked account on both calls, so the changes add up. Example:
                // 100 moved from A to B, then edited to 150. A gets +100, then -150, for a net
                // -50. B gets -100, then +150, for a net +50.
                var original = await context.TransferenciasContas
                    .AsNoTracking()
                    .FirstOrDefaultAsync(t => t.Id == transferencia.Id);

                if (original != null)
                    AplicarImpactoTransferencia(context, original, reverso: true);

                AplicarImpactoTransferencia(context, transferencia, reverso: false);
                context.Update(transferencia);
            }

            await context.SaveChangesAsync();
        }

        public async Task RemoverAsync(TransferenciaConta transferencia)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // The reversal puts the value back on the origin and takes it off the destination.
            AplicarImpactoTransferencia(context, transferencia, reverso: true);
            // The accounts were just loaded by Find; the listed copies must not be attached beside them.
            transferencia.ContaBancoOrigem = null;
            transferencia.ContaCaixaOrigem = null;
            transferencia.ContaBancoDestino = null;
            transferencia.ContaCaixaDestino = null;

            context.TransferenciasContas.Remove(transferencia);
            await context.SaveChangesAsync();
        }

        private void AplicarImpactoTransferencia(AppDbContext context, TransferenciaConta transferencia, bool reverso)
        {
            // Normally the origin loses the value and the destination gains it; reverso swaps the
            // signs to undo a transfer. For each side, a bank account id takes precedence over a
            // cash account id. Ids that are null or not positive are ignored, and an account that
            // Find cannot locate is skipped without error.
            var valor = transferencia.Valor;
            var impactoOrigem = reverso ? valor : -valor;
            var impactoDestino = reverso ? -valor : valor;

            if (transferencia.ContaBancoOrigemId.HasValue && transferencia.ContaBancoOrigemId.Value > 0)
            {
                var conta = context.ContasBanco.Find(transferencia.ContaBancoOrigemId.Value);
                if (conta != null)
                {
                    conta.SaldoAtual += impactoOrigem;
                    context.Update(conta);
                }
            }
            else if (transferencia.ContaCaixaOrigemId.HasValue && transferencia.ContaCaixaOrigemId.Value > 0)
            {
                var conta = context.ContasCaixas.Find(transferencia.ContaCaixaOrigemId.Value);
                if (conta != null)
                {
                    conta.SaldoAtual += impactoOrigem;
                    context.Update(conta);
                }
            }

            // The destination is handled separately from the origin. If both sides name the same
            // account, Find returns one instance, so the two adjustments cancel out.
            if (transferencia.ContaBancoDestinoId.HasValue && transferencia.ContaBancoDestinoId.Value > 0)
            {
                var conta = context.ContasBanco.Find(transferencia.ContaBancoDestinoId.Value);
                if (conta != null)
                {
                    conta.SaldoAtual += impactoDestino;
                    context.Update(conta);
                }
            }
            else if (transferencia.ContaCaixaDestinoId.HasValue && transferencia.ContaCaixaDestinoId.Value > 0)
            {
                var conta = context.ContasCaixas.Find(transferencia.ContaCaixaDestinoId.Value);
                if (conta != null)
                {
                    conta.SaldoAtual += impactoDestino;
                    context.Update(conta);
                }
            }
        }
    }
}
