using Horizon.Domain.Entities.Essenciais;
using System;

namespace Horizon.Domain.Entities.ContasPagar
{
    /// <summary>
    /// Representa o rateio proporcional de um valor de despesa por diferentes Centros de Custo (apenas analítico).
    /// </summary>
    public class RateioCentroCustoPagar
    {
        public int Id { get; set; }

        public int TituloPagarId { get; set; }
        public TituloPagar TituloPagar { get; set; }

        public int CentroCustoId { get; set; }
        public CentroCusto CentroCusto { get; set; }

        /// <summary>
        /// This class has no DataAnnotations, so Validar is the only place these bounds are
        /// enforced. Percentual uses a 0–100 scale: 25 on a 1,000.00 expense corresponds to 250.00.
        /// </summary>
        public decimal Percentual { get; set; }

        public decimal Valor { get; set; }

        /// <summary>
        /// Aplica as regras de validação de integridade e campos obrigatórios para a entidade RateioCentroCustoPagar.
        /// </summary>
        public void Validar()
        {
            if (TituloPagarId <= 0)
            {
                throw new ArgumentException("O Título a Pagar associado é obrigatório.");
            }

            if (CentroCustoId <= 0)
            {
                throw new ArgumentException("O Centro de Custo é obrigatório.");
            }

            // Each row is checked alone; the total across a title's rows is not.
            if (Percentual < 0m || Percentual > 100m)
            {
                throw new ArgumentException("O percentual do rateio por centro de custo deve estar entre 0 e 100.");
            }

            if (Valor < 0m)
            {
                throw new ArgumentException("O valor do rateio por centro de custo não pode ser negativo.");
            }
        }
    }
}
