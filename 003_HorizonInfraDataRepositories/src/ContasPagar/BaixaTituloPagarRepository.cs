/*
 * Lists open payable installments and records or reverses their settlements, using a fresh EF Core
 * context from the factory on each call. BuscarParcelasAbertasAsync narrows the unsettled
 * installments with optional filters. EfetuarBaixaAsync validates the chosen accounts and creates
 * one settlement per installment. It then marks each installment settled and moves account
 * balances according to the settlement type, all in one SaveChanges. ExcluirBaixaAsync undoes
 * those balance movements inside a transaction and reopens the installment when it has no
 * settlement left. The methods share no state besides the factory, so entities they return outlive
 * the context that loaded them.
 */
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Enuns;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.ContasPagar;

public class BaixaTituloPagarRepository(IDbContextFactory<AppDbContext> dbContextFactory) : IBaixaTituloPagarRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory = dbContextFactory;

    /// <summary>
    /// Filters are combined with AND. A null or non-positive id, a blank code and a null date each
    /// leave their filter off, so a call with no arguments returns every unsettled installment.
    /// </summary>
    public async Task<List<ParcelaTituloPagar>> BuscarParcelasAbertasAsync(
        int? credorId,
        int? documentoId,
        int? titularidadeId,
        string? numeroTitulo,
        DateTime? dataInicio,
        DateTime? dataFim,
        TipoForma? formaPagamento = null,
        bool somenteSemForma = false)
    {
        // Related entities are loaded through Include before the context is disposed, because lazy
        // loading after this method returns has no context to use.
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        var query = context.ParcelasTitulosPagar
            .Include(p => p.TituloPagar)
                .ThenInclude(t => t.Credor)
            .Include(p => p.TituloPagar)
                .ThenInclude(t => t.Documento)
            .Include(p => p.TituloPagar)
                .ThenInclude(t => t.Titularidade)
            .Include(p => p.FormasPagamento)
            .Where(p => !p.Quitada)
            .AsQueryable();
 
        if (credorId.HasValue && credorId.Value > 0)
            query = query.Where(p => p.TituloPagar.CredorId == credorId.Value);
 
        if (documentoId.HasValue && documentoId.Value > 0)
            query = query.Where(p => p.TituloPagar.DocumentoId == documentoId.Value);
 
        if (titularidadeId.HasValue && titularidadeId.Value > 0)
            query = query.Where(p => p.TituloPagar.TitularidadeId == titularidadeId.Value);
 
        // Both sides are lowercased, so the match is case-insensitive and by substring: "ab"
        // matches a code "TAB-12".
        if (!string.IsNullOrWhiteSpace(numeroTitulo))
            query = query.Where(p => p.TituloPagar.Codigo.ToLower().Contains(numeroTitulo.ToLower()));
 
        if (dataInicio.HasValue)
            query = query.Where(p => p.DataVencimento >= dataInicio.Value);
 
        if (dataFim.HasValue)
            query = query.Where(p => p.DataVencimento <= dataFim.Value);
 
        // somenteSemForma takes precedence, and formaPagamento is ignored whenever it is true.
        if (somenteSemForma)
        {
            // Sem nenhuma forma de pagamento definida
            query = query.Where(p => !p.FormasPagamento.Any());
        }
        else if (formaPagamento.HasValue)
        {
            // Possui ao menos UMA FormaPagamentoParcelaPagar com o tipo informado
            var tipo = formaPagamento.Value;
            query = query.Where(p =>
                p.FormasPagamento.Any(f => f.Tipo == tipo));
        }
 
        // Results are sorted by due date, earliest first.
        return await query.OrderBy(p => p.DataVencimento).ToListAsync();
    }

    /// <summary>
    /// Every check runs before anything is saved, so a thrown exception leaves the database
    /// untouched.
    /// </summary>
    public async Task EfetuarBaixaAsync(
        List<int> parcelasIds,
        TipoBaixaPagar tipoBaixa,
        DateTime dataBaixa,
        int? contaCaixaId,
        int? contaBancoId,
        string? observacao)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        // Installments that are already settled drop out here, and the count check below catches
        // them.
        var parcelas = await context.ParcelasTitulosPagar
            .Include(p => p.TituloPagar)
                .ThenInclude(t => t.Titularidade)
            .Where(p => parcelasIds.Contains(p.Id) && !p.Quitada)
            .ToListAsync();

        // An empty id list returns without writing anything, although the query above has already
        // run.
        if (!parcelasIds.Any())
            return;

        // Distinct keeps repeated ids from failing the check. For example, ids [5,5,7] count as 2,
        // so if 7 is settled only one row loads and the call throws.
        if (parcelas.Count != parcelasIds.Distinct().Count())
            throw new InvalidOperationException("Uma ou mais parcelas já foram baixadas ou não existem mais. Atualize a tela e tente novamente.");

        // 1. Recupera e valida as contas selecionadas.
        ContaCaixa? contaCaixa = null;
        ContaBanco? contaBanco = null;

        // A null or non-positive id leaves the account null, which later code treats as no account
        // selected.
        if (contaCaixaId.HasValue && contaCaixaId.Value > 0)
            contaCaixa = await context.ContasCaixas.FindAsync(contaCaixaId.Value);

        if (contaBancoId.HasValue && contaBancoId.Value > 0)
            contaBanco = await context.ContasBanco.FindAsync(contaBancoId.Value);

        // Defesa em profundidade: nunca gravar um enum fora do domínio
        // (o JSON pode enviar um número inválido ao enum estrito).
        if (!Enum.IsDefined(typeof(TipoBaixaPagar), tipoBaixa))
            throw new InvalidOperationException($"Tipo de baixa inválido: '{tipoBaixa}'.");

        // Nunca gravar a baixa com status silenciosamente sem conta selecionada.
        if (contaCaixaId is > 0 && contaCaixa == null)
            throw new InvalidOperationException("A conta caixa selecionada não foi encontrada.");

        if (contaBancoId is > 0 && contaBanco == null)
            throw new InvalidOperationException("A conta bancária selecionada não foi encontrada.");

        // Only Cancelamento may go ahead with no account selected.
        if (tipoBaixa != TipoBaixaPagar.Cancelamento && contaCaixa == null && contaBanco == null)
            throw new InvalidOperationException("Selecione a conta caixa ou a conta bancária da baixa.");

        // Devoluções e cancelamentos precisam da conta de caixa da titularidade
        // já existente — nunca criada automaticamente na baixa.
        if (tipoBaixa != TipoBaixaPagar.Pagamento)
        {
            // Every type other than Pagamento and Adiantamento is checked against the CNC- prefix.
            var prefixo = tipoBaixa == TipoBaixaPagar.Adiantamento ? "ABT-" : "CNC-";

            // All titularidades are checked before any entity is changed, with one query per
            // distinct titularidade.
            foreach (var grupo in parcelas.GroupBy(p => p.TituloPagar.TitularidadeId))
            {
                var existeConta = await context.ContasCaixas.AnyAsync(c =>
                    c.TitularidadeId == grupo.Key &&
                    c.NumeroConta.StartsWith(prefixo));

                if (!existeConta)
                {
                    // If the titularidade was not loaded, its id is used in the message instead,
                    // for example "#12".
                    var titular = grupo.First().TituloPagar.Titularidade?.Nome
                                  ?? $"#{grupo.Key}";

                    throw new InvalidOperationException(
                        $"A titularidade '{titular}' não possui uma conta com número iniciado em" +
                        $" '{prefixo}'. Cadastre-a antes de continuar.");
                }
            }
        }

        foreach (var parcela in parcelas)
        {
            var titulo = parcela.TituloPagar;

            // Proporção desta parcela no título, para ratear o bruto.
            var proporcao = titulo.ValorLiquido > 0
                ? parcela.ValorParcela / titulo.ValorLiquido
                : 0m;

            // The gross amount is prorated from the installment's share of the net. With a net of
            // 1000, an installment of 250 and a gross of 1200, the share is 0.25 and the gross is
            // 300.00. Math.Round on decimal rounds half to even, and a title with a net of zero
            // gets a gross of 0.
            var valorBruto = Math.Round(titulo.ValorBruto * proporcao, 2);
            // The net amount comes from the installment's current net value, not from the
            // proration.
            var valorLiquido = parcela.ValorLiquidoAtual;

            // The type is stored as the enum member name, and ExcluirBaixaAsync matches on that
            // same string. Renaming a member would therefore stop older rows from being reversed.
            var baixa = new BaixaTituloPagar
            {
                ParcelaTituloPagarId = parcela.Id,
                TipoBaixa = tipoBaixa.ToString(),
                DataBaixa = dataBaixa,
                ValorLiquido = valorLiquido,
                ValorBruto = valorBruto,
                ContaCaixaId = contaCaixaId > 0 ? contaCaixaId : null,
                ContaBancoId = contaBancoId > 0 ? contaBancoId : null,
                Observacao = observacao
            };

            context.BaixasTitulosPagar.Add(baixa);

            // Update marks the whole installment as modified, not only Quitada.
            parcela.Quitada = true;
            context.Update(parcela);

            if (tipoBaixa == TipoBaixaPagar.Pagamento)
            {
                // Débito na conta escolhida pelo usuário.
                if (contaCaixa != null)
                {
                    // When both accounts are selected, only the cash account is debited, yet the
                    // settlement still records both ids.
                    contaCaixa.SaldoAtual -= baixa.ValorLiquido;
                    context.Update(contaCaixa);
                }
                else if (contaBanco != null)
                {
                    contaBanco.SaldoAtual -= baixa.ValorLiquido;
                    context.Update(contaBanco);
                }
            }
            else if (tipoBaixa == TipoBaixaPagar.Adiantamento)
            {
                // Débito na conta escolhida. Crédito na ABT e registro do credor adiantado.
                if (contaCaixa != null)
                {
                    contaCaixa.SaldoAtual -= baixa.ValorLiquido;
                    context.Update(contaCaixa);
                }
                else if (contaBanco != null)
                {
                    contaBanco.SaldoAtual -= baixa.ValorLiquido;
                    context.Update(contaBanco);
                }

                // This does not use OrderBy, so if a titularidade has several ABT- accounts,
                // whichever row the database returns first is credited. A missing account is
                // skipped silently.
                var contaAbt = await context.ContasCaixas.FirstOrDefaultAsync(c =>
                    c.TitularidadeId == titulo.TitularidadeId && c.NumeroConta.StartsWith("ABT-"));

                if (contaAbt != null)
                {
                    contaAbt.SaldoAtual += baixa.ValorLiquido;
                    context.Update(contaAbt);
                }

                // ExcluirBaixaAsync finds this record by credor, titularidade, amount and date,
                // not by id, so those four values must stay equal to the settlement's.
                var adiantamento = new CredorAdiantado
                {
                    CredorId = titulo.CredorId,
                    TitularidadeId = titulo.TitularidadeId,
                    ValorCredito = baixa.ValorLiquido,
                    DataRegistro = dataBaixa,
                    Observacao = $"Adiantamento ref. Título {titulo.Codigo} (Parcela {parcela.NumeroParcela})"
                };

                context.CredoresAdiantados.Add(adiantamento);
            }
            else if (tipoBaixa == TipoBaixaPagar.Cancelamento)
            {
                // A cancellation debits no selected account. Only the titularidade's CNC account
                // is debited.
                var contaCnc = await context.ContasCaixas.FirstOrDefaultAsync(c =>
                    c.TitularidadeId == titulo.TitularidadeId && c.NumeroConta.StartsWith("CNC-"));

                if (contaCnc != null)
                {
                    contaCnc.SaldoAtual -= baixa.ValorLiquido;
                    context.Update(contaCnc);

                    // O registro da baixa passa a apontar a CNC, não a conta da baixa.
                    baixa.ContaCaixaId = contaCnc.Id;
                    // The bank id is cleared so that the reversal's caixa-then-banco branch never
                    // touches the originally selected account. Cancellation reversal only touches
                    // CNC anyway.
                    baixa.ContaBancoId = null;
                }
            }
        }

        // Every settlement, installment and balance change from the loop is written in this single
        // save.
        await context.SaveChangesAsync();
    }

    public async Task<TituloPagar?> ObterTituloParaEdicaoAsync(int tituloPagarId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        
        var parcelas = await context.ParcelasTitulosPagar
            .Include(p => p.TituloPagar)
                .ThenInclude(t => t.Credor)
            .Include(p => p.TituloPagar)
                .ThenInclude(t => t.Documento)
            .Include(p => p.TituloPagar)
                .ThenInclude(t => t.Titularidade)
            .Include(p => p.FormasPagamento)
            .Where(p => p.TituloPagarId == tituloPagarId && !p.Quitada)
            .ToListAsync();

        // Returns null when the title does not exist or has no open installments, because the
        // title is reached only through an unsettled installment.
        return parcelas.FirstOrDefault()?.TituloPagar;
    }

    /// <summary>
    /// The reversal follows EfetuarBaixaAsync's rules in reverse, so the two methods must be
    /// changed together.
    /// </summary>
    public async Task ExcluirBaixaAsync(int baixaId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        // Baixas podem ser desfeitas atomicamente: se qualquer operação falhar
        // (ex.: o DELETE lança algo inesperado), a transação não é confirmada
        // e NENHUM dos UPDATEs (estorno/CNC/ABT/parcela) chega a ser gravado,
        // em vez de ficar metade aplicada e metade não.
        await using var transaction = await context.Database.BeginTransactionAsync();

        var baixa = await context.BaixasTitulosPagar
            .Include(b => b.Parcela)
                .ThenInclude(p => p.TituloPagar)
            .Include(b => b.ContaCaixa)
            .Include(b => b.ContaBanco)
            .FirstOrDefaultAsync(b => b.Id == baixaId);

        if (baixa == null)
            throw new InvalidOperationException("Baixa não encontrada.");

        // Bloqueia estorno de baixa já conciliada (caixa/banco)
        var jaConciliado = await context.LancamentosConciliados.AnyAsync(
            l => (int)l.Origem == 2 && l.OrigemId == baixaId);

        if (jaConciliado)
            throw new InvalidOperationException(
                "Não é possível excluir esta baixa porque ela já possui uma conciliação bancária/caixa registrada. Desfaça a conciliação primeiro.");

        if (baixa.TipoBaixa == TipoBaixaPagar.Pagamento.ToString() ||
            baixa.TipoBaixa == TipoBaixaPagar.Adiantamento.ToString())
        {
            // Cash is credited in preference to bank, the same order in which EfetuarBaixaAsync
            // debited them.
            if (baixa.ContaCaixa != null)
            {
                baixa.ContaCaixa.SaldoAtual += baixa.ValorLiquido;
                context.Update(baixa.ContaCaixa);
            }
            else if (baixa.ContaBanco != null)
            {
                baixa.ContaBanco.SaldoAtual += baixa.ValorLiquido;
                context.Update(baixa.ContaBanco);
            }

            if (baixa.TipoBaixa == TipoBaixaPagar.Adiantamento.ToString())
            {
                // As in EfetuarBaixaAsync, when several ABT- accounts exist, the first row
                // returned is debited, and none at all means no change.
                var contaAbt = await context.ContasCaixas.FirstOrDefaultAsync(c =>
                    c.TitularidadeId == baixa.Parcela.TituloPagar.TitularidadeId &&
                    c.NumeroConta.StartsWith("ABT-"));

                if (contaAbt != null)
                {
                    contaAbt.SaldoAtual -= baixa.ValorLiquido;
                    context.Update(contaAbt);
                }

                // Remove o adiantamento gerado por esta baixa de devolução
                var adiantamento = await context.CredoresAdiantados.FirstOrDefaultAsync(c =>
                    c.CredorId == baixa.Parcela.TituloPagar.CredorId &&
                    c.TitularidadeId == baixa.Parcela.TituloPagar.TitularidadeId &&
                    c.ValorCredito == baixa.ValorLiquido &&
                    c.DataRegistro == baixa.DataBaixa);

                // If two advances share credor, titularidade, amount and date, only the first one
                // found is removed.
                if (adiantamento != null)
                    context.CredoresAdiantados.Remove(adiantamento);
            }
        }
        else if (baixa.TipoBaixa == TipoBaixaPagar.Cancelamento.ToString())
        {
            // Estorna a conta CNC da titularidade.
            var contaCnc = await context.ContasCaixas.FirstOrDefaultAsync(c =>
                c.TitularidadeId == baixa.Parcela.TituloPagar.TitularidadeId &&
                c.NumeroConta.StartsWith("CNC-"));

            // This reverses the CNC debit. Because a cancellation moved no other account, no other
            // account is touched here.
            if (contaCnc != null)
            {
                contaCnc.SaldoAtual += baixa.ValorLiquido;
                context.Update(contaCnc);
            }
        }

        // The delete must be saved first so that the query below no longer counts this settlement.
        context.BaixasTitulosPagar.Remove(baixa);
        await context.SaveChangesAsync();

        // Se não restou nenhuma baixa para esta parcela, ela volta a ficar em aberto.
        var restaOutraBaixa = await context.BaixasTitulosPagar
            .AnyAsync(b => b.ParcelaTituloPagarId == baixa.ParcelaTituloPagarId);

        // The installment reopens only when no settlement at all remains. An example is a deleted
        // settlement that was its last.
        if (!restaOutraBaixa)
        {
            baixa.Parcela.Quitada = false;
            context.Update(baixa.Parcela);
            await context.SaveChangesAsync();
        }

        // Both saves become permanent only here. An exception before this point disposes the
        // transaction without committing, and neither save is kept.
        await transaction.CommitAsync();
    }
}
