/*
 * Holds one cash or bank movement with its document, titularidade, total value and the account it
 * hits. It also owns two collections of rateio lines, one split by plano financeiro and one by
 * centro de custo. Validar checks the header fields and the account exclusivity and throws on the
 * first failure. It does not inspect the rateio lines, which carry their own Validar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Domain.Entities.CaixasBanco;

public class MovimentacaoFinanceira
{
    public int Id { get; set; }

    [Required(ErrorMessage = "O Número do Documento é obrigatório.")]
    [MaxLength(50)]
    [Display(Name = "Nº do Documento")]
    public string NumeroDocumento { get; set; } = "S/N";

    [Required]
    [Display(Name = "Data da Movimentação")]
    public DateTime DataMovimentacao { get; set; } = DateTime.Today;

    [Required]
    [MaxLength(20)]
    [Display(Name = "Tipo")]
    public string TipoMovimentacao { get; set; } = "Entrada";

    [Required]
    [Display(Name = "Titularidade")]
    public int TitularidadeId { get; set; }
    public Titularidade? Titularidade { get; set; }

    [Required]
    [Display(Name = "Documento")]
    public int DocumentoId { get; set; }
    public Documento? Documento { get; set; }

    [Required]
    [Range(0.01, double.MaxValue, ErrorMessage = "O valor deve ser maior que zero.")]
    public decimal ValorTotal { get; set; }

    // Ligações Caixa / Banco (Exclusividade mútua: apenas uma das duas pode estar preenchida por movimentação)
    public int? ContaCaixaId { get; set; }
    public ContaCaixa? ContaCaixa { get; set; }

    public int? ContaBancoId { get; set; }
    public ContaBanco? ContaBanco { get; set; }

    [MaxLength(255)]
    [Display(Name = "Observações")]
    public string? Observacao { get; set; }

    // Relações de Rateio (Plano Financeiro e Centro de Custo)
    public ICollection<RateioPlanoMovimentacao> RateiosPlanos { get; set; } = new List<RateioPlanoMovimentacao>();
    public ICollection<RateioCentroCustoMovimentacao> RateiosCentrosCusto { get; set; } = new List<RateioCentroCustoMovimentacao>();

    public void Validar()
    {
        if (TitularidadeId <= 0) throw new ArgumentException("A Titularidade é obrigatória.");
        if (DocumentoId <= 0) throw new ArgumentException("O Documento é obrigatório.");
        // IsNullOrWhiteSpace runs first and short-circuits, so a null number throws the intended
        // ArgumentException instead of a NullReferenceException on Length.
        if (string.IsNullOrWhiteSpace(NumeroDocumento) || NumeroDocumento.Length > 50) throw new ArgumentException("O Número do Documento é obrigatório e deve ter no máximo 50 caracteres.");
        if (string.IsNullOrWhiteSpace(TipoMovimentacao) || TipoMovimentacao.Length > 20) throw new ArgumentException("O Tipo de Movimentação é obrigatório e deve ter no máximo 20 caracteres.");
        if (ValorTotal <= 0) throw new ArgumentException("O Valor Total deve ser maior que zero.");
        // Exactly one of cash or bank must be set, the same exclusivity stated in the comment
        // above the fields.
        if ((ContaCaixaId.HasValue && ContaBancoId.HasValue) || (!ContaCaixaId.HasValue && !ContaBancoId.HasValue)) throw new ArgumentException("Deve ser informada uma Conta Banco OU uma Conta Caixa para a movimentação.");
        if (Observacao?.Length > 255) throw new ArgumentException("As Observações não podem exceder 255 caracteres.");
    }
}
