/*
 * Holds one row of the received-accounts report: the titularity, cost center, customer, document
 * and parcel, plus the receipt date and settlement type. It also carries the financial plan with
 * its percentage, gross, discount, retention and received amounts, and the account that took the
 * payment.
 */
namespace Horizon.Application.DTOs.ContasReceber;

public class RelatorioContasRecebidasDto
{
    public string Titularidade { get; set; } = string.Empty;
    public string CentroCusto { get; set; } = string.Empty;
    public string Cliente { get; set; } = string.Empty;
    public string Documento { get; set; } = string.Empty;
    public string NumeroDocumento { get; set; } = string.Empty;
    public string Parcela { get; set; } = string.Empty;
    public DateTime DataRecebimento { get; set; }
    public string TipoBaixa { get; set; } = string.Empty;
    public string PlanoFinanceiro { get; set; } = string.Empty;
    public decimal PlanoFinanceiroPercentual { get; set; }
    public decimal ValorBruto { get; set; }
    public decimal Desconto { get; set; }
    public decimal Retencao { get; set; }
    public decimal ValorRecebido { get; set; }
    /// <summary>
    /// Kept apart from Titularidade at the top, since the receiving account's titularity can differ
    /// from the title's.
    /// </summary>
    public string TitularidadeConta { get; set; } = string.Empty;
    public string ContaRecebimento { get; set; } = string.Empty;
}
