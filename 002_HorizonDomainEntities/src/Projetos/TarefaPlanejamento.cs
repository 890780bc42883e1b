/*
 * Places one project task inside a schedule with its own start and end dates. It works out an
 * inclusive duration and a per-day value from the task's total value. The computed members are not
 * persisted, and they depend on the TarefaProjeto navigation being loaded.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Horizon.Domain.Entities.Projetos
{
    public class TarefaPlanejamento
    {
        public int Id { get; set; }

        [Required]
        public int PlanejamentoId { get; set; }
        public Planejamento? Planejamento { get; set; }

        [Required]
        public int TarefaProjetoId { get; set; }
        public TarefaProjeto? TarefaProjeto { get; set; }

        [Required]
        public DateTime DataInicio { get; set; }

        [Required]
        public DateTime DataTermino { get; set; }

        [NotMapped]
        public int DuracaoDias => (DataTermino - DataInicio).Days +1 ;

        [NotMapped]
        public decimal ValorDiarioPlanejado => TarefaProjeto != null && TarefaProjeto.Tipo != "Sintética" && DuracaoDias > 0 
            ? Math.Round(TarefaProjeto.ValorTotal / DuracaoDias, 2) 
            : 0;

        public void Validar()
        {
            if (PlanejamentoId <= 0)
                throw new ArgumentException("O Planejamento é obrigatório.");
            
            if (TarefaProjetoId <= 0)
                throw new ArgumentException("A Tarefa do Projeto é obrigatória.");

            // These are non-nullable DateTime values, so an unset date is default
            // (DateTime.MinValue). That value is treated as missing.
            if (DataInicio == default)
                throw new ArgumentException("A Data de Início é obrigatória.");

            if (DataTermino == default)
                throw new ArgumentException("A Data de Término é obrigatória.");

            if (DataTermino < DataInicio)
                throw new ArgumentException("A Data de Término não pode ser menor que a Data de Início.");
        }
    }
}
