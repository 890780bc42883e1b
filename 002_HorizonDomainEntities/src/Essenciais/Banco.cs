/*
 * Defines a bank record with a code and a name. The data annotations give form validation a limit
 * of five characters for the code and 150 for the name. Validar checks the same limits in code and
 * throws ArgumentException.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Horizon.Domain.Entities.Essenciais
{
    public class Banco
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "O campo Código é obrigatório.")]
        [MaxLength(5, ErrorMessage = "O campo Código deve ter no máximo 5 caracteres.")]
        [Display(Name = "Código")]
        public string Codigo { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo Nome é obrigatório.")]
        [MaxLength(150, ErrorMessage = "O campo Nome deve ter no máximo 150 caracteres.")]
        [Display(Name = "Nome")]
        public string Nome { get; set; } = string.Empty;

        public bool Ativo { get; set; } = true;

        [NotMapped]
        public string CodigoNome => $"{Codigo} - {Nome}";

        public void Validar()
        {
            // The checks stop at the first failure, so a bad Codigo is reported before Nome is
            // looked at. A whitespace-only value counts as missing.
            if (string.IsNullOrWhiteSpace(Codigo) || Codigo.Length > 5)
                throw new ArgumentException("O Código é obrigatório e deve ter no máximo 5 caracteres.");

            if (string.IsNullOrWhiteSpace(Nome) || Nome.Length > 150)
                throw new ArgumentException("O Nome é obrigatório e deve ter no máximo 150 caracteres.");
        }
    }
}
