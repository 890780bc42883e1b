/*
 * Models the header of a receivable title with the same fields and rules as the payable header,
 * but tied to a client instead of a creditor. Its child collections hold the receivable
 * installments, plan splits, withholdings and cost-center splits. Validar checks header fields in
 * a fixed order and throws ArgumentException at the first failure, leaving the child collections
 * and stored totals unchecked.
 */
using Horizon.Domain.Entities.Essenciais;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.ContasReceber
{
    /// <summary>
    /// Representa o cabeçalho de um Título a Receber.
    /// É o documento principal de cobrança (ex: Nota Fiscal de Venda, Duplicata, Recibo).
    /// </summary>
    public class TituloReceber
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "O código do título é obrigatório.")]
        [MaxLength(20)]
        [Display(Name = "Título")]
        public string Codigo { get; set; } = string.Empty;

        [Required]
        [Display(Name = "Cliente")]
        public int ClienteId { get; set; }
        public Cliente Cliente { get; set; }

        [Required]
        [Display(Name = "Titularidade")]
        public int TitularidadeId { get; set; }
        public Titularidade Titularidade { get; set; }

        [Required]
        [Display(Name = "Documento")]
        public int DocumentoId { get; set; }
        public Documento Documento { get; set; }

        /// <summary>
        /// Defaults to "S/N", so the number is never blank unless a caller clears it. Validar then
        /// rejects null, empty or whitespace values.
        /// </summary>
        [Required(ErrorMessage = "O Número do Documento é obrigatório.")]
        [MaxLength(50)]
        [Display(Name = "Nº do Documento")]
        public string NumeroDocumento { get; set; } = "S/N";

        /// <summary>
        /// Defaulting to today keeps a new instance valid for the HasValue checks. Only an explicit
        /// null fails them.
        /// </summary>
        [Required]
        [Display(Name = "Data de Emissão")]
        public DateTime? DataEmissao { get; set; } = DateTime.Today;

        [Required]
        [Display(Name = "Primeiro Vencimento")]
        public DateTime? DataPrimeiroVencimento { get; set; } = DateTime.Today;

        [Required]
        [Display(Name = "Valor Bruto")]
        public decimal ValorBruto { get; set; }

        /// <summary>
        /// Stored totals that nothing here derives. Validar checks none of them, so a negative
        /// discount or a net above gross passes.
        /// </summary>
        public decimal ValorDescontos { get; set; }
        public decimal ValorRetencoes { get; set; }
        public decimal ValorLiquido { get; set; }

        /// <summary>
        /// Matches the check in Validar: NumeroParcelas 1 and 360 pass, while 0 and 361 throw.
        /// </summary>
        [Required]
        [Range(1, 360, ErrorMessage = "O número de parcelas deve ser entre 1 e 360.")]
        [Display(Name = "Número de Parcelas")]
        public int NumeroParcelas { get; set; } = 1;

        [MaxLength(240)]
        public string Observacoes { get; set; } = string.Empty;

        public bool Ativo { get; set; } = true;

        /// <summary>
        /// The collections start empty, so items can be added to a new instance without a null
        /// check.
        /// </summary>
        public ICollection<ParcelaTituloReceber> Parcelas { get; set; } = new List<ParcelaTituloReceber>();
        public ICollection<RateioPlanoReceber> RateiosPlanos { get; set; } = new List<RateioPlanoReceber>();
        public ICollection<RetencaoTituloReceber> Retencoes { get; set; } = new List<RetencaoTituloReceber>();
        public ICollection<RateioCentroCustoReceber> RateiosCentrosCusto { get; set; } = new List<RateioCentroCustoReceber>();

        /// <summary>
        /// Runs the checks in order and stops at the first ArgumentException. A title with a blank
        /// Codigo and ClienteId 0 reports only the code.
        /// </summary>
        public void Validar()
        {
            if (string.IsNullOrWhiteSpace(Codigo))
            {
                throw new ArgumentException("O código do título é obrigatório.");
            }

            if (ClienteId <= 0)
            {
                throw new ArgumentException("O Cliente é obrigatório.");
            }

            if (TitularidadeId <= 0)
            {
                throw new ArgumentException("A Titularidade é obrigatória.");
            }

            if (DocumentoId <= 0)
            {
                throw new ArgumentException("O Documento é obrigatório.");
            }

            if (string.IsNullOrWhiteSpace(NumeroDocumento))
            {
                throw new ArgumentException("O número do documento é obrigatório.");
            }

            if (!DataEmissao.HasValue)
            {
                throw new ArgumentException("A data de emissão é obrigatória.");
            }

            if (!DataPrimeiroVencimento.HasValue)
            {
                throw new ArgumentException("A data do primeiro vencimento é obrigatória.");
            }

            // The int literal 0 converts to decimal, so this rule is the same as ValorBruto <= 0m.
            if (ValorBruto <= 0)
            {
                throw new ArgumentException("O valor bruto do título deve ser maior que zero.");
            }

            if (NumeroParcelas < 1 || NumeroParcelas > 360)
            {
                throw new ArgumentException("O número de parcelas deve estar entre 1 e 360.");
            }
        }
    }
}
