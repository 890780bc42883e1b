namespace Horizon.Application.DTOs.ContasPagar;

/// <summary>
/// DTO plana de evoluções (ACRÉSCIMO / DESCONTO) de títulos a pagar para o relatório A6.
/// Cada linha carrega código do título, credor, documento, número do documento,
/// dados da parcela, movimento da evolução (com sinal) e plano financeiro.
/// </summary>
public class RelatorioAcrescimoDescontoDto
{
    /// <summary>Id da evolução (PagarEvolucao)</summary>
    public int EvolucaoId { get; set; }

    /// <summary>Código do título</summary>
    public string TituloCodigo { get; set; } = string.Empty;

    /// <summary>Nome do credor</summary>
    public string CredorNome { get; set; } = string.Empty;

    /// <summary>Nome-exibição do documento do título</summary>
    public string DocumentoNome { get; set; } = string.Empty;

    /// <summary>Número do documento do título</summary>
    public string NumeroDocumento { get; set; } = string.Empty;

    /// <summary>Data do registro da evolução</summary>
    public DateTime DataRegistro { get; set; }

    /// <summary>Tipo da evolução — Acréscimo ou Desconto</summary>
    public string TipoMovimento { get; set; } = string.Empty;

    /// <summary>Valor da evolução (valor do movimento)</summary>
    public decimal ValorMovimento { get; set; }

    /// <summary>Valor sinalizado: negativo para Acréscimo, positivo para Desconto</summary>
    public decimal ValorSinalizado => TipoMovimento == "Acréscimo" ? -ValorMovimento : ValorMovimento;

    /// <summary>Nome-exibição do plano financeiro da evolução</summary>
    public string PlanoFinanceiroDescricao { get; set; } = string.Empty;

    /// <summary>Valor original da parcela</summary>
    public decimal ValorOriginalParcela { get; set; }

    /// <summary>Valor atual da parcela após a evolução</summary>
    public decimal ValorAtualParcela { get; set; }

    /// <summary>Valor original com sinal informado no relatório: ex. -1000,00</summary>
    public decimal ValorOriginalSinalizado => -ValorOriginalParcela;

    /// <summary>Valor atual com sinal informado no relatório</summary>
    public decimal ValorAtualSinalizado => -ValorAtualParcela;
}
