using Horizon.Domain.Entities.Essenciais;
using System;

namespace Horizon.Domain.Entities.ContasPagar
{
    /// <summary>
    /// Representa uma retenção, imposto ou tributo retido na fonte incidente no cabeçalho de um Título a Pagar.
    /// </summary>
    public class RetencaoTituloPagar
    {
        public int Id { get; set; }

        public int TituloPagarId { get; set; }

        public int PlanoFinanceiroId { get; set; }
        public PlanoFinanceiro PlanoFinanceiro { get; set; }

        /// <summary>
        /// Defaults to "Desconto", so the blank check fails only when Tipo is set to null or
        /// whitespace; any other text passes.
        /// </summary>
        public string Tipo { get; set; } = "Desconto";

        public decimal Valor { get; set; }

        public TituloPagar TituloPagar { get; set; }

        /// <summary>
        /// Aplica as regras de validação de integridade e campos obrigatórios para a entidade RetencaoTituloPagar.
        /// </summary>
        public void Validar()
        {
            if (TituloPagarId <= 0)
            {
                throw new ArgumentException("O Título a Pagar associado é obrigatório.");
            }

            if (PlanoFinanceiroId <= 0)
            {
                throw new ArgumentException("O Plano Financeiro da retenção é obrigatório.");
            }

            if (string.IsNullOrWhiteSpace(Tipo))
            {
                throw new ArgumentException("O tipo da retenção é obrigatório.");
            }

            // Zero is accepted, so a withholding row may carry no amount.
            if (Valor < 0m)
            {
                throw new ArgumentException("O valor da retenção não pode ser negativo.");
            }
        }
    }
}
