/*
 * Models the header of a payable title: creditor, holder, document type, issue and first due
 * dates, gross, deduction and net totals, and the installment count. Child collections hold the
 * installments, financial-plan splits, withholdings and cost-center splits. Validar checks header
 * fields only, in a fixed order, and throws ArgumentException on the first failure. It does not
 * inspect the child collections or compare ValorLiquido with the other totals.
 */
using Horizon.Domain.Entities.Essenciais;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.ContasPagar
{
    /// <summary>
    /// Representa o cabeçalho de um Título a Pagar.
    /// É o documento principal de despesa (ex: Nota Fiscal de Compra, Fatura, Recibo).
    /// </summary>
    public class TituloPagar
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "O código do título é obrigatório.")]
        [MaxLength(20)]
        [Display(Name = "Título")]
        public string Codigo { get; set; } = string.Empty;

        [Required]
        [Display(Name = "Credor")]
        public int CredorId { get; set; }
        public Credor Credor { get; set; }

        [Required]
        [Display(Name = "Titularidade")]
        public int TitularidadeId { get; set; }
        public Titularidade Titularidade { get; set; }

        [Required]
        [Display(Name = "Documento")]
        public int DocumentoId { get; set; }
        public Documento Documento { get; set; }

        /// <summary>
        /// Defaults to "S/N", so an unedited title passes both Required and the blank check in
        /// Validar.
        /// </summary>
        [Required(ErrorMessage = "O Número do Documento é obrigatório.")]
        [MaxLength(50)]
        [Display(Name = "Nº do Documento")]
        public string NumeroDocumento { get; set; } = "S/N";

        /// <summary>
        /// Both dates default to today at construction, so the HasValue checks in Validar fail only
        /// when a caller sets them to null.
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
        /// These three totals are plain stored values. Nothing in this class computes ValorLiquido
        /// from ValorBruto, ValorDescontos or ValorRetencoes, and Validar checks none of them.
        /// </summary>
        public decimal ValorDescontos { get; set; }
        public decimal ValorRetencoes { get; set; }
        public decimal ValorLiquido { get; set; }

        /// <summary>
        /// The range 1 to 360 matches the last check in Validar, so 0 or 361 is rejected on either
        /// path.
        /// </summary>
        [Required]
        [Range(1, 360, ErrorMessage = "O número de parcelas deve ser entre 1 e 360.")]
        [Display(Name = "Número de Parcelas")]
        public int NumeroParcelas { get; set; } = 1;

        [MaxLength(240)]
        public string Observacoes { get; set; } = string.Empty;

        public bool Ativo { get; set; } = true;

        /// <summary>
        /// Each collection starts empty, so children can be added to a new title without a null
        /// check.
        /// </summary>
        public ICollection<ParcelaTituloPagar> Parcelas { get; set; } = new List<ParcelaTituloPagar>();
        public ICollection<RateioPlanoPagar> RateiosPlanos { get; set; } = new List<RateioPlanoPagar>();
        public ICollection<RetencaoTituloPagar> Retencoes { get; set; } = new List<RetencaoTituloPagar>();
        public ICollection<RateioCentroCustoPagar> RateiosCentrosCusto { get; set; } = new List<RateioCentroCustoPagar>();

        /// <summary>
        /// Aplica as regras de validação de integridade e campos obrigatórios para a entidade TituloPagar.
        /// </summary>
        public void Validar()
        {
            if (string.IsNullOrWhiteSpace(Codigo))
            {
                throw new ArgumentException("O código do título é obrigatório.");
            }

            // RequiredAttribute cannot catch an unset int id, which defaults to 0. These <= 0
            // checks are what reject it.
            if (CredorId <= 0)
            {
                throw new ArgumentException("O Credor é obrigatório.");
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

            // Zero is rejected: ValorBruto 0m fails and 0.01m passes.
            if (ValorBruto <= 0m)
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
