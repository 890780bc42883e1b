/*
 * Carries one surcharge or discount entry on a receivable parcel for reporting. It holds the entry
 * amount, the parcel's original and current values, and the title, customer, document and
 * financial plan it belongs to.
 */
namespace Horizon.Application.DTOs.ContasReceber;

public class RelatorioAcrescimoDescontoReceberDto
{
    public int EvolucaoId { get; set; }
    public DateTime DataRegistro { get; set; }
    public decimal ValorMovimento { get; set; }
    public decimal ValorOriginalParcela { get; set; }
    public decimal ValorAtualParcela { get; set; }
    /// <summary>
    /// Only the exact string "Acréscimo" stays positive. Any other type, even an empty one, is
    /// negated, so ValorMovimento 30 with "Desconto" yields -30.
    /// </summary>
    public decimal ValorSinalizado => TipoMovimento == "Acréscimo" ? ValorMovimento : -ValorMovimento;
    /// <summary>
    /// Unlike ValorSinalizado, these return the parcel values unchanged whatever the movement type.
    /// </summary>
    public decimal ValorOriginalSinalizado => ValorOriginalParcela;
    public decimal ValorAtualSinalizado => ValorAtualParcela;

    public string TituloCodigo { get; set; } = string.Empty;
    public string ClienteNome { get; set; } = string.Empty;
    public string DocumentoNome { get; set; } = string.Empty;
    public string NumeroDocumento { get; set; } = string.Empty;
    public string TipoMovimento { get; set; } = string.Empty;
    public string PlanoFinanceiroDescricao { get; set; } = string.Empty;
}
