/*
 * Builds a bank or cash account statement as a list of report rows with a running balance. It
 * loads the account's starting balance and its reconciliation records, then runs four separate
 * queries: financial movements, payable settlements, receivable settlements and transfers. Each
 * query becomes signed rows, with credits positive and debits negative, and each row is marked
 * reconciled or not through an in-memory lookup. The rows are then split at the start date: rows
 * before it fold into an opening balance row, and later rows are sorted by date and accumulated,
 * ending with a closing balance row.
 */
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Application.Interfaces.Repositories.CaixasBanco.Relatorios;
using Horizon.Domain.Entities.CaixasBanco;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Enuns;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.CaixasBanco.Relatorios;

public class ExtratoContaRelatorioQueryRepository : IExtratoContaRelatorioQueryRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public ExtratoContaRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<RelatorioExtratoContaDto>> ObterExtratoAsync(int? titularidadeId, int? contaBancoId, int? contaCaixaId, DateTime? dataInicio, DateTime? dataFim, bool apenasConciliados)
    {
        // A new context is created for each call and disposed when the method returns, so no
        // tracked state carries over between reports.
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        var todosItens = new List<RelatorioExtratoContaDto>();

        // 1. Obter Saldo Inicial da Conta para o início da projeção acumulada
        decimal saldoInicialConta = 0;
        // The bank account takes precedence when both ids are given. If neither is given, or the
        // account is not found, the starting balance stays 0.
        if (contaBancoId.HasValue)
        {
            var conta = await context.ContasBanco.FindAsync(contaBancoId.Value);
            saldoInicialConta = conta?.SaldoInicial ?? 0;
        }
        else if (contaCaixaId.HasValue)
        {
            var conta = await context.ContasCaixas.FindAsync(contaCaixaId.Value);
            saldoInicialConta = conta?.SaldoInicial ?? 0;
        }

        // Dicionário de ativos conciliados para cruzamento em memória seguro
        var lancamentosConciliados = await context.LancamentosConciliados
            .Where(c => (contaBancoId.HasValue && c.ContaBancoId == contaBancoId.Value) || (contaCaixaId.HasValue && c.ContaCaixaId == contaCaixaId.Value))
            .ToListAsync();

        // Keys pair the entry type with the source record id, so ids from different tables cannot
        // collide. ToDictionary throws if two reconciliation records share the same pair. If
        // neither account id is given, the filter matches nothing and the dictionary is empty.
        var dictConciliados = lancamentosConciliados.ToDictionary(
            c => (c.Origem, c.OrigemId), 
            c => c.DataConciliacao);

        // This flag chooses which account column every later query filters on. Transfers also use
        // it to decide which side of the transfer this account is on.
        bool IsBanco = contaBancoId.HasValue;

        // 2. Query Movimentações Financeiras
        var qMov = context.MovimentacoesFinanceiras
            .Include(m => m.Titularidade)
            .Include(m => m.Documento)
            .Include(m => m.ContaBanco)
            .Include(m => m.ContaCaixa)
            .Include(m => m.RateiosCentrosCusto).ThenInclude(r => r.CentroCusto)
            .Where(m => IsBanco ? m.ContaBancoId == contaBancoId : m.ContaCaixaId == contaCaixaId);

        // Only the end date is pushed into the query. The start date is applied later in memory,
        // because earlier rows are still needed to compute the opening balance.
        if (dataFim.HasValue)
            qMov = qMov.Where(m => m.DataMovimentacao <= dataFim.Value);
            
        if (titularidadeId.HasValue)
            qMov = qMov.Where(m => m.TitularidadeId == titularidadeId.Value);

        var movimentacoes = await qMov.ToListAsync();
        foreach (var m in movimentacoes)
        {
            var isConciliado = dictConciliados.TryGetValue((OrigemLancamento.MovimentacaoFinanceira, m.Id), out var dtConc);
            // Rows skipped here never reach the opening-balance sum. With apenasConciliados set,
            // both balances therefore count only reconciled entries.
            if (apenasConciliados && !isConciliado) continue;

            // Only the cost center with the largest percentage is shown. When there is no split,
            // the row shows "N/I".
            var rateio = m.RateiosCentrosCusto.OrderByDescending(r => r.Percentual).FirstOrDefault();
            // The sign depends on an exact match with "Entrada". Any other TipoMovimentacao value,
            // including null, becomes a debit.
            todosItens.Add(new RelatorioExtratoContaDto
            {
                Data = m.DataMovimentacao,
                DataConciliacao = isConciliado ? dtConc : null,
                CentroCusto = rateio?.CentroCusto?.Nome ?? "N/I",
                CredorCliente = IsBanco ? m.ContaBanco?.NomeAgencia ?? "Banco" : m.ContaCaixa?.NomeConta ?? "Caixa",
                Documento = m.Documento?.Codigo ?? "N/I",
                NumeroDocumento = m.NumeroDocumento,
                Observacao = m.Observacao ?? "",
                Valor = (m.TipoMovimentacao == "Entrada") ? m.ValorTotal : -m.ValorTotal
            });
        }

        // 3. Query Baixas de Contas a Pagar (Saídas)
        var qPag = context.BaixasTitulosPagar
            .Include(b => b.Parcela).ThenInclude(p => p.TituloPagar).ThenInclude(t => t.Credor)
            .Include(b => b.Parcela).ThenInclude(p => p.TituloPagar).ThenInclude(t => t.Documento)
            .Include(b => b.Parcela).ThenInclude(p => p.TituloPagar).ThenInclude(t => t.RateiosCentrosCusto).ThenInclude(r => r.CentroCusto)
            .Where(b => IsBanco ? b.ContaBancoId == contaBancoId : b.ContaCaixaId == contaCaixaId);

        if (dataFim.HasValue)
            qPag = qPag.Where(b => b.DataBaixa <= dataFim.Value);
        if (titularidadeId.HasValue)
            qPag = qPag.Where(b => b.Parcela.TituloPagar.TitularidadeId == titularidadeId.Value);

        var baixasPagar = await qPag.ToListAsync();
        foreach (var b in baixasPagar)
        {
            var isConciliado = dictConciliados.TryGetValue((OrigemLancamento.BaixaTituloPagar, b.Id), out var dtConc);
            if (apenasConciliados && !isConciliado) continue;

            var titulo = b.Parcela.TituloPagar;
            var rateio = titulo.RateiosCentrosCusto.OrderByDescending(r => r.Percentual).FirstOrDefault();
            // Payable settlements are always debits, using the net paid amount. The row's own note
            // takes priority over the title's notes.
            todosItens.Add(new RelatorioExtratoContaDto
            {
                Data = b.DataBaixa,
                DataConciliacao = isConciliado ? dtConc : null,
                CentroCusto = rateio?.CentroCusto?.Nome ?? "N/I",
                CredorCliente = titulo.Credor?.Nome ?? "N/I",
                Documento = titulo.Documento?.Codigo ?? "N/I",
                NumeroDocumento = titulo.NumeroDocumento,
                Observacao = b.Observacao ?? titulo.Observacoes ?? "",
                Valor = -b.ValorLiquido
            });
        }

        // 4. Query Baixas de Contas a Receber (Entradas)
        var qRec = context.BaixasTitulosReceber
            .Include(b => b.Parcela).ThenInclude(p => p.TituloReceber).ThenInclude(t => t.Cliente)
            .Include(b => b.Parcela).ThenInclude(p => p.TituloReceber).ThenInclude(t => t.Documento)
            .Include(b => b.Parcela).ThenInclude(p => p.TituloReceber).ThenInclude(t => t.RateiosCentrosCusto).ThenInclude(r => r.CentroCusto)
            .Where(b => IsBanco ? b.ContaBancoId == contaBancoId : b.ContaCaixaId == contaCaixaId);

        if (dataFim.HasValue)
            qRec = qRec.Where(b => b.DataBaixa <= dataFim.Value);
        if (titularidadeId.HasValue)
            qRec = qRec.Where(b => b.Parcela.TituloReceber.TitularidadeId == titularidadeId.Value);

        var baixasReceber = await qRec.ToListAsync();
        foreach (var b in baixasReceber)
        {
            var isConciliado = dictConciliados.TryGetValue((OrigemLancamento.BaixaTituloReceber, b.Id), out var dtConc);
            if (apenasConciliados && !isConciliado) continue;

            var titulo = b.Parcela.TituloReceber;
            var rateio = titulo.RateiosCentrosCusto.OrderByDescending(r => r.Percentual).FirstOrDefault();
            // Receivable settlements are always credits of the net received amount.
            todosItens.Add(new RelatorioExtratoContaDto
            {
                Data = b.DataBaixa,
                DataConciliacao = isConciliado ? dtConc : null,
                CentroCusto = rateio?.CentroCusto?.Nome ?? "N/I",
                CredorCliente = titulo.Cliente?.Nome ?? "N/I",
                Documento = titulo.Documento?.Codigo ?? "N/I",
                NumeroDocumento = titulo.NumeroDocumento,
                Observacao = b.Observacao ?? titulo.Observacoes ?? "",
                Valor = b.ValorLiquido
            });
        }

        // 5. Query Transferências de Conta
        var qTransf = context.TransferenciasContas
            .Include(t => t.TitularidadeOrigem)
            .Include(t => t.TitularidadeDestino)
            .Include(t => t.DocumentoOrigem)
            .Include(t => t.DocumentoDestino)
            .Include(t => t.CentroCustoOrigem)
            .Include(t => t.CentroCustoDestino)
            .Where(t => (IsBanco && (t.ContaBancoOrigemId == contaBancoId || t.ContaBancoDestinoId == contaBancoId)) ||
                        (!IsBanco && (t.ContaCaixaOrigemId == contaCaixaId || t.ContaCaixaDestinoId == contaCaixaId)));

        if (dataFim.HasValue)
            qTransf = qTransf.Where(t => t.DataTransferencia <= dataFim.Value);

        var transferencias = await qTransf.ToListAsync();
        foreach (var t in transferencias)
        {
            var isConciliado = dictConciliados.TryGetValue((OrigemLancamento.TransferenciaConta, t.Id), out var dtConc);
            if (apenasConciliados && !isConciliado) continue;

            // A transfer whose origin is this account is treated as outgoing. Otherwise it is
            // incoming, because the query only returns transfers that touch the account on one
            // side or the other.
            bool isOrigem = (IsBanco ? t.ContaBancoOrigemId : t.ContaCaixaOrigemId) == (IsBanco ? contaBancoId : contaCaixaId);

            // The owner filter runs in memory because the owner to compare depends on the side. On
            // the origin side, the origin owner is compared with the filter value.
            if (titularidadeId.HasValue)
            {
                var tid = isOrigem ? t.TitularidadeOrigemId : t.TitularidadeDestinoId;
                if (tid != titularidadeId.Value) continue;
            }

            // The counterpart shown is the other side's owner. The amount is negated only when
            // money leaves this account.
            todosItens.Add(new RelatorioExtratoContaDto
            {
                Data = t.DataTransferencia,
                DataConciliacao = isConciliado ? dtConc : null,
                CentroCusto = isOrigem ? t.CentroCustoOrigem?.Nome ?? "N/I" : t.CentroCustoDestino?.Nome ?? "N/I",
                CredorCliente = isOrigem ? t.TitularidadeDestino?.Nome ?? "N/I" : t.TitularidadeOrigem?.Nome ?? "N/I",
                Documento = isOrigem ? t.DocumentoOrigem?.Codigo ?? "N/I" : t.DocumentoDestino?.Codigo ?? "N/I",
                NumeroDocumento = "TRF-" + t.Id.ToString(),
                Observacao = t.Observacao ?? (isOrigem ? "Transferência enviada" : "Transferência recebida"),
                Valor = isOrigem ? -t.Valor : t.Valor
            });
        }

        // 6. Separar e Calcular Saldo Contínuo
        var saldosAnteriores = todosItens.Where(x => dataInicio.HasValue && x.Data < dataInicio.Value).ToList();
        // OrderBy is stable, so rows with the same date keep the order in which they were added:
        // movements, then payables, then receivables, then transfers. Without a start date, every
        // row is active and the opening balance is just the account's starting balance.
        var extratoAtivo = todosItens.Where(x => !dataInicio.HasValue || x.Data >= dataInicio.Value).OrderBy(x => x.Data).ToList();

        // For example, a starting balance of 100 with earlier rows of +50 and -20 gives an opening
        // balance of 130. Active rows of +10 and -5 then produce running balances of 140 and 135,
        // and the closing row shows 135.
        decimal saldoConsolidadoAteInicio = saldoInicialConta + saldosAnteriores.Sum(x => x.Valor);

        var resultadoFinal = new List<RelatorioExtratoContaDto>();
        // The opening row carries no date and is flagged IsSaldoRow. This lets consumers tell it
        // apart from real entries, and it is always the first item in the result.
        resultadoFinal.Add(new RelatorioExtratoContaDto { Observacao = "Saldo Inicial", Valor = saldoConsolidadoAteInicio, Saldo = saldoConsolidadoAteInicio, IsSaldoRow = true });

        decimal saldoAtivo = saldoConsolidadoAteInicio;
        foreach (var item in extratoAtivo)
        {
            saldoAtivo += item.Valor;
            item.Saldo = saldoAtivo;
            resultadoFinal.Add(item);
        }

        // The closing row repeats the last running balance. It is always present, so an empty
        // period still returns exactly two rows with equal balances.
        resultadoFinal.Add(new RelatorioExtratoContaDto { Observacao = "Saldo Final", Valor = saldoAtivo, Saldo = saldoAtivo, IsSaldoRow = true });

        return resultadoFinal;
    }
}
