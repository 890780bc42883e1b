/*
 * Plain data rows for two cash and bank reports. Statement rows carry a running balance and an
 * optional reconciliation date. Cash book rows split each amount into an entry or an exit. Every
 * string field starts empty rather than null.
 */
using System;

namespace Horizon.Application.DTOs.CaixasBanco
{
    public class RelatorioExtratoContaDto
    {
        public DateTime Data { get; set; }
        public DateTime? DataConciliacao { get; set; }
        public string CentroCusto { get; set; } = string.Empty;
        public string CredorCliente { get; set; } = string.Empty;
        public string Documento { get; set; } = string.Empty;
        public string NumeroDocumento { get; set; } = string.Empty;
        public string Observacao { get; set; } = string.Empty;
        public decimal Valor { get; set; }
        public decimal Saldo { get; set; }

        public bool IsSaldoRow { get; set; }
    }

    public class RelatorioLivroCaixaDto
    {
        public DateTime Data { get; set; }
        public string Historico { get; set; } = string.Empty;
        /// <summary>
        /// Nullable, like Saida, so a row can leave the side it does not use blank; nothing here
        /// stops both from being set.
        /// </summary>
        public decimal? Entrada { get; set; }
        public decimal? Saida { get; set; }
    }
}
