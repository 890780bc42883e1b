/*
 * Describes one slice of how an installment is to be received: a TipoForma, its amount and share,
 * and an optional PIX key, boleto number, barcode and note. Validar checks the installment link, a
 * positive amount and a percentage inside 0 to 100, throwing ArgumentException on the first
 * failure.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Horizon.Domain.Enuns;

namespace Horizon.Domain.Entities.ContasReceber
{
    public class FormaRecebimentoParcelaReceber
    {
        public int Id { get; set; }

        [Required]
        public int ParcelaTituloReceberId { get; set; }
        public ParcelaTituloReceber? ParcelaTituloReceber { get; set; }

        [Required]
        [Display(Name = "Forma de Recebimento")]
        public TipoForma Tipo { get; set; }

        [Required]
        [Display(Name = "Valor do Rateio")]
        public decimal Valor { get; set; }

        [Required]
        [Display(Name = "% do Rateio")]
        public decimal Percentual { get; set; }

        [MaxLength(150)]
        [Display(Name = "Chave PIX")]
        public string? ChavePix { get; set; }

        [MaxLength(50)]
        [Display(Name = "Número do Boleto")]
        public string? NumeroBoleto { get; set; }

        [MaxLength(100)]
        [Display(Name = "Código de Barras")]
        public string? CodigoBarras { get; set; }

        [MaxLength(240)]
        [Display(Name = "Observação")]
        public string? Observacao { get; set; }

        public void Validar()
        {
            if (ParcelaTituloReceberId <= 0)
                throw new ArgumentException("A Parcela associada é obrigatória.");

            if (Valor <= 0)
                throw new ArgumentException("O valor do rateio da forma de pagamento deve ser maior que zero.");

            // Both ends are inclusive, so 0 and 100 pass while 100.01 fails. A 0 percent slice
            // still needs a positive Valor, and Valor and Percentual are not checked against each
            // other or against other slices.
            if (Percentual < 0 || Percentual > 100)
                throw new ArgumentException("O percentual do rateio deve estar entre 0 e 100.");
        }
    }
}
