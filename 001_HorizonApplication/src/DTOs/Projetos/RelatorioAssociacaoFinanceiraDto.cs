/*
 * Flat report row tying a financial association to a project task and the document, creditor or
 * client, plan and instalment involved.
 */
namespace Horizon.Application.DTOs.Projetos;

public class RelatorioAssociacaoFinanceiraDto
{
    public int AssociacaoId { get; set; }
    public int ProjetoId { get; set; }
    public string ProjetoNome { get; set; } = string.Empty;
    public string Mascara { get; set; } = string.Empty;
    public int TarefaId { get; set; }
    /// <summary>
    /// Document and plan ids are nullable, whereas their name strings start empty rather than null.
    /// </summary>
    public int? DocumentoId { get; set; }
    public string DocumentoNome { get; set; } = string.Empty;
    public string NumeroDocumento { get; set; } = string.Empty;
    public int CredorClienteId { get; set; }
    public string CredorClienteNome { get; set; } = string.Empty;
    public int? PlanoFinanceiroId { get; set; }
    public string PlanoFinanceiroNome { get; set; } = string.Empty;
    public int ParcelaId { get; set; }
    public int NumeroParcela { get; set; }
    public decimal ValorAssociado { get; set; }
    public string TipoAssociacao { get; set; } = string.Empty;
    /// <summary>
    /// Separate nullable net amounts for paying and receiving; either may be unset.
    /// </summary>
    public decimal? ValorLiquidoPagar { get; set; }
    public decimal? ValorLiquidoReceber { get; set; }
}
