/*
 * Describes a unit of measure with a short code of up to 10 characters, a description of up to
 * 100, and an active flag. Validar checks both text fields in order and throws ArgumentException
 * at the first one that is blank or too long.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.Projetos
{
    public class UnidadeMedida
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "A sigla é obrigatória.")]
        [MaxLength(10)]
        [Display(Name = "Sigla (Código)")]
        public string Codigo { get; set; } = string.Empty;

        [Required(ErrorMessage = "A descrição é obrigatória.")]
        [MaxLength(100)]
        [Display(Name = "Descrição")]
        public string Descricao { get; set; } = string.Empty;

        public bool Ativo { get; set; } = true;

        public void Validar()
        {
            // A whitespace-only code fails here just as an empty one does, and so does one of 11
            // characters.
            if (string.IsNullOrWhiteSpace(Codigo) || Codigo.Length > 10)
                throw new ArgumentException("A Sigla (Código) é obrigatória e deve ter no máximo 10 caracteres.");

            if (string.IsNullOrWhiteSpace(Descricao) || Descricao.Length > 100)
                throw new ArgumentException("A Descrição é obrigatória e deve ter no máximo 100 caracteres.");
        }
    }
}
