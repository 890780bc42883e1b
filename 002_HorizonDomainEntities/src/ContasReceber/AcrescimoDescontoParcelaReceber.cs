/*
 * Records one adjustment to a receivable installment: an added amount and a discount amount, each
 * optionally tied to its own financial plan entry, plus the installment's net value after the
 * change. Validar enforces only three things: the installment link, a set registration date and a
 * non-negative net value. It throws ArgumentException at the first rule broken.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Domain.Entities.ContasReceber
{
    public class AcrescimoDescontoParcelaReceber
    {
        public int Id { get; set; }

        [Required]
        public int ParcelaTituloReceberId { get; set; }
        public ParcelaTituloReceber? ParcelaTituloReceber { get; set; }

        [Required]
        [Display(Name = "Data")]
        public DateTime DataRegistro { get; set; } = DateTime.Today;

        [Display(Name = "Valor de Acréscimo")]
        public decimal ValorAcrescimo { get; set; }

        [Display(Name = "Plano Financeiro do Acréscimo")]
        public int? PlanoFinanceiroAcrescimoId { get; set; }
        public PlanoFinanceiro? PlanoFinanceiroAcrescimo { get; set; }

        [Display(Name = "Valor de Desconto")]
        public decimal ValorDesconto { get; set; }

        [Display(Name = "Plano Financeiro do Desconto")]
        public int? PlanoFinanceiroDescontoId { get; set; }
        public PlanoFinanceiro? PlanoFinanceiroDesconto { get; set; }

        [Required]
        [Display(Name = "Valor Líquido Atual")]
        public decimal ValorLiquidoAtual { get; set; }

        public void Validar()
        {
            if (ParcelaTituloReceberId <= 0)
                throw new ArgumentException("A Parcela do Título a Pagar associada é obrigatória.");

            if (DataRegistro == default)
                throw new ArgumentException("A data de registro é obrigatória.");

            if (ValorLiquidoAtual < 0)
                throw new ArgumentException("O valor líquido atual não pode ser negativo.");
        }
    }
}
