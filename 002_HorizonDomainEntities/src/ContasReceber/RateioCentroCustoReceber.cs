/*
 * Assigns a share of a receivable title to a cost center as a percentage and an amount. These
 * properties carry no annotations, so Validar alone enforces the rules: both links set, a
 * percentage within 0 to 100 inclusive and a non-negative amount.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Domain.Entities.ContasReceber
{
    public class RateioCentroCustoReceber
    {
        public int Id { get; set; }

        public int TituloReceberId { get; set; }
        public TituloReceber? TituloReceber { get; set; }

        public int CentroCustoId { get; set; }
        public CentroCusto? CentroCusto { get; set; }

        public decimal Percentual { get; set; }
        public decimal Valor { get; set; }

        public void Validar()
        {
            if (TituloReceberId <= 0)
                throw new ArgumentException("O Título a Pagar associado é obrigatório.");

            if (CentroCustoId <= 0)
                throw new ArgumentException("O Centro de Custo é obrigatório.");

            // Each row is checked on its own; nothing here makes the rows of one title add up to
            // 100.
            if (Percentual < 0 || Percentual > 100)
                throw new ArgumentException("O percentual do rateio por centro de custo deve estar entre 0 e 100.");

            if (Valor < 0)
                throw new ArgumentException("O valor do rateio por centro de custo não pode ser negativo.");
        }
    }
}
