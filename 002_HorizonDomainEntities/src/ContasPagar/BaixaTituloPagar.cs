/*
 * Records one payment or reversal against a payable installment, with gross and net amounts and
 * the cash or bank account used. Validar throws ArgumentException at the first broken rule,
 * including when neither account id is set.
 */
using Horizon.Domain.Entities.Essenciais;
using System;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.ContasPagar
{
    /// <summary>
    /// Representa uma movimentação financeira de pagamento ou estorno de uma parcela de título a pagar.
    /// </summary>
    public class BaixaTituloPagar
    {
        public int Id { get; set; }

        [Required]
        public int ParcelaTituloPagarId { get; set; }
        public ParcelaTituloPagar Parcela { get; set; }

        [Required]
        [MaxLength(20)]
        [Display(Name = "Tipo de Baixa")]
        public string TipoBaixa { get; set; } = "Pagamento";

        [Required]
        public DateTime DataBaixa { get; set; } = DateTime.Today;

        [Required]
        public decimal ValorBruto { get; set; }

        [Required]
        public decimal ValorLiquido { get; set; }

        public int? ContaCaixaId { get; set; }
        public ContaCaixa ContaCaixa { get; set; }

        public int? ContaBancoId { get; set; }
        public ContaBanco ContaBanco { get; set; }

        [MaxLength(240)]
        public string Observacao { get; set; }

        public void Validar()
        {
            if (ParcelaTituloPagarId <= 0)
            {
                throw new ArgumentException("A Parcela associada à baixa é obrigatória.");
            }

            if (string.IsNullOrWhiteSpace(TipoBaixa))
            {
                throw new ArgumentException("O tipo de baixa é obrigatório.");
            }

            if (DataBaixa == default)
            {
                throw new ArgumentException("A data da baixa é obrigatória.");
            }

            // Gross must be positive while net may be zero, so ValorBruto 50 with ValorLiquido 0
            // passes.
            if (ValorBruto <= 0m)
            {
                throw new ArgumentException("O valor bruto da baixa deve ser maior que zero.");
            }

            if (ValorLiquido < 0m)
            {
                throw new ArgumentException("O valor líquido da baixa não pode ser negativo.");
            }

            // Either account id satisfies this check, and setting both passes as well.
            if (ContaCaixaId == null && ContaBancoId == null)
            {
                throw new ArgumentException("É obrigatório informar uma Conta Caixa ou uma Conta Banco para a baixa.");
            }
        }
    }
}
