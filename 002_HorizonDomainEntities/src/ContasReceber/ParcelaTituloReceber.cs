/*
 * Models one installment of a receivable title, holding its number, due date, base value and the
 * running totals of additions and discounts. It owns three child collections: settlements,
 * receiving-method slices and adjustment records. ValorLiquidoAtual derives the current amount
 * from the base value and the two incremental totals each time it is read. Validar checks only the
 * installment's own fields and throws ArgumentException on the first failure; the children are not
 * validated through it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Horizon.Domain.Entities.ContasReceber
{
    public class ParcelaTituloReceber
    {
        public int Id { get; set; }

        [Required]
        public int TituloReceberId { get; set; }
        public TituloReceber? TituloReceber { get; set; }

        [Required]
        [Display(Name = "Número da Parcela")]
        public int NumeroParcela { get; set; }

        [Required]
        [Display(Name = "Data de Vencimento")]
        public DateTime? DataVencimento { get; set; }

        [Required]
        [Display(Name = "Valor da Parcela")]
        public decimal ValorParcela { get; set; }

        [Display(Name = "Quitada")]
        public bool Quitada { get; set; }

        [Display(Name = "Valor Acréscimo Incremental")]
        public decimal ValorAcrescimoIncremental { get; set; }

        [Display(Name = "Valor Desconto Incremental")]
        public decimal ValorDescontoIncremental { get; set; }

        [Display(Name = "Valor Líquido Incremental")]
        public decimal ValorLiquidoIncremental { get; set; }

        /// <summary>
        /// Computed on each read and has no setter. For example, 100 + 10 - 5 gives 105;
        /// ValorLiquidoIncremental takes no part in this sum.
        /// </summary>
        public decimal ValorLiquidoAtual => ValorParcela + ValorAcrescimoIncremental - ValorDescontoIncremental;

        public ICollection<BaixaTituloReceber> Baixas { get; set; } = new List<BaixaTituloReceber>();
        public ICollection<FormaRecebimentoParcelaReceber> FormasRecebimento { get; set; } = new List<FormaRecebimentoParcelaReceber>();
        public ICollection<AcrescimoDescontoParcelaReceber> Evolucoes { get; set; } = new List<AcrescimoDescontoParcelaReceber>();

        public void Validar()
        {
            if (TituloReceberId <= 0)
                throw new ArgumentException("O Título a Pagar associado é obrigatório.");

            if (NumeroParcela <= 0)
                throw new ArgumentException("O número da parcela deve ser maior que zero.");

            if (DataVencimento == null)
                throw new ArgumentException("A data de vencimento da parcela é obrigatória.");

            if (ValorParcela <= 0)
                throw new ArgumentException("O valor da parcela deve ser maior que zero.");
        }
    }
}
