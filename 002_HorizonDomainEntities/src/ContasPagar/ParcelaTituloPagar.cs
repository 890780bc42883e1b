/*
 * Describes one installment of a payable title: its due date, face value and incremental surcharge
 * and discount totals, plus collections of payments, payment-method splits and value changes.
 * ValorLiquidoAtual derives the current amount from the stored fields. Validar throws
 * ArgumentException at the first broken rule and does not look at the collections.
 */
using Horizon.Domain.Entities.Essenciais;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.ContasPagar
{
    /// <summary>
    /// Representa individualmente uma parcela de um Título a Pagar.
    /// Serve de âncora obrigatória para baixas, formas de pagamento e análise de fluxo de caixa.
    /// </summary>
    public class ParcelaTituloPagar
    {
        public int Id { get; set; }

        [Required]
        public int TituloPagarId { get; set; }
        public TituloPagar TituloPagar { get; set; }

        [Required]
        [Display(Name = "Número da Parcela")]
        public int NumeroParcela { get; set; }

        /// <summary>
        /// Nullable so that a missing date stays null for both Required and the HasValue check in
        /// Validar.
        /// </summary>
        [Required]
        [Display(Name = "Data de Vencimento")]
        public DateTime? DataVencimento { get; set; }

        [Required]
        [Display(Name = "Valor da Parcela")]
        public decimal ValorParcela { get; set; }

        /// <summary>
        /// Starts false, and nothing in this class sets it or compares it with the recorded Baixas.
        /// </summary>
        [Display(Name = "Quitada")]
        public bool Quitada { get; set; } = false;

        [Display(Name = "Valor Acréscimo Incremental")]
        public decimal ValorAcrescimoIncremental { get; set; }

        [Display(Name = "Valor Desconto Incremental")]
        public decimal ValorDescontoIncremental { get; set; }

        [Display(Name = "Valor Líquido Incremental")]
        public decimal ValorLiquidoIncremental { get; set; }

        /// <summary>
        /// Computed on each read as the parcel value plus surcharges minus discounts, with
        /// ValorLiquidoIncremental not taking part. Example: 100 + 10 - 5 gives 105.
        /// </summary>
        public decimal ValorLiquidoAtual => ValorParcela + ValorAcrescimoIncremental - ValorDescontoIncremental;

        /// <summary>
        /// Each collection starts as an empty list, so items can be added to a new instance without
        /// a null check.
        /// </summary>
        public ICollection<BaixaTituloPagar> Baixas { get; set; } = new List<BaixaTituloPagar>();
        public ICollection<FormaPagamentoParcelaPagar> FormasPagamento { get; set; } = new List<FormaPagamentoParcelaPagar>();
        public ICollection<AcrescimoDescontoParcelaPagar> Evolucoes { get; set; } = new List<AcrescimoDescontoParcelaPagar>();

        /// <summary>
        /// Aplica as regras de validação de integridade e campos obrigatórios para a entidade ParcelaTituloPagar.
        /// </summary>
        public void Validar()
        {
            if (TituloPagarId <= 0)
            {
                throw new ArgumentException("O Título a Pagar associado é obrigatório.");
            }

            // Zero and negative numbers are rejected, so the lowest accepted installment number is
            // 1.
            if (NumeroParcela <= 0)
            {
                throw new ArgumentException("O número da parcela deve ser maior que zero.");
            }

            if (!DataVencimento.HasValue)
            {
                throw new ArgumentException("A data de vencimento da parcela é obrigatória.");
            }

            if (ValorParcela <= 0m)
            {
                throw new ArgumentException("O valor da parcela deve ser maior que zero.");
            }
        }
    }
}
