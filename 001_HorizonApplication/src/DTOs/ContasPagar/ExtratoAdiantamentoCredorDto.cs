namespace Horizon.Application.DTOs.ContasPagar;

/// <summary>
/// DTO plana de movimentos de adiantamento e abatimento de adiantamento
/// para o relatório A8.
/// Carrega o nome do credor, o documento e o número do documento.
/// </summary>
public class ExtratoAdiantamentoCredorDto
{
    /// <summary>Data do movimento</summary>
    public DateTime DataMovimento { get; set; }

    /// <summary>Nome do credor</summary>
    public string CredorNome { get; set; } = string.Empty;

    /// <summary>Nome-exibição do documento do título</summary>
    public string DocumentoNome { get; set; } = string.Empty;

    /// <summary>Número do documento do título</summary>
    public string NumeroDocumento { get; set; } = string.Empty;

    /// <summary>Tipo do movimento — Adiantamento ou Abatimento</summary>
    public string TipoMovimento { get; set; } = string.Empty;

    /// <summary>Valor do movimento</summary>
    public decimal Valor { get; set; }

    /// <summary>Saldo acumulado</summary>
    public decimal SaldoAcumulado { get; set; }

    /// <summary>Valor sinalizado: positivo para Adiantamento, negativo para Abatimento</summary>
    public decimal ValorSinalizado => TipoMovimento == "Abatimento" ? -Valor : Valor;
}
