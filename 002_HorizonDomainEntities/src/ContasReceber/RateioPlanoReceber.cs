/*
 * Splits a receivable title across financial plan entries, each row carrying a percentage and an
 * amount. Validar throws ArgumentException on the first broken rule. Title and plan links must be
 * positive ids, the percentage must sit within 0 to 100 inclusive, and the amount cannot be
 * negative.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Domain.Entities.ContasReceber
{
    public class RateioPlanoReceber
    {
        public int Id { get; set; }

        public int TituloReceberId { get; set; }
        public TituloReceber? TituloReceber { get; set; }

        public int PlanoFinanceiroId { get; set; }
        public PlanoFinanceiro? PlanoFinanceiro { get; set; }

        public decimal Percentual { get; set; }
        public decimal Valor { get; set; }

        public void Validar()
        {
            if (TituloReceberId <= 0)
                throw new ArgumentException("O Título a Pagar associado é obrigatório.");

            if (PlanoFinanceiroId <= 0)
                throw new ArgumentException("O Plano Financeiro é obrigatório.");

            if (Percentual < 0 || Percentual > 100)
                throw new ArgumentException("O percentual do rateio do plano financeiro deve estar entre 0 e 100.");

            // Zero passes, so a row of 0 percent and 0 value is accepted.
            if (Valor < 0)
                throw new ArgumentException("O valor do rateio do plano financeiro não pode ser negativo.");
        }
    }
}
