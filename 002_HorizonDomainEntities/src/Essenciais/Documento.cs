/*
 * Defines a document type with a code of up to 3 characters, a name of up to 150 and an active
 * flag. Validar repeats the annotation limits and throws ArgumentException when either string is
 * blank or too long, checking the code first.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.Essenciais
{
    public class Documento
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "O campo Código é obrigatório.")]
        [MaxLength(3, ErrorMessage = "O campo Código deve ter no máximo 3 caracteres.")]
        [Display(Name = "Código")]
        public string Codigo { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo Nome é obrigatório.")]
        [MaxLength(150, ErrorMessage = "O campo Nome deve ter no máximo 150 caracteres.")]
        [Display(Name = "Nome")]
        public string Nome { get; set; } = string.Empty;

        public bool Ativo { get; set; } = true;

        public void Validar()
        {
            // "ABC" passes, "ABCD" fails on length, and "   " fails as blank.
            if (string.IsNullOrWhiteSpace(Codigo) || Codigo.Length > 3)
                throw new ArgumentException("O Código é obrigatório e deve ter no máximo 3 caracteres.");

            if (string.IsNullOrWhiteSpace(Nome) || Nome.Length > 150)
                throw new ArgumentException("O Nome é obrigatório e deve ter no máximo 150 caracteres.");
        }
    }
}
