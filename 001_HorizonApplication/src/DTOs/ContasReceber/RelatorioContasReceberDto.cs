/*
 * Holds one open-receivable report row per parcel and financial plan, with its titularity, cost
 * center, customer, document and due date. It also carries gross, discount, retention and net
 * values and a running net total.
 */
namespace Horizon.Application.DTOs.ContasReceber;

public class RelatorioContasReceberDto
{
    public string Titularidade { get; set; } = string.Empty;
    public string CentroCusto { get; set; } = string.Empty;
    public string Cliente { get; set; } = string.Empty;
    public string Documento { get; set; } = string.Empty;
    public string NumeroDocumento { get; set; } = string.Empty;
    public string Parcela { get; set; } = string.Empty;
    public DateTime DataVencimento { get; set; }
    public string PlanoFinanceiro { get; set; } = string.Empty;
    /// <summary>
    /// Comes paired with the plan name on the same row, so one parcel can show up once per plan.
    /// </summary>
    public decimal PlanoFinanceiroPercentual { get; set; }
    public decimal ValorBruto { get; set; }
    public decimal Desconto { get; set; }
    public decimal Retencao { get; set; }
    public decimal ValorLiquido { get; set; }
    /// <summary>
    /// Nothing here derives this from ValorLiquido, so whoever builds the rows must fill in the
    /// running total in order.
    /// </summary>
    public decimal ValorLiquidoIncremental { get; set; }
}
