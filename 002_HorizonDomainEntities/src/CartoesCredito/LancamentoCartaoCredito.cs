/*
 * Records one credit card expense with its issue date and invoice due date. It links the expense
 * to a card, titularidade, plano financeiro and centro de custo. It can also point to a generated
 * payable title. Validar requires the description, both dates, a positive value and all four
 * mandatory links, and throws on the first failure.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Domain.Entities.CartoesCredito;

public class LancamentoCartaoCredito
{
    public int Id { get; set; }

    [Required(ErrorMessage = "A descrição do gasto é obrigatória.")]
    [MaxLength(200)]
    [Display(Name = "Descrição do Gasto")]
    public string Descricao { get; set; } = string.Empty;

    [Required]
    [Display(Name = "Data de Emissão")]
    public DateTime DataEmissao { get; set; }

    [Required]
    [Display(Name = "Vencimento da Fatura")]
    public DateTime DataVencimentoFatura { get; set; }

    [Required]
    [Display(Name = "Valor")]
    public decimal Valor { get; set; }

    // Relacionamento com Cartão de Crédito
    [Required]
    public int CartaoCreditoId { get; set; }
    public CartaoCredito? CartaoCredito { get; set; }

    // Relacionamento com Titularidade
    [Required]
    public int TitularidadeId { get; set; }
    public Titularidade? Titularidade { get; set; }

    // Relacionamento com Plano Financeiro (Categoria)
    [Required]
    public int PlanoFinanceiroId { get; set; }
    public PlanoFinanceiro? PlanoFinanceiro { get; set; }

    // Relacionamento com Centro de Custo
    [Required]
    public int CentroCustoId { get; set; }
    public CentroCusto? CentroCusto { get; set; }

    // Rastreabilidade com Contas a Pagar
    public int? TituloPagarGeradoId { get; set; }
    public Horizon.Domain.Entities.ContasPagar.TituloPagar? TituloPagarGerado { get; set; }

    public void Validar()
    {
        // Whitespace-only text counts as missing, and the null check short-circuits before Length
        // is read.
        if (string.IsNullOrWhiteSpace(Descricao) || Descricao.Length > 200) throw new ArgumentException("A Descrição do Gasto é obrigatória e deve ter no máximo 200 caracteres.");
        if (DataEmissao == default) throw new ArgumentException("A Data de Emissão é obrigatória.");
        if (DataVencimentoFatura == default) throw new ArgumentException("O Vencimento da Fatura é obrigatório.");
        // Zero and negative amounts are both rejected, so refunds cannot be entered as negative
        // values here.
        if (Valor <= 0) throw new ArgumentException("O Valor do lançamento deve ser maior que zero.");
        if (CartaoCreditoId <= 0) throw new ArgumentException("O Cartão de Crédito é obrigatório.");
        if (TitularidadeId <= 0) throw new ArgumentException("A Titularidade é obrigatória.");
        if (PlanoFinanceiroId <= 0) throw new ArgumentException("O Plano Financeiro é obrigatório.");
        if (CentroCustoId <= 0) throw new ArgumentException("O Centro de Custo é obrigatório.");
    }
}
