/*
 * Data shapes for bank reconciliation. Statement items point back to their source by origin type
 * and id. The result pairs those items with an opening balance. A split detail spreads one source
 * across plans and cost centers, each part with a percentage and an amount. The reconciliation
 * repository contract returns these types.
 */
using Horizon.Domain.Enuns;

namespace Horizon.Application.DTOs.CaixasBanco
{
    public class ItemExtratoConciliacao
    {
        public OrigemLancamento OrigemTipo { get; set; }
        public int OrigemId { get; set; }
        public string Numero { get; set; } = string.Empty;
        public string CredorCliente { get; set; } = string.Empty;
        public DateTime Data { get; set; }
        public string Descricao { get; set; } = string.Empty;
        public decimal Valor { get; set; }
        public decimal SaldoAcumulado { get; set; }
        public bool Conciliado { get; set; }
        public int? LancamentoConciliadoId { get; set; }
        public bool Selecionado { get; set; }
    }

    public class RateioItemDto
    {
        public string Descricao { get; set; } = string.Empty;
        public decimal Percentual { get; set; }
        public decimal Valor { get; set; }
    }

    public class RateioDetalheDto
    {
        public List<RateioItemDto> Planos { get; set; } = new();
        public List<RateioItemDto> CentrosCusto { get; set; } = new();
    }

    public class ResultadoExtratoConciliacao
    {
        public decimal SaldoAnterior { get; set; }
        public List<ItemExtratoConciliacao> Itens { get; set; } = new();
        /// <summary>
        /// Recomputed on every read: the opening balance plus the Valor of all items, reconciled or
        /// not, and a null Itens counts as zero. Example: SaldoAnterior 100 with items 50 and -30
        /// gives 120.
        /// </summary>
        public decimal SaldoFinal => SaldoAnterior + (Itens?.Sum(i => i.Valor) ?? 0);
    }
}
