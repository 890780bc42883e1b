/*
 * Reads and settles receivable instalments (parcelas) and reverses those settlements (baixas),
 * moving the balances of cash accounts, bank accounts and per-holder accounts whose numbers start
 * with ABT- or CNC-. Every public method opens its own short-lived context from the factory, so
 * nothing is tracked or shared between calls. EfetuarBaixaAsync validates the whole batch first,
 * then stages the records and balance changes and writes them with one SaveChangesAsync.
 * ExcluirBaixaAsync undoes one baixa inside an explicit transaction, mirroring the balance moves
 * made for its type, and reopens the parcel when no other baixa remains for it.
 */
using Horizon.Application.Interfaces.Repositories.ContasReceber;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Enuns;
using Microsoft.EntityFrameworkCore;
using System;

namespace Horizon.Infra.Data.Repositories.ContasReceber
{
    public class BaixaTituloReceberRepository : IBaixaTituloReceberRepository
    {
        /// <summary>
        /// Factory for creating a fresh AppDbContext per operation; this repository never keeps a
        /// context between calls.
        /// </summary>
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public BaixaTituloReceberRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<ParcelaTituloReceber>> BuscarParcelasAbertasAsync(
            int? clienteId,
            int? documentoId,
            int? titularidadeId,
            string numeroTitulo,
            DateTime? dataInicio,
            DateTime? dataFim,
            TipoForma? formaRecebimento = null,
            bool somenteSemForma = false)
        {
            // Awaiting the disposal means the returned parcels, with their eagerly loaded title,
            // client, document, holder and payment forms, are detached once the method ends.
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var query = context.ParcelasTitulosReceber
                .Include(p => p.TituloReceber)
                    .ThenInclude(t => t.Cliente)
                .Include(p => p.TituloReceber)
                    .ThenInclude(t => t.Documento)
                .Include(p => p.TituloReceber)
                    .ThenInclude(t => t.Titularidade)
                .Include(p => p.FormasRecebimento)
                .Where(p => !p.Quitada);

            // Ids of zero or below count as no filter, the same as null.
            if (clienteId.HasValue && clienteId.Value > 0)
                query = query.Where(p => p.TituloReceber.ClienteId == clienteId.Value);

            if (documentoId.HasValue && documentoId.Value > 0)
                query = query.Where(p => p.TituloReceber.DocumentoId == documentoId.Value);

            if (titularidadeId.HasValue && titularidadeId.Value > 0)
                query = query.Where(p => p.TituloReceber.TitularidadeId == titularidadeId.Value);

            // Both sides are lowercased, so the title code match is case-insensitive and partial:
            // "ab1" matches a code such as "XAB12".
            if (!string.IsNullOrWhiteSpace(numeroTitulo))
                query = query.Where(p => p.TituloReceber.Codigo.ToLower().Contains(numeroTitulo.ToLower()));

            // Both date bounds are inclusive, and either one can be given alone.
            if (dataInicio.HasValue)
                query = query.Where(p => p.DataVencimento >= dataInicio.Value);
            
            if (dataFim.HasValue)
                query = query.Where(p => p.DataVencimento <= dataFim.Value);

            // somenteSemForma takes priority: when it is true, formaRecebimento is ignored and
            // only parcels with no payment form at all are returned.
            if (somenteSemForma)
                query = query.Where(p => !p.FormasRecebimento.Any());
            else if (formaRecebimento.HasValue)
            {
                var tipo = formaRecebimento.Value;
                // A parcel matches if any of its payment forms has this type; the stored Tipo is
                // cast to TipoForma for the comparison.
                query = query.Where(p => p.FormasRecebimento.Any(f => (TipoForma)f.Tipo == tipo));
            }

            return await query.OrderBy(p => p.DataVencimento).ToListAsync();
        }

        public async Task EfetuarBaixaAsync(
            List<int> parcelasIds,
            TipoBaixaReceber tipoBaixa,
            DateTime dataBaixa,
            int? contaCaixaId,
            int? contaBancoId,
            string observacao)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // Only parcels that are still open are loaded, so an id that is already settled or was
            // deleted is silently left out here and then caught by the count check below.
            var parcelas = await context.ParcelasTitulosReceber
                .Include(p => p.TituloReceber)
                    .ThenInclude(t => t.Titularidade)
                .Where(p => parcelasIds.Contains(p.Id) && !p.Quitada)
                .ToListAsync();

            // An empty id list returns without any change, although the query above has already
            // run.
            if (!parcelasIds.Any())
                return;

            // Bloqueio de dupla baixa
            if (parcelas.Count != parcelasIds.Distinct().Count())
                throw new InvalidOperationException("Uma ou mais parcelas já foram baixadas ou não existem mais. Atualize a tela e tente novamente.");

            // Both accounts are loaded into this context, so when several parcels credit the same
            // account the increments add up on one tracked entity.
            ContaCaixa? contaCaixa = null;
            ContaBanco? contaBanco = null;

            if (contaCaixaId.HasValue && contaCaixaId.Value > 0)
                contaCaixa = await context.ContasCaixas.FindAsync(contaCaixaId.Value);

            if (contaBancoId.HasValue && contaBancoId.Value > 0)
                contaBanco = await context.ContasBanco.FindAsync(contaBancoId.Value);

            // Valida tipo de baixa
            if (!Enum.IsDefined(tipoBaixa))
                throw new InvalidOperationException($"Tipo de baixa inválido: '{tipoBaixa}'.");

            // Valida conta selecionada em baixas que exigem
            if (contaCaixaId is { } cxId && cxId > 0 && contaCaixa is null)
                throw new InvalidOperationException("A conta caixa selecionada não foi encontrada.");
            // An id that is given but not found is an error, while a null or non-positive id
            // simply means no account of that kind.
            if (contaBancoId is { } bcId && bcId > 0 && contaBanco is null)
                throw new InvalidOperationException("A conta bancária selecionada não foi encontrada.");
            // Cancelamento needs no cash or bank account, because its baixa is repointed to the
            // holder's CNC- account below.
            if (tipoBaixa != TipoBaixaReceber.Cancelamento && contaCaixa is null && contaBanco is null)
                throw new InvalidOperationException("Selecione a conta caixa ou a conta bancária da baixa.");

            // Para Abatimento/Encontro: valida se as contas específicas ABT/CNC existem
            if (tipoBaixa != TipoBaixaReceber.Recebimento)
            {
                // Any type other than Adiantamento checks the CNC- prefix. Every holder is checked
                // before any change, so a missing account rejects the whole batch.
                var prefixo = tipoBaixa == TipoBaixaReceber.Adiantamento ? "ABT-" : "CNC-";
                // Parcels are grouped by their title's holder, so each holder's account is checked
                // once. For example, parcels from holders 4 and 7 run two AnyAsync queries.
                foreach (var grupo in parcelas.GroupBy(p => p.TituloReceber.TitularidadeId))
                {
                    var temConta = await context.ContasCaixas.AnyAsync(c =>
                        c.TitularidadeId == grupo.Key && c.NumeroConta.StartsWith(prefixo));
                    if (!temConta)
                    {
                        // Falls back to "#4" style text when the holder's navigation is null.
                        var titNome = grupo.First().TituloReceber.Titularidade?.Nome ?? $"#{grupo.Key}";
                        throw new InvalidOperationException(
                            $"A titularidade '{titNome}' não possui uma conta com número iniciado em '{prefixo}'. Cadastre-a antes de continuar.");
                    }
                }
            }

            // No validation remains past this point; the loop only stages changes, and nothing
            // reaches the database until the single save at the end.
            foreach (var parcela in parcelas)
            {
                var titulo = parcela.TituloReceber;

                // The parcel's share of the title's net value is used to prorate the gross value.
                // For example, a parcel of 250 on a net title of 1000 gives 0.25, and a gross
                // title of 1100 gives 275.00 gross settled. A net title of zero or below makes the
                // gross value 0.
                var percentualParcela = titulo.ValorLiquido > 0 
                    ? parcela.ValorParcela / titulo.ValorLiquido
                    : 0;

                var valorBrutoBaixado = Math.Round(titulo.ValorBruto * percentualParcela, 2);
                // The net value recorded and moved between accounts is the parcel's current net
                // value, not the prorated figure.
                var valorLiquidoBaixado = parcela.ValorLiquidoAtual;

                // TipoBaixa is stored as the enum's name string, which ExcluirBaixaAsync later
                // compares against.
                var baixa = new BaixaTituloReceber
                {
                    ParcelaTituloReceberId = parcela.Id,
                    TipoBaixa = tipoBaixa.ToString(),
                    DataBaixa = dataBaixa,
                    ValorLiquido = valorLiquidoBaixado,
                    ValorBruto = valorBrutoBaixado,
                    ContaCaixaId = contaCaixaId > 0 ? contaCaixaId : null,
                    ContaBancoId = contaBancoId > 0 ? contaBancoId : null,
                    Observacao = observacao
                };

                context.BaixasTitulosReceber.Add(baixa);

                // Marca a parcela como quitada
                parcela.Quitada = true;
                // Marking the parcel settled in the same save means it drops out of the
                // open-parcel queries and cannot be settled again.
                context.Update(parcela);

                // Lógica financeira específica por tipo de baixa
                if (tipoBaixa == TipoBaixaReceber.Recebimento)
                {
                    // Movimenta saldo da conta
                    if (contaCaixa != null)
                    {
                        // When both accounts were selected, only the cash account is credited,
                        // even though the baixa stores both ids.
                        contaCaixa.SaldoAtual += baixa.ValorLiquido;
                        context.Update(contaCaixa);
                    }
                    else if (contaBanco != null)
                    {
                        contaBanco.SaldoAtual += baixa.ValorLiquido;
                        context.Update(contaBanco);
                    }
                }
                else if (tipoBaixa == TipoBaixaReceber.Adiantamento)
                {
                    if (contaCaixa != null)
                    {
                        contaCaixa.SaldoAtual += baixa.ValorLiquido;
                        context.Update(contaCaixa);
                    }
                    else if (contaBanco != null)
                    {
                        contaBanco.SaldoAtual += baixa.ValorLiquido;
                        context.Update(contaBanco);
                    }

                    // The ABT- account was checked before the loop, so the null test only matters
                    // if the account disappeared between the queries.
                    var contaAbt = await context.ContasCaixas.FirstOrDefaultAsync(c =>
                        c.TitularidadeId == titulo.TitularidadeId && c.NumeroConta.StartsWith("ABT-"));

                    if (contaAbt != null)
                    {
                        contaAbt.SaldoAtual -= baixa.ValorLiquido;
                        context.Update(contaAbt);
                    }

                    // This credit row is found again in ExcluirBaixaAsync by client, holder, value
                    // and date, since the baixa stores no link to it.
                    var adiantamento = new ClienteAdiantado
                    {
                        ClienteId = titulo.ClienteId,
                        TitularidadeId = titulo.TitularidadeId,
                        ValorCredito = baixa.ValorLiquido,
                        DataRegistro = dataBaixa,
                        Observacao = $"Adiantamento ref. Título {titulo.Codigo} (Parcela {parcela.NumeroParcela})"
                    };
                    context.ClientesAdiantados.Add(adiantamento);
                }
                else if (tipoBaixa == TipoBaixaReceber.Cancelamento)
                {
                    // Movimenta conta CNC (caixa de encontro de conta)
                    var contaCnc = await context.ContasCaixas.FirstOrDefaultAsync(c =>
                        c.TitularidadeId == titulo.TitularidadeId && c.NumeroConta.StartsWith("CNC-"));

                    // The baixa's selected accounts are overwritten with the CNC- account, so a
                    // Cancelamento ends up pointing only at that cash account. Its balance is
                    // debited without crediting any chosen account. Any other defined type only
                    // records the baixa and marks the parcel.
                    if (contaCnc != null)
                    {
                        contaCnc.SaldoAtual -= baixa.ValorLiquido;
                        context.Update(contaCnc);

                        // Aponta a baixa para a conta caixa de encontro
                        baixa.ContaCaixaId = contaCnc.Id;
                        baixa.ContaBancoId = null;
                    }
                }
            }

            // Every baixa, parcel update, balance change and credit row in the batch is written by
            // this single call.
            await context.SaveChangesAsync();
        }

        public async Task<TituloReceber?> ObterTituloParaEdicaoAsync(int tituloReceberId)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // Only open parcels are queried, so a title whose parcels are all settled returns
            // null, as does an unknown id.
            var parcelasDoTitulo = await context.ParcelasTitulosReceber
                .Include(p => p.TituloReceber)
                    .ThenInclude(t => t.Cliente)
                .Include(p => p.TituloReceber)
                    .ThenInclude(t => t.Documento)
                .Include(p => p.TituloReceber)
                    .ThenInclude(t => t.Titularidade)
                .Include(p => p.FormasRecebimento)
                .Where(p => p.TituloReceberId == tituloReceberId && !p.Quitada)
                .ToListAsync();

            // Every parcel loaded here belongs to the same title, so the first one's navigation is
            // enough.
            return parcelasDoTitulo.FirstOrDefault()?.TituloReceber;
        }

        public async Task ExcluirBaixaAsync(int baixaId)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // Until CommitAsync runs, both saves below can be undone: if any step throws,
            // disposing the uncommitted transaction rolls them back.
            await using var transaction = await context.Database.BeginTransactionAsync();

            var baixa = await context.BaixasTitulosReceber
                .Include(b => b.Parcela)
                    .ThenInclude(p => p.TituloReceber)
                .Include(b => b.ContaCaixa)
                .Include(b => b.ContaBanco)
                .FirstOrDefaultAsync(b => b.Id == baixaId);

            if (baixa == null)
                throw new InvalidOperationException("Baixa não encontrada.");

            // A baixa that has a conciliation entry, matched by origin value 3 and this baixa's
            // id, cannot be removed.
            var temConciliacao = await context.LancamentosConciliados
                .AnyAsync(l => (int)l.Origem == 3 && l.OrigemId == baixaId);

            if (temConciliacao)
                throw new InvalidOperationException("Não é possível excluir esta baixa porque ela já possui uma conciliação bancária/caixa registrada. Desfaça a conciliação primeiro.");

            // Reverte saldo da conta original
            if (baixa.TipoBaixa == TipoBaixaReceber.Recebimento.ToString() ||
                baixa.TipoBaixa == TipoBaixaReceber.Adiantamento.ToString())
            {
                // Reverses the credit that EfetuarBaixaAsync made, in the same cash-before-bank
                // order. A Cancelamento is excluded here because its CNC- account is handled
                // below.
                if (baixa.ContaCaixa != null)
                {
                    baixa.ContaCaixa.SaldoAtual -= baixa.ValorLiquido;
                    context.Update(baixa.ContaCaixa);
                }
                else if (baixa.ContaBanco != null)
                {
                    baixa.ContaBanco.SaldoAtual -= baixa.ValorLiquido;
                    context.Update(baixa.ContaBanco);
                }
            }

            // Reverte lógica financeira de abatimento (devolve saldo da conta ABT e remove adiantamento)
            if (baixa.TipoBaixa == TipoBaixaReceber.Adiantamento.ToString())
            {
                var contaAbt = await context.ContasCaixas.FirstOrDefaultAsync(c =>
                    c.TitularidadeId == baixa.Parcela.TituloReceber.TitularidadeId &&
                    c.NumeroConta.StartsWith("ABT-"));

                if (contaAbt != null)
                {
                    contaAbt.SaldoAtual += baixa.ValorLiquido;
                    context.Update(contaAbt);
                }

                // Finds the credit row by matching values rather than by a key. If several rows
                // match, only the first one found is removed; if none match, the removal is
                // skipped.
                var adiantamento = await context.ClientesAdiantados.FirstOrDefaultAsync(c =>
                    c.ClienteId == baixa.Parcela.TituloReceber.ClienteId &&
                    c.TitularidadeId == baixa.Parcela.TituloReceber.TitularidadeId &&
                    c.ValorCredito == baixa.ValorLiquido &&
                    c.DataRegistro == baixa.DataBaixa);

                if (adiantamento != null)
                {
                    context.ClientesAdiantados.Remove(adiantamento);
                }
            }
            // Reverte lógica financeira de Nota Fornecedor/Encontro (devolve saldo da conta CNC)
            else if (baixa.TipoBaixa == TipoBaixaReceber.Cancelamento.ToString())
            {
                // Puts back the amount that the Cancelamento debited from the holder's CNC-
                // account.
                var contaCnc = await context.ContasCaixas.FirstOrDefaultAsync(c =>
                    c.TitularidadeId == baixa.Parcela.TituloReceber.TitularidadeId &&
                    c.NumeroConta.StartsWith("CNC-"));

                if (contaCnc != null)
                {
                    contaCnc.SaldoAtual += baixa.ValorLiquido;
                    context.Update(contaCnc);
                }
            }

            context.BaixasTitulosReceber.Remove(baixa);

            // The removal must be saved before the check below, or the query would still count
            // this baixa as existing.
            await context.SaveChangesAsync();

            // Se era a única baixa da parcela, volta a marcar como aberta
            var temOutrasBaixas = await context.BaixasTitulosReceber.AnyAsync(b => b.ParcelaTituloReceberId == baixa.ParcelaTituloReceberId);
            // The parcel becomes open again only when no baixa at all remains for it; otherwise it
            // stays settled.
            if (!temOutrasBaixas)
            {
                baixa.Parcela.Quitada = false;
                context.Update(baixa.Parcela);
                await context.SaveChangesAsync();
            }

            // Commits both saves together.
            await transaction.CommitAsync();
        }
    }
}
