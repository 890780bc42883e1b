/*
 * Records how much of one receivable instalment is assigned to one project task. Validar requires
 * both foreign keys to be positive and the amount to be strictly above zero, and it throws at the
 * first check that fails.
 */
using Horizon.Domain.Entities.ContasReceber;
using System;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.Projetos
{
    public class AssociacaoTarefaParcelaReceber
    {
        public int Id { get; set; }

        [Required]
        public int TarefaProjetoId { get; set; }
        public TarefaProjeto? TarefaProjeto { get; set; }

        [Required]
        public int ParcelaTituloReceberId { get; set; }
        public ParcelaTituloReceber? ParcelaTituloReceber { get; set; }

        [Required]
        [Display(Name = "Valor Associado")]
        public decimal ValorAssociado { get; set; }

        public void Validar()
        {
            if (TarefaProjetoId <= 0)
                throw new ArgumentException("A Tarefa do Projeto é obrigatória.");
            if (ParcelaTituloReceberId <= 0)
                throw new ArgumentException("A Parcela do Título a Receber é obrigatória.");
            // The comparison is strict, so 0 fails. The smallest accepted amount is any positive
            // decimal, such as 0.01.
            if (ValorAssociado <= 0)
                throw new ArgumentException("O Valor Associado deve ser maior que zero.");
        }
    }
}
