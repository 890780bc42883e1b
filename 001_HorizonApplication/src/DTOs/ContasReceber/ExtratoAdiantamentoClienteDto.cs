/*
 * Holds one line of a customer's advance statement: its date, customer, document, movement type,
 * amount and the running balance that the caller fills in.
 */
namespace Horizon.Application.DTOs.ContasReceber;

public class ExtratoAdiantamentoClienteDto
{
    public DateTime DataMovimento { get; set; }
    public string ClienteNome { get; set; } = string.Empty;
    public string DocumentoNome { get; set; } = string.Empty;
    public string NumeroDocumento { get; set; } = string.Empty;
    public string TipoMovimento { get; set; } = string.Empty;
    public decimal Valor { get; set; }
    /// <summary>
    /// Only an exact "Abatimento" type is negated, so Valor 150 gives -150; any other type keeps
    /// the amount positive.
    /// </summary>
    public decimal ValorSinalizado => TipoMovimento == "Abatimento" ? -Valor : Valor;
    public decimal SaldoAcumulado { get; set; }
}
