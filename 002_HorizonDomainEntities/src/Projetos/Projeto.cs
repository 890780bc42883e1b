/*
 * Describes a project with a three-character code, a name of up to 250 characters, an active flag,
 * start and end dates, and an estimated value. It owns a list of project tasks. Validar checks the
 * text fields, then that both dates are present and in order, then that the estimate is not
 * negative. It throws ArgumentException at the first failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.Projetos
{
    public class Projeto
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "O campo Código é obrigatório.")]
        [MaxLength(3, ErrorMessage = "O campo Código deve ter no máximo 3 caracteres.")]
        [Display(Name = "Código")]
        public string Codigo { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo Nome é obrigatório.")]
        [MaxLength(250, ErrorMessage = "O campo Nome deve ter no máximo 250 caracteres.")]
        [Display(Name = "Nome")]
        public string Nome { get; set; } = string.Empty;

        /// <summary>
        /// New projects start active. Validar does not look at this flag.
        /// </summary>
        public bool Ativo { get; set; } = true;

        [Required(ErrorMessage = "O campo Data de Início é obrigatório.")]
        [Display(Name = "Data de Início")]
        public DateTime? DataInicio { get; set; }

        [Required(ErrorMessage = "O campo Data de Término é obrigatório.")]
        [Display(Name = "Data de Término")]
        public DateTime? DataTermino { get; set; }

        [Required(ErrorMessage = "O campo Valor Estimado é obrigatório.")]
        [Display(Name = "Valor Estimado")]
        public decimal ValorEstimado { get; set; }

        public void Validar()
        {
            if (string.IsNullOrWhiteSpace(Codigo) || Codigo.Length > 3)
                throw new ArgumentException("O Código é obrigatório e deve ter no máximo 3 caracteres.");

            if (string.IsNullOrWhiteSpace(Nome) || Nome.Length > 250)
                throw new ArgumentException("O Nome é obrigatório e deve ter no máximo 250 caracteres.");

            // The presence checks come first, so the comparison below can read .Value without
            // failing on null.
            if (!DataInicio.HasValue)
                throw new ArgumentException("A Data de Início é obrigatória.");

            if (!DataTermino.HasValue)
                throw new ArgumentException("A Data de Término é obrigatória.");

            if (DataTermino.Value < DataInicio.Value)
                throw new ArgumentException("A Data de Término não pode ser menor que a Data de Início.");

            // Zero is accepted, so a project with an estimate of 0 validates. Only values below
            // zero throw.
            if (ValorEstimado < 0)
                throw new ArgumentException("O Valor Estimado não pode ser negativo.");
        }

        /// <summary>
        /// Starts empty, so tasks can be added to a new project at once.
        /// </summary>
        public ICollection<TarefaProjeto> Tarefas { get; set; } = new List<TarefaProjeto>();
    }
}
