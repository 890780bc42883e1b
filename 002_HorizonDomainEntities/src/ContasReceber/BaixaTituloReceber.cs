/*
 * Records a settlement of a receivable installment: gross and net amounts, the date, a free-text
 * settlement type and the cash or bank account that took the money. Validar checks its rules in a
 * fixed order and throws ArgumentException with the first broken rule's message. A record with
 * several problems therefore reports only the earliest one.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Domain.Entities.ContasReceber
{
    public class BaixaTituloReceber
    {
        public int Id { get; set; }

        [Required]
        public int ParcelaTituloReceberId { get; set; }
        public ParcelaTituloReceber? Parcela { get; set; }

        [Required]
        [MaxLength(20)]
        [Display(Name = "Tipo de Baixa")]
        public string TipoBaixa { get; set; } = "Recebimento";

        [Required]
        public DateTime DataBaixa { get; set; } = DateTime.Today;

        [Required]
        public decimal ValorBruto { get; set; }

        [Required]
        public decimal ValorLiquido { get; set; }

        public int? ContaCaixaId { get; set; }
        public ContaCaixa? ContaCaixa { get; set; }

        public int? ContaBancoId { get; set; }
        public Essenciais.ContaBanco? ContaBanco { get; set; }

        [MaxLength(240)]
        public string? Observacao { get; set; }

        public void Validar()
        {
            if (ParcelaTituloReceberId <= 0)
                throw new ArgumentException("A Parcela associada à baixa é obrigatória.");

            if (string.IsNullOrWhiteSpace(TipoBaixa))
                throw new ArgumentException("O tipo de baixa é obrigatório.");

            if (DataBaixa == default)
                throw new ArgumentException("A data da baixa é obrigatória.");

            if (ValorBruto <= 0)
                throw new ArgumentException("O valor bruto da baixa deve ser maior que zero.");

            // Net may be zero while gross must be positive, so ValorBruto 50 with ValorLiquido 0
            // passes.
            if (ValorLiquido < 0)
                throw new ArgumentException("O valor líquido da baixa não pode ser negativo.");

            // At least one account is required, and setting both ContaCaixaId and ContaBancoId
            // also passes.
            if (!ContaCaixaId.HasValue && !ContaBancoId.HasValue)
                throw new ArgumentException("É obrigatório informar uma Conta Caixa ou uma Conta Banco para a baixa.");
        }
    }
}
