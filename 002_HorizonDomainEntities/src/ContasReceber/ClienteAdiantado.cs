/*
 * Holds an advance credit registered for a customer under a given Titularidade, with an amount and
 * a note. Validar throws ArgumentException when either link is missing, the credit is zero or
 * negative, or the date is unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Domain.Entities.ContasReceber
{
    public class ClienteAdiantado
    {
        public int Id { get; set; }

        [Required]
        public int ClienteId { get; set; }
        public Cliente? Cliente { get; set; }

        [Required]
        public int TitularidadeId { get; set; }
        public Titularidade? Titularidade { get; set; }

        [Required]
        public DateTime DataRegistro { get; set; } = DateTime.Today;

        [Required]
        public decimal ValorCredito { get; set; }

        /// <summary>
        /// Starts empty rather than null and is not checked by Validar.
        /// </summary>
        public string Observacao { get; set; } = string.Empty;

        public void Validar()
        {
            if (ClienteId <= 0)
                throw new ArgumentException("O Credor associado é obrigatório.");

            if (TitularidadeId <= 0)
                throw new ArgumentException("A Titularidade associada é obrigatória.");

            // A credit of exactly 0 is rejected; 0.01 passes.
            if (ValorCredito <= 0)
                throw new ArgumentException("O valor do crédito de adiantamento deve ser maior que zero.");

            if (DataRegistro == default)
                throw new ArgumentException("A data de registro é obrigatória.");
        }
    }
}
