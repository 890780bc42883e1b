/*
 * Describes a named schedule for a project, identified by a three-character code, with a start and
 * an end date. It owns a collection of scheduled tasks. Validar checks, in order, the code, the
 * name of up to 250 characters, a positive ProjetoId, that both dates are present, and that the
 * end is not before the start. Each failed check throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.Projetos
{
    public class Planejamento
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "O campo Código é obrigatório.")]
        [MaxLength(3, ErrorMessage = "O campo Código deve ter no máximo 3 caracteres.")]
        [Display(Name = "Código")]
        public string Codigo { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo Projeto é obrigatório.")]
        [Display(Name = "Projeto")]
        public int ProjetoId { get; set; }
        public Projeto? Projeto { get; set; }

        [Required(ErrorMessage = "O campo Nome é obrigatório.")]
        [MaxLength(250, ErrorMessage = "O campo Nome deve ter no máximo 250 caracteres.")]
        [Display(Name = "Nome")]
        public string Nome { get; set; } = string.Empty;

        /// <summary>
        /// The dates are nullable so that a blank form field binds as null. Required and Validar
        /// then report them as missing instead of treating them as a default date.
        /// </summary>
        [Required(ErrorMessage = "O campo Data de Início é obrigatório.")]
        [Display(Name = "Data de Início")]
        public DateTime? DataInicio { get; set; }

        [Required(ErrorMessage = "O campo Data de Término é obrigatório.")]
        [Display(Name = "Data de Término")]
        public DateTime? DataTermino { get; set; }

        public void Validar()
        {
            if (string.IsNullOrWhiteSpace(Codigo) || Codigo.Length > 3)
                throw new ArgumentException("O Código é obrigatório e deve ter no máximo 3 caracteres.");

            if (string.IsNullOrWhiteSpace(Nome) || Nome.Length > 250)
                throw new ArgumentException("O Nome é obrigatório e deve ter no máximo 250 caracteres.");

            if (ProjetoId <= 0)
                throw new ArgumentException("O Projeto é obrigatório.");

            // The HasValue checks must come before the comparison below, because reading .Value on
            // a null date throws InvalidOperationException.
            if (!DataInicio.HasValue)
                throw new ArgumentException("A Data de Início é obrigatória.");

            if (!DataTermino.HasValue)
                throw new ArgumentException("A Data de Término é obrigatória.");

            // An end equal to the start is allowed, so a schedule that starts and ends on the same
            // day is valid.
            if (DataTermino.Value < DataInicio.Value)
                throw new ArgumentException("A Data de Término não pode ser menor que a Data de Início.");
        }

        /// <summary>
        /// Starts as an empty list, so callers can add tasks without creating the collection.
        /// </summary>
        public ICollection<TarefaPlanejamento> Tarefas { get; set; } = new List<TarefaPlanejamento>();
    }
}
