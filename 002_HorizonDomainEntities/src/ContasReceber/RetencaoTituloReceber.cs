/*
 * Records a withholding against a receivable title, tied to a financial plan entry, with a type
 * label and an amount. Validar requires both links, a non-blank type and a non-negative amount,
 * throwing ArgumentException at the first failure.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Domain.Entities.ContasReceber
{
    public class RetencaoTituloReceber
    {
        public int Id { get; set; }

        public int TituloReceberId { get; set; }
        public TituloReceber? TituloReceber { get; set; }

        public int PlanoFinanceiroId { get; set; }
        public PlanoFinanceiro? PlanoFinanceiro { get; set; }

        /// <summary>
        /// Defaults to "Desconto"; any non-blank text passes Validar, because no fixed set of
        /// values is checked.
        /// </summary>
        public string Tipo { get; set; } = "Desconto";
        public decimal Valor { get; set; }

        public void Validar()
        {
            if (TituloReceberId <= 0)
                throw new ArgumentException("O Título a Pagar associado é obrigatório.");

            if (PlanoFinanceiroId <= 0)
                throw new ArgumentException("O Plano Financeiro da retenção é obrigatório.");

            if (string.IsNullOrWhiteSpace(Tipo))
                throw new ArgumentException("O tipo da retenção é obrigatório.");

            if (Valor < 0)
                throw new ArgumentException("O valor da retenção não pode ser negativo.");
        }
    }
}
