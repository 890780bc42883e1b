namespace Horizon.Application.DTOs.ContasPagar;

/// <summary>
/// DTO plana de baixas de títulos a pagar para o relatório A7 — baixa a pagar por títulos.
/// Carrega os dados da baixa, da parcela baixada, do título e do credor.
/// </summary>
public class RelatorioBaixaTituloPagarDto
{
    /// <summary>Id da baixa (PagarBaixa)</summary>
    public int BaixaId { get; set; }

    /// <summary>Data da baixa</summary>
    public DateTime DataBaixa { get; set; }

    /// <summary>Tipo da baixa — ex.: Pagamento à vista, PIX, Transferência, TED, DOC, Cheque, Boleto</summary>
    public string TipoBaixa { get; set; } = string.Empty;

    /// <summary>Valor líquido baixado</summary>
    public decimal ValorLiquido { get; set; }

    /// <summary>Valor bruto da baixa</summary>
    public decimal ValorBruto { get; set; }

    /// <summary>Id da parcela baixada</summary>
    public int ParcelaId { get; set; }

    /// <summary>Número da parcela (1, 2, 3…)</summary>
    public int NumeroParcela { get; set; }

    /// <summary>Data de vencimento da parcela</summary>
    public DateTime? DataVencimento { get; set; }

    /// <summary>Id do título</summary>
    public int TituloId { get; set; }

    /// <summary>Código do título</summary>
    public string CodigoTitulo { get; set; } = string.Empty;

    /// <summary>Nome-exibição do documento do título</summary>
    public string DocumentoNome { get; set; } = string.Empty;

    /// <summary>Número do documento do título</summary>
    public string NumeroDocumento { get; set; } = string.Empty;

    /// <summary>Nome do credor</summary>
    public string CredorNome { get; set; } = string.Empty;

    /// <summary>Nome da titularidade do título</summary>
    public string TitularidadeNome { get; set; } = string.Empty;

    /// <summary>Identificação da conta de pagamento</summary>
    public string ContaPagamento { get; set; } = string.Empty;
}
