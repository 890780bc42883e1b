using Horizon.Domain.Entities.Essenciais;
using System;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.ContasPagar
{
    /// <summary>
    /// Controla o crédito de adiantamento a favor de um Credor, servindo como reserva financeira para abatimento futuro.
    /// </summary>
    public class CredorAdiantado
    {
        public int Id { get; set; }

        [Required]
        public int CredorId { get; set; }
        public Credor Credor { get; set; }

        /// <summary>
        /// Local date at construction, so the default-date check in Validar fails only on an
        /// explicit default(DateTime).
        /// </summary>
        [Required]
        public DateTime DataRegistro { get; set; } = DateTime.Today;

        [Required]
        public int TitularidadeId { get; set; }
        public Titularidade Titularidade { get; set; }

        [Required]
        public decimal ValorCredito { get; set; }

        /// <summary>
        /// Defaults to an empty string rather than null, with no length limit in this class.
        /// </summary>
        public string Observacao { get; set; } = string.Empty;

        /// <summary>
        /// Aplica as regras de negócio de validação intrínseca do registro de adiantamento ao credor.
        /// </summary>
        public void Validar()
        {
            if (CredorId <= 0)
            {
                throw new ArgumentException("O Credor associado é obrigatório.");
            }

            if (TitularidadeId <= 0)
            {
                throw new ArgumentException("A Titularidade associada é obrigatória.");
            }

            if (ValorCredito <= 0m)
            {
                throw new ArgumentException("O valor do crédito de adiantamento deve ser maior que zero.");
            }

            // Runs after the amount check, so a record with both a zero credit and no date reports
            // the credit first.
            if (DataRegistro == default)
            {
                throw new ArgumentException("A data de registro é obrigatória.");
            }
        }
    }
}
