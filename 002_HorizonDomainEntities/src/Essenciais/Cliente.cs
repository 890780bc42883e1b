/*
 * Describes a client, either a person or a company, with identification, contact and address
 * fields that are mostly optional and length-limited by annotations. It also holds a collection of
 * the client's PIX keys. Validar enforces, in this order, a code of up to four characters, a name
 * of up to 150, a one-character Tipo, and a CPF/CNPJ that is present and at most 18 characters
 * long. Each failure throws ArgumentException before any later field is checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.Essenciais;

public class Cliente
{
    public int Id { get; set; }

    [Required(ErrorMessage = "O campo Código é obrigatório.")]
    [StringLength(4, ErrorMessage = "O campo Código deve ter no máximo 4 caracteres.")]
    [MaxLength(4)]
    [Display(Name = "Código")]
    public string Codigo { get; set; } = string.Empty;

    [Required(ErrorMessage = "Tipo é obrigatório")]
    [MaxLength(1, ErrorMessage = "O campo Tipo deve ter no máximo 1 caractere.")]
    [Display(Name = "Tipo")]
    public string Tipo { get; set; } = "F";

    [Required(ErrorMessage = "O campo Nome é obrigatório")]
    [MaxLength(150, ErrorMessage = "Nome deve ter no maximo 150 caracteres")]
    [Display(Name = "Nome / Razao Social")]
    public string Nome { get; set; } = string.Empty;

    [MaxLength(15)]
    [Display(Name = "RG / Inscricao Estadual")]
    public string? RgInscricaoEstadual { get; set; }

    [MaxLength(18)]
    [Display(Name = "CPF / CNPJ")]
    public string CpfCnpj { get; set; } = string.Empty;

    [MaxLength(150, ErrorMessage = "O campo Nome Fantasia / Apelido deve ter no máximo 150 caracteres.")]
    [Display(Name = "Nome Fantasia / Apelido")]
    public string? NomeFantasia { get; set; }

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

    [Display(Name = "Ativo")]
    public bool Ativo { get; set; } = true;

    public void Validar()
    {
        if (string.IsNullOrWhiteSpace(Codigo) || Codigo.Length > 4)
            throw new ArgumentException("O Código é obrigatório e deve ter no máximo 4 caracteres.");

        if (string.IsNullOrWhiteSpace(Nome) || Nome.Length > 150)
            throw new ArgumentException("O Nome é obrigatório e deve ter no máximo 150 caracteres.");

        // A Tipo longer than one character, such as "FJ", is rejected. So is a blank one, and both
        // get the same message.
        if (string.IsNullOrWhiteSpace(Tipo) || Tipo.Length > 1)
            throw new ArgumentException("O Tipo é obrigatório.");

        if (!string.IsNullOrWhiteSpace(CpfCnpj) && CpfCnpj.Length > 18)
            throw new ArgumentException("O CPF/CNPJ deve ter no máximo 18 caracteres.");

        // This check runs after the length check above, so a long value is reported for its length
        // and an empty one is reported as missing.
        if (string.IsNullOrWhiteSpace(CpfCnpj))
            throw new ArgumentException("O CPF/CNPJ é obrigatório.");
        if (CpfCnpj.Length > 18)
            throw new ArgumentException("O CPF/CNPJ deve ter no máximo 18 caracteres.");


    }

    /// <summary>
    /// Starts as an empty list, so code can add keys without a null check.
    /// </summary>
    public ICollection<ChavePixCliente> ChavesPix { get; set; } = new List<ChavePixCliente>();
}
