/*
 * Describes a task inside a project, identified by a mask of up to 50 characters. Tipo defaults to
 * "Sintética". Analytic tasks carry a unit of measure together with a quantity, a unit price and a
 * total. Validar checks the required text fields and then adds a unit-of-measure rule that applies
 * only to the type "Analítica".
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.Projetos
{
    public class TarefaProjeto
    {
        public int Id { get; set; }

        [Required]
        public int ProjetoId { get; set; }
        public Projeto? Projeto { get; set; }

        [Required]
        [MaxLength(50)]
        [Display(Name = "Máscara")]
        public string Mascara { get; set; } = string.Empty;

        [Required]
        [MaxLength(20)]
        public string Tipo { get; set; } = "Sintética";

        [Required]
        [MaxLength(250)]
        public string Descricao { get; set; } = string.Empty;

        public int? UnidadeMedidaId { get; set; }
        public UnidadeMedida? UnidadeMedida { get; set; }

        public decimal Quantidade { get; set; }

        public decimal ValorUnitario { get; set; }

        /// <summary>
        /// ValorTotal is stored as given. This class does not compute it from Quantidade and
        /// ValorUnitario.
        /// </summary>
        public decimal ValorTotal { get; set; }

        public void Validar()
        {
            if (ProjetoId <= 0)
                throw new ArgumentException("O Projeto é obrigatório.");

            if (string.IsNullOrWhiteSpace(Mascara) || Mascara.Length > 50)
                throw new ArgumentException("A Máscara é obrigatória e deve ter no máximo 50 caracteres.");

            if (string.IsNullOrWhiteSpace(Tipo) || Tipo.Length > 20)
                throw new ArgumentException("O Tipo é obrigatório e deve ter no máximo 20 caracteres.");

            if (string.IsNullOrWhiteSpace(Descricao) || Descricao.Length > 250)
                throw new ArgumentException("A Descrição é obrigatória e deve ter no máximo 250 caracteres.");

            // Only this exact value needs a unit. Any other Tipo passes with UnidadeMedidaId left
            // null.
            if (Tipo == "Analítica")
            {
                if (!UnidadeMedidaId.HasValue || UnidadeMedidaId.Value <= 0)
                    throw new ArgumentException("A Unidade de Medida é obrigatória para tarefas Analíticas.");
            }
        }
    }
}
