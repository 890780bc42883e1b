/*
 * Filter and result shapes for a per-account balance query. Each row holds the system and
 * reconciled balances before the reference date, plus each one's movement on that day, and derives
 * the closing figures and the gap between them. The result also carries overall opening balances.
 */
using System;
using System.Collections.Generic;

namespace Horizon.Application.DTOs.CaixasBanco
{
    public class FiltroConsultaSaldosDto
    {
        public int? TitularidadeId { get; set; }
        public int? BancoId { get; set; }
        public int? ContaBancoId { get; set; }
        public int? ContaCaixaId { get; set; }
        /// <summary>
        /// Starts as the local date at creation, with a zero time part, so an untouched filter asks
        /// about today.
        /// </summary>
        public DateTime DataReferencia { get; set; } = DateTime.Today;
    }

    public class ItemConsultaSaldosDto
    {
        public string Conta { get; set; } = string.Empty;
        public string Tipo { get; set; } = string.Empty;
        public DateTime? DataUltimoConciliado { get; set; }
        public decimal SaldoSistemaAnterior { get; set; }
        public decimal SaldoConciliadoAnterior { get; set; }
        public decimal MovimentoSistemaDia { get; set; }
        public decimal MovimentoConciliadoDia { get; set; }

        /// <summary>
        /// The closing figures are computed on each read and never stored. Example: system prior
        /// 1000 plus day 200 gives 1200; reconciled prior 900 plus day 150 gives 1050; Desvio is
        /// 1200 minus 1050, which is 150.
        /// </summary>
        public decimal SaldoNaoConciliado => SaldoSistemaAnterior + MovimentoSistemaDia;
        public decimal SaldoConciliado => SaldoConciliadoAnterior + MovimentoConciliadoDia;
        public decimal Desvio => SaldoNaoConciliado - SaldoConciliado;
    }

    public class ResultadoConsultaSaldosDto
    {
        public decimal SaldoInicialConciliadoGeral { get; set; }
        public decimal SaldoInicialNaoConciliadoGeral { get; set; }
        public List<ItemConsultaSaldosDto> Contas { get; set; } = new();
    }
}
