using Horizon.Domain.Entities.Essenciais;
using System;

namespace Horizon.Domain.Entities.ContasPagar
{
    /// <summary>
    /// Representa o rateio proporcional de um valor por diferentes Plano Financeiros (Múltiplos Planos),
    /// suportando consultas analíticas de resultado gerencial e consolidação contábil sem perda de dados.
    /// </summary>
    public class RateioPlanoPagar
    {
        public int Id { get; set; }

        public int TituloPagarId { get; set; }

        public int PlanoFinanceiroId { get; set; }
        public PlanoFinanceiro PlanoFinanceiro { get; set; }

        /// <summary>
        /// 0–100 scale, both ends inclusive: 12.5 on an 800.00 title corresponds to 100.00. Validar
        /// checks the two fields separately, not that they agree.
        /// </summary>
        public decimal Percentual { get; set; }

        public decimal Valor { get; set; }

        public TituloPagar TituloPagar { get; set; }

        /// <summary>
        /// Aplica as regras de validação de integridade e campos obrigatórios para a entidade RateioPlanoPagar.
        /// </summary>
        public void Validar()
        {
            // No DataAnnotations here, so these are the only checks on this class. Zero amounts
            // and zero percentages pass.
            if (TituloPagarId <= 0)
            {
                throw new ArgumentException("O Título a Pagar associado é obrigatório.");
            }

            if (PlanoFinanceiroId <= 0)
            {
                throw new ArgumentException("O Plano Financeiro é obrigatório.");
            }

            if (Percentual < 0m || Percentual > 100m)
            {
                throw new ArgumentException("O percentual do rateio do plano financeiro deve estar entre 0 e 100.");
            }

            if (Valor < 0m)
            {
                throw new ArgumentException("O valor do rateio do plano financeiro não pode ser negativo.");
            }
        }
    }
}
