/*
 * Defines a cash account with a number, a name, an owning Titularidade, opening and current
 * balances, and an active flag. The data annotations and Validar express the same length limits of
 * 20 and 150 characters. NumeroContaNomeConta joins the number and name into one display label.
 * Validar throws ArgumentException on the first failing rule and does not look at the balances or
 * the start date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Horizon.Domain.Entities.Essenciais
{
    public class ContaCaixa
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "O campo Conta é obrigatório.")]
        [MaxLength(20, ErrorMessage = "O campo Conta deve ter no máximo 20 caracteres.")]
        [Display(Name = "Conta")]
        public string NumeroConta { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo Nome é obrigatório.")]
        [MaxLength(150, ErrorMessage = "O campo Nome deve ter no máximo 150 caracteres.")]
        [Display(Name = "Nome")]
        public string NomeConta { get; set; } = string.Empty;

        /// <summary>
        /// An int is never null, so Required always holds; only Validar's check rejects the default
        /// 0.
        /// </summary>
        [Required(ErrorMessage = "O campo Titular é obrigatório.")]
        [Display(Name = "Titular")]
        public int TitularidadeId { get; set; }
        public Titularidade? Titularidade { get; set; }

        [Display(Name = "Saldo Inicial")]
        public decimal SaldoInicial { get; set; }

        [Display(Name = "Saldo Atual")]
        public decimal SaldoAtual { get; set; }

        [Display(Name = "Data da Inicialização")]
        public DateTime? DataInicializacao { get; set; }

        public bool Ativo { get; set; } = true;

        [NotMapped]
        public string NumeroContaNomeConta => $"{NumeroConta} - {NomeConta}";

        public void Validar()
        {
            if (string.IsNullOrWhiteSpace(NumeroConta) || NumeroConta.Length > 20)
                throw new ArgumentException("O Número da Conta é obrigatório e deve ter no máximo 20 caracteres.");

            if (string.IsNullOrWhiteSpace(NomeConta) || NomeConta.Length > 150)
                throw new ArgumentException("O Nome da Conta é obrigatório e deve ter no máximo 150 caracteres.");

            if (TitularidadeId <= 0)
                throw new ArgumentException("A Titularidade selecionada é inválida.");
        }
    }
}
