/*
 * Keeps the split of an installment's net amount across payment methods, with parallel methods for
 * payable and receivable installments. The save methods load the installment with its current
 * splits and reject it if missing or settled. They then validate and normalize the incoming list
 * against the net amount and replace every existing split row with new ones. The read methods
 * project stored rows back into the same command type, and the remove methods delete all split
 * rows of an unsettled installment. Each public method creates and disposes its own context from
 * the factory, so no tracked state carries between calls.
 */
using Horizon.Application.DTOs.FormasPagamentoRecebimento;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Enuns;
using Horizon.Application.Interfaces.Repositories.FormasPagamentoRecebimento;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.FormasPagamentoRecebimento
{
    public class FormaPagamentoRecebimentoRepository : IFormaPagamentoRecebimentoRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public FormaPagamentoRecebimentoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        /// <summary>
        /// Mutates each command in place (rounded value, computed percentage, cleared fields) and
        /// stops at the first failure, so items before a failing one may already be changed.
        /// Callers rely on these mutations because they map the same objects to entities
        /// afterwards.
        /// </summary>
        private static Resultado ValidarENormalizar(decimal valorAlvo, List<FormaPagamentoRecebimentoRateioCommand> rateios)
        {
            if (rateios.Count == 0)
                return Resultado.Falha("Informe ao menos uma forma.");

            foreach (FormaPagamentoRecebimentoRateioCommand r in rateios)
            {
                // Rounding comes before the positivity check, so a value of 0.004 becomes 0.00 and
                // is rejected.
                r.Valor = Math.Round(r.Valor, 2);
                if (r.Valor <= 0)
                    return Resultado.Falha("Todos os valores devem ser maiores que zero.");

                // Each percentage is rounded on its own, so the set need not total 100: a target
                // of 3 split as 1, 1, 1 gives 33.33 three times, or 99.99. The zero branch only
                // avoids dividing by zero; with a target of zero or less, the positive values can
                // never match it in the sum check below.
                r.Percentual = valorAlvo > 0
                    ? Math.Round(r.Valor / valorAlvo * 100, 2)
                    : 0;

                // Fields that do not belong to the type are cleared before the required-field
                // checks, so a Pix entry carrying a boleto number passes and loses that number.
                if (r.Tipo != TipoForma.Pix)
                    r.ChavePix = null;
                if (r.Tipo != TipoForma.Boleto)
                {
                    r.NumeroBoleto = null;
                    r.CodigoBarras = null;
                }

                // A key made only of whitespace counts as missing.
                if (r.Tipo == TipoForma.Pix && string.IsNullOrWhiteSpace(r.ChavePix))
                    return Resultado.Falha("Informe a chave PIX.");

                if (r.Tipo == TipoForma.Boleto && string.IsNullOrWhiteSpace(r.NumeroBoleto) && string.IsNullOrWhiteSpace(r.CodigoBarras))
                    return Resultado.Falha("Informe o número ou o código de barras do boleto.");
            }

            // Every value is already rounded to two places, so an exact decimal comparison with
            // the rounded target is sound. Splits of 100.00 and 49.99 against a net of 150.00
            // fail, and the message formats both amounts as currency in the current culture.
            decimal soma = rateios.Sum(r => r.Valor);
            if (soma != Math.Round(valorAlvo, 2))
                return Resultado.Falha($"A soma ({soma:C2}) deve ser igual ao valor líquido da parcela ({valorAlvo:C2}).");

            return Resultado.Ok();
        }

        public async Task<Resultado> SalvarRateioPagamentoAsync(int parcelaId, IEnumerable<FormaPagamentoRecebimentoRateioCommand> rateios)
        {
            // The Include is needed so the existing split rows are loaded and tracked, which lets
            // RemoveRange below delete them.
            await using AppDbContext context = await _dbContextFactory.CreateDbContextAsync();

            ParcelaTituloPagar? parcela = await context.ParcelasTitulosPagar
                .Include(p => p.FormasPagamento)
                .FirstOrDefaultAsync(p => p.Id == parcelaId);

            if (parcela is null)
                return Resultado.Falha("Parcela não encontrada.");

            if (parcela.Quitada)
                return Resultado.Falha("Parcela quitada não permite alterar a forma de pagamento.");

            // Net amount is base plus increment minus discount, for example 500 + 10 - 25 = 485,
            // and validation runs against that figure.
            decimal valorLiquido = parcela.ValorParcela + parcela.ValorAcrescimoIncremental - parcela.ValorDescontoIncremental;
            // Materializing the list matters: normalization changes these exact objects, and
            // re-enumerating a lazy source could yield fresh, unnormalized ones for the mapping
            // below.
            List<FormaPagamentoRecebimentoRateioCommand> lista = rateios.ToList();
            Resultado validacao = ValidarENormalizar(valorLiquido, lista);
            if (!validacao.Sucesso)
                return validacao;

            // The deletion of old rows and the insertion of new ones are only staged here and go
            // to the database together in the single SaveChangesAsync.
            context.FormasPagamentoParcelasPagar.RemoveRange(parcela.FormasPagamento);

            // The payable table keeps these columns NOT NULL, so a field the type drops is stored empty.
            var toAdd = lista.Select(dto => new FormaPagamentoParcelaPagar
            {
                ParcelaTituloPagarId = parcelaId,
                Tipo = dto.Tipo,
                Valor = dto.Valor,
                Percentual = dto.Percentual,
                ChavePix = dto.ChavePix ?? string.Empty,
                NumeroBoleto = dto.NumeroBoleto ?? string.Empty,
                CodigoBarras = dto.CodigoBarras ?? string.Empty,
                Observacao = dto.Observacao ?? string.Empty
            }).ToList();

            context.FormasPagamentoParcelasPagar.AddRange(toAdd);
            await context.SaveChangesAsync();

            return Resultado.Ok();
        }

        public async Task<Resultado> SalvarRateioRecebimentoAsync(int parcelaId, IEnumerable<FormaPagamentoRecebimentoRateioCommand> rateios)
        {
            await using AppDbContext context = await _dbContextFactory.CreateDbContextAsync();

            ParcelaTituloReceber? parcela = await context.ParcelasTitulosReceber
                .Include(p => p.FormasRecebimento)
                .FirstOrDefaultAsync(p => p.Id == parcelaId);

            if (parcela is null)
                return Resultado.Falha("Parcela não encontrada.");

            if (parcela.Quitada)
                return Resultado.Falha("Parcela quitada não permite alterar a forma de recebimento.");

            decimal valorLiquido = parcela.ValorParcela + parcela.ValorAcrescimoIncremental - parcela.ValorDescontoIncremental;
            List<FormaPagamentoRecebimentoRateioCommand> lista = rateios.ToList();
            Resultado validacao = ValidarENormalizar(valorLiquido, lista);
            if (!validacao.Sucesso)
                return validacao;

            context.FormasRecebimentoParcelasReceber.RemoveRange(parcela.FormasRecebimento);

            // Unlike the payable side, cleared fields stay null here, so this table has to accept
            // nulls in those columns.
            var toAdd = lista.Select(dto => new FormaRecebimentoParcelaReceber
            {
                ParcelaTituloReceberId = parcelaId,
                Tipo = dto.Tipo,
                Valor = dto.Valor,
                Percentual = dto.Percentual,
                ChavePix = dto.ChavePix,
                NumeroBoleto = dto.NumeroBoleto,
                CodigoBarras = dto.CodigoBarras,
                Observacao = dto.Observacao
            }).ToList();

            context.FormasRecebimentoParcelasReceber.AddRange(toAdd);
            await context.SaveChangesAsync();

            return Resultado.Ok();
        }

        public async Task<IEnumerable<FormaPagamentoRecebimentoRateioCommand>> ObterRateiosPagamentoPorParcelaAsync(int parcelaId)
        {
            await using AppDbContext context = await _dbContextFactory.CreateDbContextAsync();

            // Returns an empty list when the installment has no splits or does not exist; it does
            // not check that the installment exists. Fields a type dropped come back as empty
            // strings rather than null, because the save method stored them that way.
            return await context.FormasPagamentoParcelasPagar
                .Where(f => f.ParcelaTituloPagarId == parcelaId)
                .Select(f => new FormaPagamentoRecebimentoRateioCommand
                {
                    Id = f.Id,
                    ParcelaId = f.ParcelaTituloPagarId,
                    Tipo = f.Tipo,
                    Valor = f.Valor,
                    Percentual = f.Percentual,
                    ChavePix = f.ChavePix,
                    NumeroBoleto = f.NumeroBoleto,
                    CodigoBarras = f.CodigoBarras,
                    Observacao = f.Observacao
                })
                .ToListAsync();
        }

        public async Task<IEnumerable<FormaPagamentoRecebimentoRateioCommand>> ObterRateiosRecebimentoPorParcelaAsync(int parcelaId)
        {
            await using AppDbContext context = await _dbContextFactory.CreateDbContextAsync();

            // Fields a type dropped come back as null here, as saved, which differs from the
            // payable read.
            return await context.FormasRecebimentoParcelasReceber
                .Where(f => f.ParcelaTituloReceberId == parcelaId)
                .Select(f => new FormaPagamentoRecebimentoRateioCommand
                {
                    Id = f.Id,
                    ParcelaId = f.ParcelaTituloReceberId,
                    Tipo = f.Tipo,
                    Valor = f.Valor,
                    Percentual = f.Percentual,
                    ChavePix = f.ChavePix,
                    NumeroBoleto = f.NumeroBoleto,
                    CodigoBarras = f.CodigoBarras,
                    Observacao = f.Observacao
                })
                .ToListAsync();
        }

        /// <summary>
        /// A missing or settled installment is a failure, but one with no splits is a success with
        /// nothing written.
        /// </summary>
        public async Task<Resultado> RemoverRateioPagamentoAsync(int parcelaId)
        {
            await using AppDbContext context = await _dbContextFactory.CreateDbContextAsync();

            ParcelaTituloPagar? parcela = await context.ParcelasTitulosPagar
                .Include(p => p.FormasPagamento)
                .FirstOrDefaultAsync(p => p.Id == parcelaId);

            if (parcela is null)
                return Resultado.Falha("Parcela não encontrada.");

            if (parcela.Quitada)
                return Resultado.Falha("Parcela quitada não permite remover a forma de pagamento.");

            // Returning early skips a save that would have no changes to write.
            if (parcela.FormasPagamento.Count == 0)
                return Resultado.Ok();

            context.FormasPagamentoParcelasPagar.RemoveRange(parcela.FormasPagamento);
            await context.SaveChangesAsync();

            return Resultado.Ok();
        }

        /// <summary>
        /// Mirrors the payable removal, including the settled check and the early success when
        /// there are no rows.
        /// </summary>
        public async Task<Resultado> RemoverRateioRecebimentoAsync(int parcelaId)
        {
            await using AppDbContext context = await _dbContextFactory.CreateDbContextAsync();

            ParcelaTituloReceber? parcela = await context.ParcelasTitulosReceber
                .Include(p => p.FormasRecebimento)
                .FirstOrDefaultAsync(p => p.Id == parcelaId);

            if (parcela is null)
                return Resultado.Falha("Parcela não encontrada.");

            if (parcela.Quitada)
                return Resultado.Falha("Parcela quitada não permite remover a forma de recebimento.");

            if (parcela.FormasRecebimento.Count == 0)
                return Resultado.Ok();

            context.FormasRecebimentoParcelasReceber.RemoveRange(parcela.FormasRecebimento);
            await context.SaveChangesAsync();

            return Resultado.Ok();
        }
    }
}
