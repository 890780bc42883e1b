using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Application.Interfaces.Repositories.CaixasBanco;
using Horizon.Domain.Entities.CaixasBanco;

namespace Horizon.Infra.Data.Repositories.CaixasBanco
{
    /// <summary>
    /// Reads balances for bank and cash accounts together. Each account gets one row, worked out
    /// against a single reference day.
    /// </summary>
    public class ConsultaSaldosRepository : IConsultaSaldosRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public ConsultaSaldosRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        /// <summary>
        /// Filters combine with AND. BancoId or ContaBancoId drop every cash account, and
        /// ContaCaixaId drops every bank account, so mixing a bank filter with a cash filter
        /// returns no rows and zero totals.
        /// </summary>
        public async Task<ResultadoConsultaSaldosDto> ObterSaldosAsync(FiltroConsultaSaldosDto filtro)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var resultado = new ResultadoConsultaSaldosDto();

            // 1. Buscar Contas Banco Base
            var qBancos = context.ContasBanco
                .Include(c => c.Banco)
                .Include(c => c.Titularidade)
                .AsQueryable();

            // 2. Buscar Contas Caixa Base
            var qCaixas = context.ContasCaixas
                .Include(c => c.Titularidade)
                .AsQueryable();

            // 3. Aplicar Filtros Individuais
            if (filtro.TitularidadeId.HasValue)
            {
                // TitularidadeId is the only filter that applies to both kinds of account.
                qBancos = qBancos.Where(c => c.TitularidadeId == filtro.TitularidadeId.Value);
                qCaixas = qCaixas.Where(c => c.TitularidadeId == filtro.TitularidadeId.Value);
            }

            if (filtro.BancoId.HasValue)
            {
                qBancos = qBancos.Where(c => c.BancoId == filtro.BancoId.Value);
                // Cash accounts have no bank, so a bank filter would never match them.
                qCaixas = qCaixas.Where(c => false); // Remove Caixas se filtrar por Banco
            }

            if (filtro.ContaBancoId.HasValue)
            {
                qBancos = qBancos.Where(c => c.Id == filtro.ContaBancoId.Value);
                qCaixas = qCaixas.Where(c => false); // Filtro de conta específica elimina as de caixa
            }

            if (filtro.ContaCaixaId.HasValue)
            {
                qBancos = qBancos.Where(c => false); // Remove Bancos se filtrar por Caixa
                qCaixas = qCaixas.Where(c => c.Id == filtro.ContaCaixaId.Value);
            }

            // Executa Queries
            var contasBanco = await qBancos.ToListAsync();
            var contasCaixa = await qCaixas.ToListAsync();

            var itens = new List<ItemConsultaSaldosDto>();

            // Datas de referência para cálculo (usando o dia exato da coluna Data no banco)
            // The day window is [D 00:00, D+1 00:00) for D = DataReferencia.Date: the bounds stop
            // one tick short, so an entry dated D is the day's movement and one dated D+1 is left out.
            var dataInicioReferencia = filtro.DataReferencia.Date.AddTicks(-1);
            var dataFimReferencia = filtro.DataReferencia.Date.AddDays(1).AddTicks(-1);

            // 4. Iterar e calcular os saldos para cada conta filtrada
            foreach (var cb in contasBanco)
            {
                // Every call runs its queries on the same context, one await after another. A
                // DbContext does not allow concurrent operations, so these calls must not run in
                // parallel.
                itens.Add(await CalcularSaldosContaAsync(context, cb.Id, true, cb.NumeroConta, "Conta Banco", cb.SaldoInicial, dataInicioReferencia, dataFimReferencia));
            }

            foreach (var cc in contasCaixa)
            {
                itens.Add(await CalcularSaldosContaAsync(context, cc.Id, false, cc.NumeroConta, "Conta Caixa", cc.SaldoInicial, dataInicioReferencia, dataFimReferencia));
            }

            // Bank rows come before cash rows because "Conta Banco" sorts ahead of "Conta Caixa".
            // Rows are then ordered by account number.
            resultado.Contas = itens.OrderBy(i => i.Tipo).ThenBy(i => i.Conta).ToList();
            // Only the opening balances are totalled. The day's movements are reported per account
            // only.
            resultado.SaldoInicialConciliadoGeral = itens.Sum(i => i.SaldoConciliadoAnterior);
            resultado.SaldoInicialNaoConciliadoGeral = itens.Sum(i => i.SaldoSistemaAnterior);

            return resultado;
        }

        /// <summary>
        /// isBanco chooses whether each query matches the bank or the cash foreign key. Every
        /// amount is signed from the account's point of view: inflows add and outflows subtract.
        /// Example: SaldoInicial 1000, receipts 300, supplier payments 200, transfer out 50 gives a
        /// system opening balance of 1050.
        /// </summary>
        private async Task<ItemConsultaSaldosDto> CalcularSaldosContaAsync(
            AppDbContext context,
            int contaId,
            bool isBanco,
            string nomeConta,
            string tipo,
            decimal saldoInicial,
            DateTime dataAnteriorFim,
            DateTime dataReferenciaFim)
        {
            // 0. Última data de conciliação no conjunto de lançamentos da conta
            var qConciliados = context.LancamentosConciliados
                .Where(l => isBanco ? l.ContaBancoId == contaId : l.ContaCaixaId == contaId);
            // The last reconciliation date is taken from all of the account's reconciled entries,
            // with no limit to the reference day; an account with none gets null.
            var lastConciliadoDate = await qConciliados.MaxAsync(l => (DateTime?)l.DataConciliacao);

            // 1. Saldo Conciliado Anterior (Data Movimentacao <= dataAnteriorFim)
            var lConciliadoAnterior = await qConciliados
                .Where(l => l.DataMovimentacao <= dataAnteriorFim)
                .SumAsync(l => l.Valor);

            // 2. Movimento Conciliado do Dia (Data Movimentacao BETWEEN dataAnteriorFim e dataReferenciaFim)
            var lConciliadoDia = await qConciliados
                .Where(l => l.DataMovimentacao > dataAnteriorFim && l.DataMovimentacao <= dataReferenciaFim)
                .SumAsync(l => l.Valor);

            // 3. Saldo Sistema Anterior (Data Pagamento/Recebimento/Entradas/Saidas <= dataAnteriorFim)
            decimal sAnterior = 0m;

            // Entradas Manuais & Saidas Manuais
            sAnterior += await context.MovimentacoesFinanceiras
                .Where(m => isBanco ? m.ContaBancoId == contaId : m.ContaCaixaId == contaId)
                .Where(m => m.DataMovimentacao <= dataAnteriorFim)
                .SumAsync(m => m.TipoMovimentacao == "Entrada" ? m.ValorTotal : -m.ValorTotal);

            // Pagamentos a Fornecedores
            sAnterior -= await context.BaixasTitulosPagar
                .Where(b => isBanco ? b.ContaBancoId == contaId : b.ContaCaixaId == contaId)
                .Where(b => b.DataBaixa <= dataAnteriorFim)
                .SumAsync(b => b.ValorLiquido);

            // Recebimentos de Clientes
            sAnterior += await context.BaixasTitulosReceber
                .Where(b => isBanco ? b.ContaBancoId == contaId : b.ContaCaixaId == contaId)
                .Where(b => b.DataBaixa <= dataAnteriorFim)
                .SumAsync(b => b.ValorLiquido);

            // Transferências (Entrada na conta)
            sAnterior += await context.TransferenciasContas
                .Where(t => isBanco ? t.ContaBancoDestinoId == contaId : t.ContaCaixaDestinoId == contaId)
                .Where(t => t.DataTransferencia <= dataAnteriorFim)
                .SumAsync(t => t.Valor);

            // Transferências (Saída na conta)
            sAnterior -= await context.TransferenciasContas
                .Where(t => isBanco ? t.ContaBancoOrigemId == contaId : t.ContaCaixaOrigemId == contaId)
                .Where(t => t.DataTransferencia <= dataAnteriorFim)
                .SumAsync(t => t.Valor);

            // 4. Movimento Sistema do Dia (Data Pagamento/Recebimento/Entradas BETWEEN dataAnteriorFim e dataReferenciaFim)
            decimal sDia = 0m;

            // Entradas Manuais & Saidas Manuais
            sDia += await context.MovimentacoesFinanceiras
                .Where(m => isBanco ? m.ContaBancoId == contaId : m.ContaCaixaId == contaId)
                .Where(m => m.DataMovimentacao > dataAnteriorFim && m.DataMovimentacao <= dataReferenciaFim)
                .SumAsync(m => m.TipoMovimentacao == "Entrada" ? m.ValorTotal : -m.ValorTotal);

            // Pagamentos a Fornecedores do Dia
            sDia -= await context.BaixasTitulosPagar
                .Where(b => isBanco ? b.ContaBancoId == contaId : b.ContaCaixaId == contaId)
                .Where(b => b.DataBaixa > dataAnteriorFim && b.DataBaixa <= dataReferenciaFim)
                .SumAsync(b => b.ValorLiquido);

            // Recebimentos de Clientes do Dia
            sDia += await context.BaixasTitulosReceber
                .Where(b => isBanco ? b.ContaBancoId == contaId : b.ContaCaixaId == contaId)
                .Where(b => b.DataBaixa > dataAnteriorFim && b.DataBaixa <= dataReferenciaFim)
                .SumAsync(b => b.ValorLiquido);

            // Transferências do Dia (Entrada na conta)
            sDia += await context.TransferenciasContas
                .Where(t => isBanco ? t.ContaBancoDestinoId == contaId : t.ContaCaixaDestinoId == contaId)
                .Where(t => t.DataTransferencia > dataAnteriorFim && t.DataTransferencia <= dataReferenciaFim)
                .SumAsync(t => t.Valor);

            // Transferências do Dia (Saída na conta)
            sDia -= await context.TransferenciasContas
                .Where(t => isBanco ? t.ContaBancoOrigemId == contaId : t.ContaCaixaOrigemId == contaId)
                .Where(t => t.DataTransferencia > dataAnteriorFim && t.DataTransferencia <= dataReferenciaFim)
                .SumAsync(t => t.Valor);

            // Both opening balances start from the account's SaldoInicial. The day's movements
            // leave it out, so adding the opening balance to the day's movement gives the balance
            // at the end of the day.
            return new ItemConsultaSaldosDto
            {
                Conta = nomeConta,
                DataUltimoConciliado = lastConciliadoDate,
                Tipo = tipo,
                SaldoSistemaAnterior = saldoInicial + sAnterior,
                SaldoConciliadoAnterior = saldoInicial + lConciliadoAnterior,
                MovimentoSistemaDia = sDia,
                MovimentoConciliadoDia = lConciliadoDia
            };
        }
    }
}
