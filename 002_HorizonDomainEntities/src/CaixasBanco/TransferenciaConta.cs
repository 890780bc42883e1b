/*
 * Describes a transfer between accounts as two mirrored sides. The origin side is the outflow and
 * the destination side is the inflow. Each side carries its own titularidade, documento, plano
 * financeiro, centro de custo and exactly one cash or bank account. Validar checks the shared
 * value and notes first, then every origin field, then every destination field. It throws on the
 * first rule broken. The two sides are validated independently, so nothing compares origin with
 * destination.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Domain.Entities.CaixasBanco;

public class TransferenciaConta
{
    public int Id { get; set; }

    [Required]
    [Display(Name = "Data da Transferência")]
    public DateTime DataTransferencia { get; set; } = DateTime.Today;

    [Required]
    [Range(0.01, double.MaxValue, ErrorMessage = "O valor deve ser maior que zero.")]
    public decimal Valor { get; set; }

    [MaxLength(255)]
    [Display(Name = "Observações")]
    public string? Observacao { get; set; }

    // Configuração Caixa/Banco de Origem (Saída)
    [Required]
    public int TitularidadeOrigemId { get; set; }
    public Titularidade? TitularidadeOrigem { get; set; }

    [Required]
    public int DocumentoOrigemId { get; set; }
    public Documento? DocumentoOrigem { get; set; }

    [Required]
    public int PlanoFinanceiroOrigemId { get; set; }
    public PlanoFinanceiro? PlanoFinanceiroOrigem { get; set; }

    [Required]
    public int CentroCustoOrigemId { get; set; }
    public CentroCusto? CentroCustoOrigem { get; set; }

    /// <summary>
    /// The origin account ids are nullable because exactly one of cash or bank is filled, as
    /// Validar enforces.
    /// </summary>
    public int? ContaCaixaOrigemId { get; set; }
    public ContaCaixa? ContaCaixaOrigem { get; set; }

    public int? ContaBancoOrigemId { get; set; }
    public ContaBanco? ContaBancoOrigem { get; set; }

    // Configuração Caixa/Banco de Destino (Entrada)
    [Required]
    public int TitularidadeDestinoId { get; set; }
    public Titularidade? TitularidadeDestino { get; set; }

    [Required]
    public int DocumentoDestinoId { get; set; }
    public Documento? DocumentoDestino { get; set; }

    [Required]
    public int PlanoFinanceiroDestinoId { get; set; }
    public PlanoFinanceiro? PlanoFinanceiroDestino { get; set; }

    [Required]
    public int CentroCustoDestinoId { get; set; }
    public CentroCusto? CentroCustoDestino { get; set; }

    /// <summary>
    /// The destination accounts follow the same one-of-two rule as the origin accounts, and it is
    /// checked separately.
    /// </summary>
    public int? ContaCaixaDestinoId { get; set; }
    public ContaCaixa? ContaCaixaDestino { get; set; }

    public int? ContaBancoDestinoId { get; set; }
    public ContaBanco? ContaBancoDestino { get; set; }

    public void Validar()
    {
        // The check order decides which message the caller sees, so an invalid value is reported
        // before any missing origin or destination field.
        if (Valor <= 0) throw new ArgumentException("O Valor da transferência deve ser maior que zero.");
        if (Observacao?.Length > 255) throw new ArgumentException("As Observações não podem exceder 255 caracteres.");

        if (TitularidadeOrigemId <= 0) throw new ArgumentException("A Titularidade de Origem é obrigatória.");
        if (DocumentoOrigemId <= 0) throw new ArgumentException("O Documento de Origem é obrigatório.");
        if (PlanoFinanceiroOrigemId <= 0) throw new ArgumentException("O Plano Financeiro de Origem é obrigatório.");
        if (CentroCustoOrigemId <= 0) throw new ArgumentException("O Centro de Custo de Origem é obrigatório.");
        // Origin exclusivity: bank 2 with cash null passes, while both null or both set throws
        // with the origin message.
        if ((ContaBancoOrigemId.HasValue && ContaCaixaOrigemId.HasValue) || (!ContaBancoOrigemId.HasValue && !ContaCaixaOrigemId.HasValue)) throw new ArgumentException("Deve ser informada uma Conta Banco OU uma Conta Caixa de origem.");

        if (TitularidadeDestinoId <= 0) throw new ArgumentException("A Titularidade de Destino é obrigatória.");
        if (DocumentoDestinoId <= 0) throw new ArgumentException("O Documento de Destino é obrigatório.");
        if (PlanoFinanceiroDestinoId <= 0) throw new ArgumentException("O Plano Financeiro de Destino é obrigatório.");
        if (CentroCustoDestinoId <= 0) throw new ArgumentException("O Centro de Custo de Destino é obrigatório.");
        // Destination exclusivity uses the same truth table as the origin check, with its own
        // message so the caller can tell the sides apart.
        if ((ContaBancoDestinoId.HasValue && ContaCaixaDestinoId.HasValue) || (!ContaBancoDestinoId.HasValue && !ContaCaixaDestinoId.HasValue)) throw new ArgumentException("Deve ser informada uma Conta Banco OU uma Conta Caixa de destino.");
    }
}
