/*
 * Defines a holder with a code, name, tax id, person type, e-mail, notes and an active flag, and
 * builds a "code - name" display label. No data annotations limit these strings, so Validar is
 * where the lengths are enforced. The limits are code 4, name 150, tax id 18, type 1 and notes 240
 * characters, and the first four must also be non-blank.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Horizon.Domain.Entities.Essenciais
{
    public class Titularidade
    {
        public int Id { get; set; }

        public string Codigo { get; set; } = string.Empty;

        public string Nome { get; set; } = string.Empty;

        public string CpfCnpj { get; set; } = string.Empty;

        public string Tipo { get; set; } = "F";

        public string? Email { get; set; }

        public bool Ativo { get; set; } = true;

        public string? Observacoes { get; set; }

        [NotMapped]
        public string CodigoDescricao => $"{Codigo} - {Nome}";

        public void Validar()
        {
            if (string.IsNullOrWhiteSpace(Codigo) || Codigo.Length > 4)
                throw new ArgumentException("O Código é obrigatório e deve ter no máximo 4 caracteres.");

            if (string.IsNullOrWhiteSpace(Nome) || Nome.Length > 150)
                throw new ArgumentException("O Nome é obrigatório e deve ter no máximo 150 caracteres.");

            if (string.IsNullOrWhiteSpace(CpfCnpj) || CpfCnpj.Length > 18)
                throw new ArgumentException("O CPF/CNPJ é obrigatório e deve ter no máximo 18 caracteres.");

            if (string.IsNullOrWhiteSpace(Tipo) || Tipo.Length > 1)
                throw new ArgumentException("O Tipo é obrigatório.");

            // Null notes pass, because the null-conditional yields null and the comparison is
            // false; 241 characters fail.
            if (Observacoes?.Length > 240)
                throw new ArgumentException("As Observações não podem exceder 240 caracteres.");
        }
    }
}
