namespace Horizon.Application.DTOs.ContasPagar;

/// <summary>
/// DTO plana de uma parcela em aberto para o relatório A1 — Direito x Planos (Contas a Pagar).
/// Carrega todos os campos que aparecerão no relatório, já achatados e prontos
/// para o mapeamento QuestPDF. Uma mesma parcela gera tantas rows quantos rateios
/// de plano financeiro ela possuir.
/// </summary>
public class RelatorioContasPagarDto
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

    /// <summary>Data de vencimento da parcela</summary>
    public DateTime DataVencimento { get; set; }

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

    /// <summary>Valor líquido atual da parcela</summary>
    public decimal ValorLiquido { get; set; }

    /// <summary>Valor líquido incremental mostrado no PDF</summary>
    public decimal ValorLiquidoIncremental { get; set; }
}
