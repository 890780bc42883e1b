/*
 * Builds a reconciliation statement for one bank account or one cash account, then records or
 * removes reconciliation entries for it. The statement draws on four sources: financial movements,
 * payable settlements, receivable settlements and transfers. ObterExtratoAsync drives the flow. It
 * reads the account's opening balance and adds every item dated before the period start to get the
 * previous balance. It then builds the period's items, sorts them, marks those already present in
 * LancamentosConciliados and accumulates a running balance per item. Each public method creates
 * and disposes its own context from the factory, so no context or tracked entities are shared
 * between calls.
 */
using Horizon.Application.Interfaces.Repositories.CaixasBanco;
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Domain.Entities.CaixasBanco;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Enuns;
using Horizon.Infra.Data;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.CaixasBanco;

/// <summary>
/// Repository that computes and persists reconciliation data; all sign conventions are set here:
/// money entering the account is positive, leaving is negative.
/// </summary>
public class ConciliacaoRepository : IConciliacaoRepository
{
    /// <summary>
    /// Factory rather than a single context, so each operation gets a short-lived context and calls
    /// can run independently.
    /// </summary>
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public ConciliacaoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    /// <summary>
    /// Worked example: opening balance 1000 and prior items +200 and -50 give SaldoAnterior 1150.
    /// Period items +100 and -30 then get SaldoAcumulado 1250 and 1220.
    /// </summary>
    public async Task<ResultadoExtratoConciliacao> ObterExtratoAsync(FiltroConciliacao filtro)
    {
        // At least one account is required. When both are set, the bank id wins in the balance and
        // item queries, but the reconciled-entries query below matches either id.
        if (filtro.ContaBancoId == null && filtro.ContaCaixaId == null)
        {
            throw new InvalidOperationException("Selecione uma Conta Banco ou Conta Caixa para conciliar.");
        }

        await using var context = await _dbContextFactory.CreateDbContextAsync();

        var saldoAnterior = await ObterSaldoInicialContaAsync(context, filtro);

        // Prior items have no lower bound and stop before DataInicio (exclusive). Extra filters
        // are off so the previous balance covers the whole account, not just the filtered subset.
        var itensAnteriores = await MontarItensAsync(context, filtro, null, filtro.DataInicio, false);
        saldoAnterior += itensAnteriores.Sum(i => i.Valor);

        // Period items run from DataInicio inclusive to DataFim exclusive, with the extra filters
        // applied; an item dated exactly at DataFim is left out.
        var itens = await MontarItensAsync(context, filtro, filtro.DataInicio, filtro.DataFim);

        // Sorting must happen before the running balance. Ties on date fall back to Numero
        // compared as text, so "MOV-12" sorts before "MOV-9".
        itens = itens.OrderBy(i => i.Data).ThenBy(i => i.Numero).ToList();

        // Loads every reconciled entry of the account regardless of date; matching with items is
        // done in memory.
        var conciliados = await context.LancamentosConciliados
            .Where(l => (filtro.ContaBancoId != null && l.ContaBancoId == filtro.ContaBancoId) ||
                        (filtro.ContaCaixaId != null && l.ContaCaixaId == filtro.ContaCaixaId))
            .ToListAsync();

        foreach (var item in itens)
        {
            // An item counts as reconciled when an entry has the same origin type and origin id;
            // if several match, the first one's Id is kept for later removal.
            var existente = conciliados.FirstOrDefault(c => c.Origem == item.OrigemTipo && c.OrigemId == item.OrigemId);
            if (existente != null)
            {
                item.Conciliado = true;
                item.LancamentoConciliadoId = existente.Id;
            }
        }

        // Accumulation starts from the previous balance, so the last item's SaldoAcumulado is the
        // closing balance of the filtered view.
        decimal acumulado = saldoAnterior;
        foreach (var item in itens)
        {
            acumulado += item.Valor;
            item.SaldoAcumulado = acumulado;
        }

        return new ResultadoExtratoConciliacao { SaldoAnterior = saldoAnterior, Itens = itens };
    }

    /// <summary>
    /// Chooses the bank account when ContaBancoId is set, otherwise the cash account; an id with no
    /// matching row yields 0. The caller must ensure at least one id is present, since
    /// ContaCaixaId.Value is read unchecked.
    /// </summary>
    private async Task<decimal> ObterSaldoInicialContaAsync(AppDbContext context, FiltroConciliacao filtro)
    {
        if (filtro.ContaBancoId != null)
        {
            var conta = await context.ContasBanco.FindAsync(filtro.ContaBancoId.Value);
            return conta?.SaldoInicial ?? 0m;
        }
        else
        {
            var conta = await context.ContasCaixas.FindAsync(filtro.ContaCaixaId!.Value);
            return conta?.SaldoInicial ?? 0m;
        }
    }

    /// <summary>
    /// Collects unsorted items from the four sources using separate queries. dataInicioPiso is
    /// inclusive and dataFimTeto exclusive; a null bound means no limit. aplicarFiltrosAdicionais
    /// enables the titularidade, documento, cost-centre and plan filters.
    /// </summary>
    private async Task<List<ItemExtratoConciliacao>> MontarItensAsync(AppDbContext context, FiltroConciliacao filtro, DateTime? dataInicioPiso = null, DateTime? dataFimTeto = null, bool aplicarFiltrosAdicionais = true)
    {
        var itens = new List<ItemExtratoConciliacao>();

        // Decides which account column every query below compares against.
        bool isBanco = filtro.ContaBancoId != null;

        // 1. Movimentações Financeiras
        var movsQuery = context.MovimentacoesFinanceiras
            .Include(m => m.Titularidade)
            .Include(m => m.Documento)
            .Include(m => m.RateiosPlanos)
            .Include(m => m.RateiosCentrosCusto)
            .Where(m => isBanco ? m.ContaBancoId == filtro.ContaBancoId : m.ContaCaixaId == filtro.ContaCaixaId);

        if (dataInicioPiso.HasValue) movsQuery = movsQuery.Where(m => m.DataMovimentacao >= dataInicioPiso.Value);
        if (dataFimTeto.HasValue) movsQuery = movsQuery.Where(m => m.DataMovimentacao < dataFimTeto.Value);

        // Cost-centre and plan filters keep a movement when any of its allocation rows matches,
        // regardless of percentage.
        if (aplicarFiltrosAdicionais)
        {
            if (filtro.TitularidadeId != null) movsQuery = movsQuery.Where(m => m.TitularidadeId == filtro.TitularidadeId.Value);
            if (filtro.DocumentoId != null) movsQuery = movsQuery.Where(m => m.DocumentoId == filtro.DocumentoId.Value);
            if (filtro.CentroCustoId != null) movsQuery = movsQuery.Where(m => m.RateiosCentrosCusto.Any(r => r.CentroCustoId == filtro.CentroCustoId.Value));
            if (filtro.PlanoFinanceiroId != null) movsQuery = movsQuery.Where(m => m.RateiosPlanos.Any(r => r.PlanoFinanceiroId == filtro.PlanoFinanceiroId.Value));
        }

        var movs = await movsQuery.ToListAsync();
        // Only TipoMovimentacao exactly "Entrada" is an inflow; any other value is treated as an
        // outflow and negated. A missing Documento leaves the description ending in " - ".
        itens.AddRange(movs.Select(m => new ItemExtratoConciliacao
        {
            OrigemTipo = OrigemLancamento.MovimentacaoFinanceira,
            OrigemId = m.Id,
            Numero = $"MOV-{m.Id}",
            Data = m.DataMovimentacao,
            CredorCliente = m.Titularidade?.Nome ?? "",
            Descricao = (m.TipoMovimentacao == "Entrada" ? "Entrada" : "Saída") + " - " + m.Documento?.Nome,
            Valor = m.TipoMovimentacao == "Entrada" ? m.ValorTotal : -m.ValorTotal
        }));

        // 2. Pagamentos
        var baixasPagarQuery = context.BaixasTitulosPagar
            .Include(b => b.Parcela).ThenInclude(p => p.TituloPagar).ThenInclude(t => t.Credor)
            .Include(b => b.Parcela).ThenInclude(p => p.TituloPagar).ThenInclude(t => t.RateiosCentrosCusto)
            .Include(b => b.Parcela).ThenInclude(p => p.TituloPagar).ThenInclude(t => t.RateiosPlanos)
            .Where(b => isBanco ? b.ContaBancoId == filtro.ContaBancoId : b.ContaCaixaId == filtro.ContaCaixaId);

        if (dataInicioPiso.HasValue) baixasPagarQuery = baixasPagarQuery.Where(b => b.DataBaixa >= dataInicioPiso.Value);
        if (dataFimTeto.HasValue) baixasPagarQuery = baixasPagarQuery.Where(b => b.DataBaixa < dataFimTeto.Value);

        // Payable filters are checked on the parent title through the settlement's installment,
        // not on the settlement itself.
        if (aplicarFiltrosAdicionais)
        {
            if (filtro.TitularidadeId != null) baixasPagarQuery = baixasPagarQuery.Where(b => b.Parcela.TituloPagar.TitularidadeId == filtro.TitularidadeId.Value);
            if (filtro.DocumentoId != null) baixasPagarQuery = baixasPagarQuery.Where(b => b.Parcela.TituloPagar.DocumentoId == filtro.DocumentoId.Value);
            if (filtro.CentroCustoId != null) baixasPagarQuery = baixasPagarQuery.Where(b => b.Parcela.TituloPagar.RateiosCentrosCusto.Any(r => r.CentroCustoId == filtro.CentroCustoId.Value));
            if (filtro.PlanoFinanceiroId != null) baixasPagarQuery = baixasPagarQuery.Where(b => b.Parcela.TituloPagar.RateiosPlanos.Any(r => r.PlanoFinanceiroId == filtro.PlanoFinanceiroId.Value));
        }

        var baixasPagar = await baixasPagarQuery.ToListAsync();
        // Numero uses the title code, so settlements of different installments of one title share
        // a Numero; "BXP-" plus the settlement id is used only when no code is loaded. Valor is
        // the net amount, negated as an outflow.
        itens.AddRange(baixasPagar.Select(b => new ItemExtratoConciliacao
        {
            OrigemTipo = OrigemLancamento.BaixaTituloPagar,
            OrigemId = b.Id,
            Numero = b.Parcela?.TituloPagar?.Codigo ?? $"BXP-{b.Id}",
            Data = b.DataBaixa,
            CredorCliente = b.Parcela?.TituloPagar?.Credor?.Nome ?? "",
            Descricao = b.TipoBaixa + " - Título " + b.Parcela?.TituloPagar?.Codigo,
            Valor = -b.ValorLiquido
        }));

        // 3. Recebimentos
        var baixasReceberQuery = context.BaixasTitulosReceber
            .Include(b => b.Parcela).ThenInclude(p => p.TituloReceber).ThenInclude(t => t.Cliente)
            .Include(b => b.Parcela).ThenInclude(p => p.TituloReceber).ThenInclude(t => t.RateiosCentrosCusto)
            .Include(b => b.Parcela).ThenInclude(p => p.TituloReceber).ThenInclude(t => t.RateiosPlanos)
            .Where(b => isBanco ? b.ContaBancoId == filtro.ContaBancoId : b.ContaCaixaId == filtro.ContaCaixaId);

        if (dataInicioPiso.HasValue) baixasReceberQuery = baixasReceberQuery.Where(b => b.DataBaixa >= dataInicioPiso.Value);
        if (dataFimTeto.HasValue) baixasReceberQuery = baixasReceberQuery.Where(b => b.DataBaixa < dataFimTeto.Value);

        if (aplicarFiltrosAdicionais)
        {
            if (filtro.TitularidadeId != null) baixasReceberQuery = baixasReceberQuery.Where(b => b.Parcela.TituloReceber.TitularidadeId == filtro.TitularidadeId.Value);
            if (filtro.DocumentoId != null) baixasReceberQuery = baixasReceberQuery.Where(b => b.Parcela.TituloReceber.DocumentoId == filtro.DocumentoId.Value);
            if (filtro.CentroCustoId != null) baixasReceberQuery = baixasReceberQuery.Where(b => b.Parcela.TituloReceber.RateiosCentrosCusto.Any(r => r.CentroCustoId == filtro.CentroCustoId.Value));
            if (filtro.PlanoFinanceiroId != null) baixasReceberQuery = baixasReceberQuery.Where(b => b.Parcela.TituloReceber.RateiosPlanos.Any(r => r.PlanoFinanceiroId == filtro.PlanoFinanceiroId.Value));
        }

        var baixasReceber = await baixasReceberQuery.ToListAsync();
        // Receivable settlements mirror payables but keep the net amount positive as an inflow.
        itens.AddRange(baixasReceber.Select(b => new ItemExtratoConciliacao
        {
            OrigemTipo = OrigemLancamento.BaixaTituloReceber,
            OrigemId = b.Id,
            Numero = b.Parcela?.TituloReceber?.Codigo ?? $"BXR-{b.Id}",
            Data = b.DataBaixa,
            CredorCliente = b.Parcela?.TituloReceber?.Cliente?.Nome ?? "",
            Descricao = b.TipoBaixa + " - Título " + b.Parcela?.TituloReceber?.Codigo,
            Valor = b.ValorLiquido
        }));

        // 4. Transferências
        var transferenciasQuery = context.TransferenciasContas
            .Include(t => t.TitularidadeOrigem)
            .Include(t => t.TitularidadeDestino)
            .Where(t => (isBanco && (t.ContaBancoOrigemId == filtro.ContaBancoId || t.ContaBancoDestinoId == filtro.ContaBancoId)) ||
                        (!isBanco && (t.ContaCaixaOrigemId == filtro.ContaCaixaId || t.ContaCaixaDestinoId == filtro.ContaCaixaId)));

        // Transfers use the same inclusive-start and exclusive-end date window as the other
        // sources.
        if (dataInicioPiso.HasValue) transferenciasQuery = transferenciasQuery.Where(t => t.DataTransferencia >= dataInicioPiso.Value);
        if (dataFimTeto.HasValue) transferenciasQuery = transferenciasQuery.Where(t => t.DataTransferencia < dataFimTeto.Value);

        // The extra filters for transfers run in memory after loading, because which side's fields
        // apply depends on whether the selected account sends or receives.
        var transferencias = await transferenciasQuery.ToListAsync();
        foreach (var t in transferencias)
        {
            // A transfer is outgoing when the selected account is its origin. Example: 500 from
            // bank 3 to bank 7, viewed for bank 7, gives +500 "Transferência recebida". If origin
            // and destination are the same account, it appears once as outgoing.
            bool isSaida = isBanco ? t.ContaBancoOrigemId == filtro.ContaBancoId : t.ContaCaixaOrigemId == filtro.ContaCaixaId;

            int? titularidadeOuId = isSaida ? t.TitularidadeOrigemId : t.TitularidadeDestinoId;
            int? docOuId = isSaida ? t.DocumentoOrigemId : t.DocumentoDestinoId;
            int? ccOuId = isSaida ? t.CentroCustoOrigemId : t.CentroCustoDestinoId;
            int? pfOuId = isSaida ? t.PlanoFinanceiroOrigemId : t.PlanoFinanceiroDestinoId;

            if (aplicarFiltrosAdicionais)
            {
                // When a filter is set and the chosen side's value is null, the comparison fails
                // and the transfer is skipped.
                if (filtro.TitularidadeId != null && titularidadeOuId != filtro.TitularidadeId) continue;
                if (filtro.DocumentoId != null && docOuId != filtro.DocumentoId) continue;
                if (filtro.CentroCustoId != null && ccOuId != filtro.CentroCustoId) continue;
                if (filtro.PlanoFinanceiroId != null && pfOuId != filtro.PlanoFinanceiroId) continue;
            }

            string? titNome = isSaida ? t.TitularidadeOrigem?.Nome : t.TitularidadeDestino?.Nome;

            itens.Add(new ItemExtratoConciliacao
            {
                OrigemTipo = OrigemLancamento.TransferenciaConta,
                OrigemId = t.Id,
                Numero = $"TRF-{t.Id}",
                Data = t.DataTransferencia,
                CredorCliente = titNome ?? "",
                Descricao = isSaida ? "Transferência enviada" : "Transferência recebida",
                Valor = isSaida ? -t.Valor : t.Valor
            });
        }

        return itens;
    }

    /// <summary>
    /// Stores a snapshot of each item not yet marked Conciliado, including its SaldoAcumulado at
    /// that moment. Items should come from ObterExtratoAsync so the flags and balances are set. No
    /// database check is made for duplicates, so the same item passed twice is stored twice.
    /// </summary>
    public async Task ConciliarAsync(List<ItemExtratoConciliacao> itens, DateTime dataConciliacao, FiltroConciliacao filtro)
    {
        if (itens == null || !itens.Any()) return;

        await using var context = await _dbContextFactory.CreateDbContextAsync();

        var itensParaConciliar = itens.Where(i => !i.Conciliado).ToList();

        foreach (var item in itensParaConciliar)
        {
            var lancamento = new LancamentoConciliado
            {
                Origem = item.OrigemTipo,
                OrigemId = item.OrigemId,
                DataMovimentacao = item.Data,
                DataConciliacao = dataConciliacao,
                ContaBancoId = filtro.ContaBancoId,
                ContaCaixaId = filtro.ContaCaixaId,
                Valor = item.Valor,
                Numero = item.Numero,
                Descricao = item.Descricao,
                CredorClienteNome = item.CredorCliente,
                SaldoAcumuladoNaConciliacao = item.SaldoAcumulado
            };
            context.LancamentosConciliados.Add(lancamento);
        }

        // One SaveChangesAsync inserts all new entries together; an empty selection still reaches
        // this call with nothing to save.
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Removes reconciliation entries by Id; ids with no matching row are ignored, and a null or
    /// empty list returns without opening a context.
    /// </summary>
    public async Task DesconciliarAsync(List<int> lancamentoConciliadoIds)
    {
        if (lancamentoConciliadoIds == null || !lancamentoConciliadoIds.Any()) return;

        await using var context = await _dbContextFactory.CreateDbContextAsync();

        var lancamentos = await context.LancamentosConciliados
            .Where(l => lancamentoConciliadoIds.Contains(l.Id))
            .ToListAsync();

        context.LancamentosConciliados.RemoveRange(lancamentos);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Returns the plan and cost-centre breakdown for one statement item, chosen by its origin
    /// type. A missing record or another origin value returns the dto unchanged from construction.
    /// </summary>
    public async Task<RateioDetalheDto> ObterRateioDetalheAsync(OrigemLancamento origem, int origemId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var dto = new RateioDetalheDto();

        if (origem == OrigemLancamento.MovimentacaoFinanceira)
        {
            var planos = await context.RateiosPlanosMovimentacao.Include(r => r.PlanoFinanceiro)
                .Where(r => r.MovimentacaoFinanceiraId == origemId).ToListAsync();
            var centros = await context.RateiosCentrosCustoMovimentacao.Include(r => r.CentroCusto)
                .Where(r => r.MovimentacaoFinanceiraId == origemId).ToListAsync();
            dto.Planos = planos.Select(p => new RateioItemDto { Descricao = p.PlanoFinanceiro?.CodigoDescricao ?? "", Percentual = p.Percentual, Valor = p.Valor }).ToList();
            dto.CentrosCusto = centros.Select(c => new RateioItemDto { Descricao = c.CentroCusto?.Nome ?? "", Percentual = c.Percentual, Valor = c.Valor }).ToList();
        }
        else if (origem == OrigemLancamento.BaixaTituloPagar)
        {
            // Settlements have no allocation of their own; the breakdown is read from the parent
            // title, so every installment's settlement shows the full title allocation. Parcela is
            // dereferenced without a null check.
            var baixa = await context.BaixasTitulosPagar.Include(b => b.Parcela).FirstOrDefaultAsync(b => b.Id == origemId);
            if (baixa != null)
            {
                int tituloId = baixa.Parcela.TituloPagarId;
                var planos = await context.RateiosPlanosPagar.Include(r => r.PlanoFinanceiro).Where(r => r.TituloPagarId == tituloId).ToListAsync();
                var centros = await context.RateiosCentrosCustoPagar.Include(r => r.CentroCusto).Where(r => r.TituloPagarId == tituloId).ToListAsync();
                dto.Planos = planos.Select(p => new RateioItemDto { Descricao = p.PlanoFinanceiro?.CodigoDescricao ?? "", Percentual = p.Percentual, Valor = p.Valor }).ToList();
                dto.CentrosCusto = centros.Select(c => new RateioItemDto { Descricao = c.CentroCusto?.Nome ?? "", Percentual = c.Percentual, Valor = c.Valor }).ToList();
            }
        }
        else if (origem == OrigemLancamento.BaixaTituloReceber)
        {
            var baixa = await context.BaixasTitulosReceber.Include(b => b.Parcela).FirstOrDefaultAsync(b => b.Id == origemId);
            if (baixa != null)
            {
                int tituloId = baixa.Parcela.TituloReceberId;
                var planos = await context.RateiosPlanosReceber.Include(r => r.PlanoFinanceiro).Where(r => r.TituloReceberId == tituloId).ToListAsync();
                var centros = await context.RateiosCentrosCustoReceber.Include(r => r.CentroCusto).Where(r => r.TituloReceberId == tituloId).ToListAsync();
                dto.Planos = planos.Select(p => new RateioItemDto { Descricao = p.PlanoFinanceiro?.CodigoDescricao ?? "", Percentual = p.Percentual, Valor = p.Valor }).ToList();
                dto.CentrosCusto = centros.Select(c => new RateioItemDto { Descricao = c.CentroCusto?.Nome ?? "", Percentual = c.Percentual, Valor = c.Valor }).ToList();
            }
        }
        else if (origem == OrigemLancamento.TransferenciaConta)
        {
            var trf = await context.TransferenciasContas
                .Include(t => t.PlanoFinanceiroOrigem)
                .Include(t => t.PlanoFinanceiroDestino)
                .Include(t => t.CentroCustoOrigem)
                .Include(t => t.CentroCustoDestino)
                .FirstOrDefaultAsync(t => t.Id == origemId);
            if (trf != null)
            {
                // Transfers carry a single plan and cost centre per side, so two synthetic lines
                // are built, origin and destination, each at 100 percent of the full transfer
                // value.
                dto.Planos.Add(new RateioItemDto { Descricao = $"Origem: {trf.PlanoFinanceiroOrigem?.CodigoDescricao}", Percentual = 100m, Valor = trf.Valor });
                dto.Planos.Add(new RateioItemDto { Descricao = $"Destino: {trf.PlanoFinanceiroDestino?.CodigoDescricao}", Percentual = 100m, Valor = trf.Valor });
                dto.CentrosCusto.Add(new RateioItemDto { Descricao = $"Origem: {trf.CentroCustoOrigem?.Nome}", Percentual = 100m, Valor = trf.Valor });
                dto.CentrosCusto.Add(new RateioItemDto { Descricao = $"Destino: {trf.CentroCustoDestino?.Nome}", Percentual = 100m, Valor = trf.Valor });
            }
        }

        return dto;
    }

    /// <summary>
    /// Public entry point that opens its own context; unlike ObterExtratoAsync it does not check
    /// that an account id is present.
    /// </summary>
    public async Task<decimal> ObterSaldoInicialContaAsync(FiltroConciliacao filtro)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        return await ObterSaldoInicialContaAsync(context, filtro);
    }

    /// <summary>
    /// Returns all of the account's items with the extra filters applied and no date bounds. The
    /// items are unsorted, have no running balance and are not marked against reconciled entries.
    /// </summary>
    public async Task<List<ItemExtratoConciliacao>> MontarItensAsync(FiltroConciliacao filtro)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        return await MontarItensAsync(context, filtro, null, null, true);
    }
}
