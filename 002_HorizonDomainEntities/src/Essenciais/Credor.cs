/*
 * Holds a creditor's registration data: code, person type, name, tax id, contact and address
 * fields, notes, an active flag and its PIX keys. Most fields carry only length limits in data
 * annotations. Validar re-checks the code, name, type and tax id and throws ArgumentException at
 * the first rule broken, so its order decides which message a caller sees.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.Essenciais
{
    public class Credor
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "O campo Código é obrigatório.")]
        [StringLength(4, ErrorMessage = "O campo Código deve ter no máximo 4 caracteres.")]
        [MaxLength(4)]
        [Display(Name = "Código")]
        public string Codigo { get; set; } = string.Empty;

        [Required(ErrorMessage = "Tipo é obrigatório")]
        [Display(Name = "Tipo")]
        [MaxLength(1, ErrorMessage = "O campo Tipo deve ter no máximo 1 caractere.")]
        public string Tipo { get; set; } = "F";

        [Required(ErrorMessage = "O campo Nome é obrigatório")]
        [MaxLength(150, ErrorMessage = "Nome deve ter no maximo 150 caracteres")]
        [Display(Name = "Nome / Razao Social")]
        public string Nome { get; set; } = string.Empty;

        [MaxLength(18)]
        [Display(Name = "CPF / CNPJ")]
        public string CpfCnpj { get; set; } = string.Empty;

        [MaxLength(15)]
        [Display(Name = "RG / Inscricao Estadual")]
        public string? RgInscricaoEstadual { get; set; }

        /// <summary>
        /// EmailAddress runs only through attribute validation; Validar checks neither Email nor
        /// the contact and address fields.
        /// </summary>
        [MaxLength(100)]
        [EmailAddress(ErrorMessage = "E-mail invalido")]
        public string? Email { get; set; }

        [MaxLength(20)]
        [Display(Name = "Telefone")]
        public string? Telefone { get; set; }

        [MaxLength(20)]
        [Display(Name = "Celular")]
        public string? Celular { get; set; }

        [MaxLength(9)]
        [Display(Name = "CEP")]
        public string? Cep { get; set; }

        [MaxLength(150)]
        [Display(Name = "Logradouro")]
        public string? Logradouro { get; set; }

        [MaxLength(10)]
        [Display(Name = "Numero")]
        public string? Numero { get; set; }

        [MaxLength(80)]
        [Display(Name = "Complemento")]
        public string? Complemento { get; set; }

        [MaxLength(80)]
        [Display(Name = "Bairro")]
        public string? Bairro { get; set; }

        [MaxLength(80)]
        [Display(Name = "Cidade")]
        public string? Cidade { get; set; }

        [MaxLength(2)]
        [Display(Name = "UF")]
        public string? Uf { get; set; }

        [Display(Name = "Observacoes")]
        public string? Observacoes { get; set; }

        [MaxLength(150)]
        [Display(Name = "Nome Fantasia / Apelido")]
        public string? NomeFantasia { get; set; }

        [Display(Name = "Ativo")]
        public bool Ativo { get; set; } = true;

        /// <summary>
        /// Starts as an empty list, so code that reads it gets no keys rather than null unless the
        /// list is replaced.
        /// </summary>
        public ICollection<ChavePixCredor> ChavesPix { get; set; } = new List<ChavePixCredor>();

        public void Validar()
        {
            // A Codigo of "ABCDE" fails here with length 5, while "0001" passes.
            if (string.IsNullOrWhiteSpace(Codigo) || Codigo.Length > 4)
                throw new ArgumentException("O Código é obrigatório e deve ter no máximo 4 caracteres.");

            if (string.IsNullOrWhiteSpace(Nome) || Nome.Length > 150)
                throw new ArgumentException("O Nome é obrigatório e deve ter no máximo 150 caracteres.");

            // A two-character value such as "PJ" fails with the same message as a blank one.
            if (string.IsNullOrWhiteSpace(Tipo) || Tipo.Length > 1)
                throw new ArgumentException("O Tipo é obrigatório.");

            // Runs only for non-blank values, so a tax id longer than 18 characters fails here
            // with the length message before the required check is reached.
            if (!string.IsNullOrWhiteSpace(CpfCnpj) && CpfCnpj.Length > 18)
                throw new ArgumentException("O CPF/CNPJ deve ter no máximo 18 caracteres.");

            // A null, empty or whitespace-only tax id gets past the previous check and fails here
            // with the required message.
            if (string.IsNullOrWhiteSpace(CpfCnpj))
                throw new ArgumentException("O CPF/CNPJ é obrigatório.");


            if (CpfCnpj.Length > 18)
                throw new ArgumentException("O CPF/CNPJ deve ter no máximo 18 caracteres.");

        }
    }
}
