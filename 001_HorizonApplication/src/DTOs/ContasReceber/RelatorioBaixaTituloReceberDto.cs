/*
 * Carries one settlement of a receivable parcel for reporting. Each row links the settlement's id,
 * date, gross and net values and type to its parcel, its title, document, customer, titularity and
 * receiving account, with no logic of its own.
 */
namespace Horizon.Application.DTOs.ContasReceber;

public class RelatorioBaixaTituloReceberDto
{
    public int BaixaId { get; set; }
    public DateTime DataBaixa { get; set; }
    public decimal ValorLiquido { get; set; }
    public decimal ValorBruto { get; set; }
    public string TipoBaixa { get; set; } = string.Empty;
    public int ParcelaId { get; set; }
    public int NumeroParcela { get; set; }
    /// <summary>
    /// Nullable here while DataBaixa is not, so report code must handle a parcel with no due date.
    /// </summary>
    public DateTime? DataVencimento { get; set; }
    public int TituloId { get; set; }
    public string CodigoTitulo { get; set; } = string.Empty;
    public string DocumentoNome { get; set; } = string.Empty;
    public string NumeroDocumento { get; set; } = string.Empty;
    public string ClienteNome { get; set; } = string.Empty;
    public string TitularidadeNome { get; set; } = string.Empty;
    public string ContaRecebimento { get; set; } = string.Empty;
}
