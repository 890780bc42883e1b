/*
 * Describes a bank account that belongs to a bank and to a holder through two integer foreign
 * keys. It stores the agency, agency name, account number, opening and current balances, and an
 * optional start date. Validar checks the three text fields first and the foreign keys after them,
 * and throws ArgumentException at the first problem. Balances and the date are not validated, so
 * negative balances or a missing date pass.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Horizon.Domain.Entities.Essenciais
{
    public class ContaBanco
    {
        public int Id { get; set; }

        /// <summary>
        /// Required cannot catch an unset int, which is 0 rather than null. Validar's BancoId check
        /// is what enforces the selection.
        /// </summary>
        [Required(ErrorMessage = "O campo Banco é obrigatório.")]
        [Display(Name = "Banco")]
        public int BancoId { get; set; }
        public Banco? Banco { get; set; }

        [Required(ErrorMessage = "O campo Titular é obrigatório.")]
        [Display(Name = "Titular")]
        public int TitularidadeId { get; set; }
        public Titularidade? Titularidade { get; set; }

        [Required(ErrorMessage = "O campo Agência é obrigatório.")]
        [MaxLength(10, ErrorMessage = "O campo Agência deve ter no máximo 10 caracteres.")]
        [Display(Name = "Agência")]
        public string Agencia { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo Nome da Agência é obrigatório.")]
        [MaxLength(150, ErrorMessage = "O campo Nome da Agência deve ter no máximo 150 caracteres.")]
        [Display(Name = "Nome da Agência")]
        public string NomeAgencia { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo Conta é obrigatório.")]
        [MaxLength(20, ErrorMessage = "O campo Conta deve ter no máximo 20 caracteres.")]
        [Display(Name = "Conta")]
        public string NumeroConta { get; set; } = string.Empty;

        [Display(Name = "Saldo Inicial")]
        public decimal SaldoInicial { get; set; }

        [Display(Name = "Saldo Atual")]
        public decimal SaldoAtual { get; set; }

        [Display(Name = "Data da Inicialização")]
        public DateTime? DataInicializacao { get; set; }

        public bool Ativo { get; set; } = true;

        [NotMapped]
        public string AgenciaConta => $"{Agencia} - {NumeroConta}";

        public void Validar()
        {
            // The text fields are checked before the foreign keys, so a form with several errors
            // reports the agency first.
            if (string.IsNullOrWhiteSpace(Agencia) || Agencia.Length > 10)
                throw new ArgumentException("A Agência é obrigatória e deve ter no máximo 10 caracteres.");
            
            if (string.IsNullOrWhiteSpace(NomeAgencia) || NomeAgencia.Length > 150)
                throw new ArgumentException("O Nome da Agência é obrigatório e deve ter no máximo 150 caracteres.");
                
            if (string.IsNullOrWhiteSpace(NumeroConta) || NumeroConta.Length > 20)
                throw new ArgumentException("O Número da Conta é obrigatório e deve ter no máximo 20 caracteres.");

            // Ids must be positive. An unselected dropdown bound to 0 fails here.
            if (BancoId <= 0)
                throw new ArgumentException("O Banco selecionado é inválido.");

            if (TitularidadeId <= 0)
                throw new ArgumentException("A Titularidade selecionada é inválida.");
        }
    }
}
