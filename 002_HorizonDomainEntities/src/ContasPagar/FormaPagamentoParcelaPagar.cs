using Horizon.Domain.Enuns;
using System;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.ContasPagar
{
    /// <summary>
    /// Representa o rateio de valores da parcela por diferentes canais de pagamento (Sobreposição / Split Payment),
    /// como Cheque, Dinheiro, PIX ou Boleto pré-vinculados na provisão da parcela.
    /// </summary>
    public class FormaPagamentoParcelaPagar
    {
        public int Id { get; set; }

        [Required]
        public int ParcelaTituloPagarId { get; set; }
        public ParcelaTituloPagar ParcelaTituloPagar { get; set; }

        [Required]
        [Display(Name = "Forma de Pagamento")]
        public TipoForma Tipo { get; set; }

        [Required]
        [Display(Name = "Valor do Rateio")]
        public decimal Valor { get; set; }

        /// <summary>
        /// Percentual is on a 0–100 scale: 40 on a 250.00 parcel corresponds to 100.00. Validar
        /// does not check that Valor and Percentual agree, nor that a parcel's shares add up to
        /// 100.
        /// </summary>
        [Required]
        [Display(Name = "% do Rateio")]
        public decimal Percentual { get; set; }

        /// <summary>
        /// Validar requires none of the PIX or boleto fields for any Tipo; only the length limits
        /// apply.
        /// </summary>
        [MaxLength(150)]
        [Display(Name = "Chave PIX")]
        public string ChavePix { get; set; }

        [MaxLength(50)]
        [Display(Name = "Número do Boleto")]
        public string NumeroBoleto { get; set; }

        [MaxLength(100)]
        [Display(Name = "Código de Barras")]
        public string CodigoBarras { get; set; }

        [MaxLength(240)]
        [Display(Name = "Observação")]
        public string Observacao { get; set; }

        /// <summary>
        /// Aplica as regras de validação de integridade e campos obrigatórios para a entidade FormaPagamentoParcelaPagar.
        /// </summary>
        public void Validar()
        {
            if (ParcelaTituloPagarId <= 0)
            {
                throw new ArgumentException("A Parcela associada é obrigatória.");
            }

            if (Valor <= 0m)
            {
                throw new ArgumentException("O valor do rateio da forma de pagamento deve ser maior que zero.");
            }

            // Both ends inclusive, so a 0 percent row passes even though Valor must be above zero.
            if (Percentual < 0m || Percentual > 100m)
            {
                throw new ArgumentException("O percentual do rateio deve estar entre 0 e 100.");
            }
        }
    }
}
