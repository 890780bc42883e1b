/*
 * Stores credit card charges and keeps each card's running balance in step with them, then turns a
 * chosen set of charges into one payable title. Every method opens its own context from the
 * factory and disposes it on return, so nothing stays tracked between calls and entities passed in
 * arrive detached. Saving and removing change the card's SaldoAtual in the same SaveChanges as the
 * charge itself. Closing an invoice sums the charges, builds cost center and plan splits and
 * installments on the title, saves it, then stamps the charges with its Id so the open-only search
 * stops returning them.
 */
using Horizon.Application.Interfaces.Repositories.CartoesCredito;
using Horizon.Domain.Entities.CartoesCredito;
using Horizon.Domain.Entities.ContasPagar;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.CartoesCredito
{
    public class LancamentoCartaoCreditoRepository : ILancamentoCartaoCreditoRepository
    {
        /// <summary>
        /// Each method asks this factory for a fresh context, so the repository can be shared
        /// without sharing change tracking.
        /// </summary>
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public LancamentoCartaoCreditoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<LancamentoCartaoCredito>> BuscarFiltradoAsync(int? cartaoCreditoId, DateTime? emissaoInicio, DateTime? emissaoFim, int? planoFinanceiroId, int? centroCustoId, bool apenasAbertos = false)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            var query = context.LancamentosCartaoCredito
                .Include(l => l.CartaoCredito)
                .Include(l => l.Titularidade)
                .Include(l => l.CentroCusto)
                .Include(l => l.PlanoFinanceiro)
                .AsQueryable();

            // Ids of zero or below count as no filter, here and for plan and cost center below;
            // both date bounds are inclusive.
            if (cartaoCreditoId.HasValue && cartaoCreditoId.Value > 0)
                query = query.Where(l => l.CartaoCreditoId == cartaoCreditoId.Value);

            if (emissaoInicio.HasValue)
                query = query.Where(l => l.DataEmissao >= emissaoInicio.Value);

            if (emissaoFim.HasValue)
                query = query.Where(l => l.DataEmissao <= emissaoFim.Value);

            if (planoFinanceiroId.HasValue && planoFinanceiroId.Value > 0)
                query = query.Where(l => l.PlanoFinanceiroId == planoFinanceiroId.Value);

            if (centroCustoId.HasValue && centroCustoId.Value > 0)
                query = query.Where(l => l.CentroCustoId == centroCustoId.Value);

            // A charge counts as open until FecharFaturaAsync has stamped it with the title it was
            // billed on.
            if (apenasAbertos)
                query = query.Where(l => l.TituloPagarGeradoId == null);

            // Newest emission comes first; card, holder, cost center and plan are loaded so
            // callers can read them after the context is gone.
            return await query.OrderByDescending(l => l.DataEmissao).ToListAsync();
        }

        public async Task SalvarAsync(LancamentoCartaoCredito lancamento, int numeroParcelas = 1)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // Related objects are cleared so Add or Update attaches only this entity and its
            // foreign keys; a loaded card copy would otherwise collide with the card FindAsync
            // tracks below.
            lancamento.CartaoCredito = null!;
            lancamento.Titularidade = null!;
            lancamento.PlanoFinanceiro = null!;
            lancamento.CentroCusto = null!;

            // The card is tracked here so its balance change is saved with the charge; if no card
            // is found the charge is still saved with no balance change.
            var cartao = await context.CartoesCredito.FindAsync(lancamento.CartaoCreditoId);

            if (lancamento.Id == 0)
            {
                // numeroParcelas is read only for new charges; an edit always keeps a single row.
                if (numeroParcelas <= 1)
                {
                    context.LancamentosCartaoCredito.Add(lancamento);
                    if (cartao is not null)
                    {
                        cartao.SaldoAtual += lancamento.Valor;
                    }
                }
                else
                {
                    // The value is split evenly to the cent and the rounding rest goes to the
                    // first installment. For example, 100 in 3 gives 33.33 each and a rest of
                    // 0.01, so the installments are 33.34, 33.33 and 33.33.
                    var valorParcela = Math.Round(lancamento.Valor / numeroParcelas, 2);
                    var resto = lancamento.Valor - (valorParcela * numeroParcelas);

                    var descricaoBase = lancamento.Descricao;

                    for (int i = 1; i <= numeroParcelas; i++)
                    {
                        // Each installment is a new row and the passed lancamento itself is not
                        // added, so its Id stays 0. Installment i falls on the invoice i-1 months
                        // after the first.
                        var parcela = new LancamentoCartaoCredito
                        {
                            CartaoCreditoId = lancamento.CartaoCreditoId,
                            TitularidadeId = lancamento.TitularidadeId,
                            PlanoFinanceiroId = lancamento.PlanoFinanceiroId,
                            CentroCustoId = lancamento.CentroCustoId,
                            Descricao = $"{descricaoBase} (Parcela {i}/{numeroParcelas})",
                            DataEmissao = lancamento.DataEmissao,
                            DataVencimentoFatura = lancamento.DataVencimentoFatura.AddMonths(i - 1),
                            Valor = i == 1 ? (valorParcela + resto) : valorParcela
                        };
                        context.LancamentosCartaoCredito.Add(parcela);
                    }

                    if (cartao is not null)
                    {
                        // The card balance grows by the full purchase value at once, not per
                        // installment.
                        cartao.SaldoAtual += lancamento.Valor;
                    }
                }
            }
            else
            {
                // AsNoTracking keeps this stored copy out of the tracker, so Update on the
                // incoming entity with the same key does not clash with it.
                var original = await context.LancamentosCartaoCredito
                    .AsNoTracking()
                    .FirstOrDefaultAsync(l => l.Id == lancamento.Id);

                // The balance moves by the difference between the stored and new values. For
                // example, 80 changed to 100 adds 20.
                // When the charge moves to another card, the old card loses the stored value and
                // the new card gains the new value.
                if (original != null && original.CartaoCreditoId != lancamento.CartaoCreditoId)
                {
                    var cartaoAnterior = await context.CartoesCredito.FindAsync(original.CartaoCreditoId);
                    if (cartaoAnterior != null)
                    {
                        cartaoAnterior.SaldoAtual -= original.Valor;
                    }
                    if (cartao != null)
                    {
                        cartao.SaldoAtual += lancamento.Valor;
                    }
                }
                else if (original != null && cartao != null)
                {
                    cartao.SaldoAtual -= original.Valor;
                    cartao.SaldoAtual += lancamento.Valor;
                }

                // Update marks every column as changed, so the incoming object must carry all its
                // fields, not only the edited ones.
                context.Update(lancamento);
            }

            if (cartao is not null)
            {
                context.Update(cartao);
            }

            await context.SaveChangesAsync();
        }

        public async Task RemoverAsync(LancamentoCartaoCredito lancamento)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // The balance drops by the value carried on the passed object, not by a value reread
            // from the database.
            var cartao = await context.CartoesCredito.FindAsync(lancamento.CartaoCreditoId);
            if (cartao is not null)
            {
                cartao.SaldoAtual -= lancamento.Valor;
                context.Update(cartao);
            }

            // The entry comes from a query that loaded its card; that copy would clash with the
            // card tracked above, so only the keys are attached.
            lancamento.CartaoCredito = null!;
            context.LancamentosCartaoCredito.Remove(lancamento);
            await context.SaveChangesAsync();
        }

        public async Task FecharFaturaAsync(List<int> lancamentosIds, TituloPagar tituloBase)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // Two saves follow; the transaction makes the title and the charge stamps commit or
            // roll back together.
            await using var tx = await context.Database.BeginTransactionAsync();

            // Ids with no matching charge are skipped; an empty result throws.
            var lancamentos = await context.LancamentosCartaoCredito
                .Where(l => lancamentosIds.Contains(l.Id))
                .ToListAsync();

            if (!lancamentos.Any())
                throw new InvalidOperationException("Nenhum lançamento encontrado para gerar a fatura.");

            decimal totalFatura = lancamentos.Sum(l => l.Valor);

            tituloBase.ValorBruto = totalFatura;
            tituloBase.ValorLiquido = totalFatura;

            // Charges are grouped per cost center here and per plan below; each share's percent is
            // its value over the total, rounded to two places on its own, so 100 of 300 gives
            // 33.33. A total of zero makes this division throw.
            var gruposCentroCusto = lancamentos.GroupBy(l => l.CentroCustoId);
            tituloBase.RateiosCentrosCusto = new List<RateioCentroCustoPagar>();
            foreach (var grupo in gruposCentroCusto)
            {
                decimal valorGrupo = grupo.Sum(l => l.Valor);
                tituloBase.RateiosCentrosCusto.Add(new RateioCentroCustoPagar
                {
                    CentroCustoId = grupo.Key,
                    Valor = valorGrupo,
                    Percentual = Math.Round((valorGrupo / totalFatura) * 100m, 2)
                });
            }

            var gruposPlano = lancamentos.GroupBy(l => l.PlanoFinanceiroId);
            tituloBase.RateiosPlanos = new List<RateioPlanoPagar>();
            foreach (var grupo in gruposPlano)
            {
                decimal valorGrupo = grupo.Sum(l => l.Valor);
                tituloBase.RateiosPlanos.Add(new RateioPlanoPagar
                {
                    PlanoFinanceiroId = grupo.Key,
                    Valor = valorGrupo,
                    Percentual = Math.Round((valorGrupo / totalFatura) * 100m, 2)
                });
            }

            tituloBase.Parcelas = new List<ParcelaTituloPagar>();
            // A count of zero or less becomes one. Installments get the rounded even share and the
            // last takes what remains, so 100 in 3 gives 33.33, 33.33 and 33.34.
            int numParcelas = tituloBase.NumeroParcelas <= 0 ? 1 : tituloBase.NumeroParcelas;
            decimal valorParcela = Math.Round(tituloBase.ValorLiquido / numParcelas, 2);
            decimal acumulado = 0;
            for (int i = 1; i <= numParcelas; i++)
            {
                decimal vp = valorParcela;
                if (i == numParcelas)
                {
                    vp = tituloBase.ValorLiquido - acumulado;
                }
                else
                {
                    acumulado += vp;
                }

                // Due dates step one month from DataPrimeiroVencimento; without it every
                // installment is due today.
                tituloBase.Parcelas.Add(new ParcelaTituloPagar
                {
                    NumeroParcela = i,
                    DataVencimento = tituloBase.DataPrimeiroVencimento?.AddMonths(i - 1) ?? DateTime.Today,
                    ValorParcela = vp,
                    ValorLiquidoIncremental = vp,
                    Quitada = false
                });
            }

            // Navigations are cleared so only the foreign keys are saved and Add does not insert
            // the related objects as new rows.
            tituloBase.Credor = null!;
            tituloBase.Documento = null!;
            tituloBase.Titularidade = null!;

            context.TitulosPagar.Add(tituloBase);
            // This first save makes the database assign tituloBase.Id, which the charges need
            // next.
            await context.SaveChangesAsync();

            foreach (var lanc in lancamentos)
            {
                // The charges were loaded tracked by this context, so setting the field is enough
                // for the second save to write it.
                lanc.TituloPagarGeradoId = tituloBase.Id;
            }
            await context.SaveChangesAsync();

            await tx.CommitAsync();
        }
    }
}
