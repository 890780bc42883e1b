using Horizon.Domain.Entities.Essenciais;
using System;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.ContasPagar
{
    /// <summary>
    /// Registra variações manuais de valor (Acréscimo ou Desconto) em uma parcela de título a pagar.
    /// Cada variação carrega seu próprio plano financeiro de origem para garantir a rastreabilidade fiscal.
    /// </summary>
    public class AcrescimoDescontoParcelaPagar
    {
        public int Id { get; set; }

        [Required]
        public int ParcelaTituloPagarId { get; set; }
        public ParcelaTituloPagar ParcelaTituloPagar { get; set; }

        [Required]
        [Display(Name = "Data")]
        public DateTime DataRegistro { get; set; } = DateTime.Today;

        /// <summary>
        /// Validar checks neither amount, and both plan ids are optional, so a row may carry an
        /// addition, a discount, both or neither.
        /// </summary>
        [Display(Name = "Valor de Acréscimo")]
        public decimal ValorAcrescimo { get; set; }

        [Display(Name = "Plano Financeiro do Acréscimo")]
        public int? PlanoFinanceiroAcrescimoId { get; set; }
        public PlanoFinanceiro PlanoFinanceiroAcrescimo { get; set; }

        [Display(Name = "Valor de Desconto")]
        public decimal ValorDesconto { get; set; }

        [Display(Name = "Plano Financeiro do Desconto")]
        public int? PlanoFinanceiroDescontoId { get; set; }
        public PlanoFinanceiro PlanoFinanceiroDesconto { get; set; }

        /// <summary>
        /// Stored value, not recomputed from the parcel by Validar; zero is accepted, negative is
        /// not.
        /// </summary>
        [Required]
        [Display(Name = "Valor Líquido Atual")]
        public decimal ValorLiquidoAtual { get; set; }

        /// <summary>
        /// Aplica as regras de negócio de validação do registro de variações de valor (Acréscimos e Descontos) na parcela a pagar.
        /// </summary>
        public void Validar()
        {
            if (ParcelaTituloPagarId <= 0)
            {
                throw new ArgumentException("A Parcela do Título a Pagar associada é obrigatória.");
            }

            // DataRegistro starts as today's date, so this fails only when default(DateTime) is
            // assigned explicitly.
            if (DataRegistro == default)
            {
                throw new ArgumentException("A data de registro é obrigatória.");
            }

            if (ValorLiquidoAtual < 0m)
            {
                throw new ArgumentException("O valor líquido atual não pode ser negativo.");
            }
        }
    }
}
