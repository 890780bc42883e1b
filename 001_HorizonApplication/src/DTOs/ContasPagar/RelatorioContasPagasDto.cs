namespace Horizon.Application.DTOs.ContasPagar;

/// <summary>
/// DTO plana de uma parcela paga para o relatório A2 — Baixa Contábil (Contas a Pagar).
/// Carrega todos os campos que aparecerão no relatório, já achatados e prontos
/// para o mapeamento QuestPDF. Uma mesma parcela gera tantas rows quantos rateios
/// de plano financeiro ela possuir.
/// </summary>
public class RelatorioContasPagasDto
{
    /// <summary>Titularidade do título</summary>
    public string Titularidade { get; set; } = string.Empty;

    /// <summary>Descrição do centro de custo do título</summary>
    public string CentroCusto { get; set; } = string.Empty;

    /// <summary>Nome do credor</summary>
    public string Credor { get; set; } = string.Empty;

    /// <summary>Nome-exibição do documento do título</summary>
    public string Documento { get; set; } = string.Empty;

    /// <summary>Número do documento do título</summary>
    public string NumeroDocumento { get; set; } = string.Empty;

    /// <summary>Identificação da parcela — ex.: "5/10"</summary>
    public string Parcela { get; set; } = string.Empty;

    /// <summary>Data de pagamento (DataBaixa da baixa)</summary>
    public DateTime DataPagamento { get; set; }

    /// <summary>Tipo da baixa — ex.: Pagamento à vista, PIX, Transferência, TED, DOC, Cheque, Boleto</summary>
    public string TipoBaixa { get; set; } = string.Empty;

    /// <summary>Descrição do plano financeiro do rateio</summary>
    public string PlanoFinanceiro { get; set; } = string.Empty;

    /// <summary>Percentual do plano financeiro no título — ex.: 100 ou 40</summary>
    public decimal PlanoFinanceiroPercentual { get; set; }

    /// <summary>Valor bruto da parcela</summary>
    public decimal ValorBruto { get; set; }

    /// <summary>Desconto original da parcela — mostrado sinalizado no PDF como -desconto</summary>
    public decimal Desconto { get; set; }

    /// <summary>Retenção original da parcela — mostrada sinalizada no PDF como -retenção</summary>
    public decimal Retencao { get; set; }

    /// <summary>Valor pago da baixa</summary>
    public decimal ValorPago { get; set; }

    /// <summary>Titularidade da conta de pagamento</summary>
    public string TitularidadeConta { get; set; } = string.Empty;

    /// <summary>Identificação da conta de pagamento — ex.: "CPF ***.***.***-** / Banco"</summary>
    public string ContaPagamento { get; set; } = string.Empty;
}
