/*
 * Stores one reconciled account entry that points back to its source record through the Origem
 * kind plus OrigemId. The entry belongs to exactly one bank account or one cash account. Validar
 * repeats at runtime the required and length rules that the attributes declare. It throws
 * ArgumentException on the first rule broken, so only one message comes back per call.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Enuns;

namespace Horizon.Domain.Entities.CaixasBanco;

public class LancamentoConciliado
{
    public int Id { get; set; }

    [Required]
    public OrigemLancamento Origem { get; set; }

    [Required]
    [Display(Name = "Id de Origem")]
    public int OrigemId { get; set; }

    [Required]
    [Display(Name = "Data do Lançamento")]
    public DateTime DataMovimentacao { get; set; }

    [Required]
    [Display(Name = "Data da Conciliação")]
    public DateTime DataConciliacao { get; set; } = DateTime.Today;

    // Relacionamentos com Conta Banco e Conta Caixa
    public int? ContaBancoId { get; set; }
    public ContaBanco? ContaBanco { get; set; }

    public int? ContaCaixaId { get; set; }
    public ContaCaixa? ContaCaixa { get; set; }

    /// <summary>
    /// Computed only and not stored. It checks the bank id first, then the cash id. For example,
    /// ContaBancoId = 5 with ContaBanco not loaded gives "Banco - " with an empty number, because a
    /// null interpolates as empty. With neither id set it returns "".
    /// </summary>
    [NotMapped]
    public string ContaDescricao => ContaBancoId.HasValue ? $"Banco - {ContaBanco?.NumeroConta}" : (ContaCaixaId.HasValue ? $"Caixa - {ContaCaixa?.NomeConta}" : "");

    [MaxLength(30)]
    [Display(Name = "Número")]
    public string Numero { get; set; } = string.Empty;

    [MaxLength(200)]
    [Display(Name = "Descrição")]
    public string Descricao { get; set; } = string.Empty;

    [MaxLength(150)]
    [Display(Name = "Credor/Cliente")]
    public string CredorClienteNome { get; set; } = string.Empty;

    [Required]
    [Display(Name = "Valor")]
    public decimal Valor { get; set; }

    [Display(Name = "Saldo Acumulado")]
    public decimal SaldoAcumuladoNaConciliacao { get; set; }

    public void Validar()
    {
        // The checks run in this order and the first failure wins, so a zero OrigemId hides any
        // later account or length error.
        if (OrigemId <= 0) throw new ArgumentException("O Id de Origem deve ser maior que zero.");
        if (DataMovimentacao == default) throw new ArgumentException("A Data da Movimentação é obrigatória.");
        if (DataConciliacao == default) throw new ArgumentException("A Data da Conciliação é obrigatória.");
        // Exclusive-or rule: bank 3 with cash null passes, but both set or both null throws.
        if ((ContaBancoId.HasValue && ContaCaixaId.HasValue) || (!ContaBancoId.HasValue && !ContaCaixaId.HasValue)) throw new ArgumentException("Deve ser informada uma Conta Banco OU uma Conta Caixa, nunca ambas simultaneamente ou nenhuma.");
        // A null Numero makes the lifted comparison false, so null passes and only strings over 30
        // characters fail.
        if (Numero?.Length > 30) throw new ArgumentException("O Número não pode exceder 30 caracteres.");
        if (Descricao?.Length > 200) throw new ArgumentException("A Descrição não pode exceder 200 caracteres.");
        if (CredorClienteNome?.Length > 150) throw new ArgumentException("O Nome do Credor/Cliente não pode exceder 150 caracteres.");
    }
}
