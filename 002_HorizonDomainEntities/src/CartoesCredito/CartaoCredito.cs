/*
 * Holds a credit card registration linked by integer ids to a bank, a holder and a bank account,
 * along with its limit and balances. Data annotations supply labels and binding checks. Validar
 * repeats the key rules in code and throws ArgumentException at the first rule broken, so callers
 * should run it before saving.
 */
using Horizon.Domain.Entities.Essenciais;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Horizon.Domain.Entities.CartoesCredito
{
    /// <summary>
    /// Representa um Cartão de Crédito dentro do sistema.
    /// </summary>
    public class CartaoCredito
    {
        public int Id { get; set; }

        /// <summary>
        /// MaxLength 150 matches the length check in Validar, so a 151-character nickname is
        /// rejected on both paths.
        /// </summary>
        [Required(ErrorMessage = "O campo Apelido do Cartão é obrigatório.")]
        [MaxLength(150, ErrorMessage = "O campo Apelido do Cartão deve ter no máximo 150 caracteres.")]
        [Display(Name = "Apelido do Cartão")]
        public string ApelidoCartao { get; set; } = string.Empty;

        /// <summary>
        /// RequiredAttribute never fails for a non-nullable int, because 0 counts as a value. The
        /// BancoId &lt;= 0 check in Validar is what rejects an unset bank.
        /// </summary>
        [Required(ErrorMessage = "O campo Banco é obrigatório.")]
        [Display(Name = "Banco")]
        public int BancoId { get; set; }
        public Banco Banco { get; set; }

        [Required(ErrorMessage = "O campo Bandeira do Cartão é obrigatório.")]
        [MaxLength(150, ErrorMessage = "O campo Bandeira do Cartão deve ter no máximo 150 caracteres.")]
        [Display(Name = "Bandeira do Cartão")]
        public string BandeiraCartao { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo Titular é obrigatório.")]
        [Display(Name = "Titular")]
        public int TitularidadeId { get; set; }
        public Titularidade Titularidade { get; set; }

        /// <summary>
        /// Limited to four characters by both this attribute and Validar: "1234" passes, while
        /// "12345" fails on either path.
        /// </summary>
        [Required(ErrorMessage = "O campo Numero do Cartão é obrigatório.")]
        [MaxLength(4, ErrorMessage = "O campo Numero do Cartão deve ter no máximo 4 caracteres.")]
        [Display(Name = "Numero do Cartão")]
        public string NumeroCartao { get; set; } = string.Empty;

        /// <summary>
        /// Validar checks this id and not the ContaBanco navigation below, so the id must be set
        /// even when the object is attached.
        /// </summary>
        [Required(ErrorMessage = "O campo Conta Corrente é obrigatório.")]
        [Display(Name = "Conta Corrente")]
        public int ContaCorrenteId { get; set; }
        public ContaBanco ContaBanco { get; set; }

        [Display(Name = "Observações")]
        public string Observacoes { get; set; } = string.Empty;

        public bool Ativo { get; set; } = true;

        /// <summary>
        /// Validar checks neither SaldoInicial nor SaldoAtual, so zero or negative balances pass
        /// it.
        /// </summary>
        [Required(ErrorMessage = "O campo Saldo Inicial é obrigatório.")]
        [Display(Name = "Saldo Inicial")]
        public decimal SaldoInicial { get; set; }

        [Display(Name = "Saldo Atual")]
        public decimal SaldoAtual { get; set; }

        /// <summary>
        /// Nullable so that an unset date stays null. Required rejects null at binding, and Validar
        /// rejects it through HasValue.
        /// </summary>
        [Required(ErrorMessage = "O campo Data da Inicialização é obrigatório.")]
        [Display(Name = "Data da Inicialização")]
        public DateTime? DataInicializacao { get; set; }

        /// <summary>
        /// Computed on each read and excluded from database mapping. NumeroCartao "1234" with
        /// ApelidoCartao "Pessoal" gives "1234 - Pessoal".
        /// </summary>
        [NotMapped]
        public string NumeroApelido => NumeroCartao + " - " + ApelidoCartao;

        [Required(ErrorMessage = "O campo Limite é obrigatório.")]
        [Display(Name = "Limite de Crédito")]
        public decimal Limite { get; set; }

        /// <summary>
        /// Aplica as regras de negócio de validação intrínseca da entidade CartaoCredito.
        /// </summary>
        public void Validar()
        {
            // The checks run in the order written and stop at the first failure, so a card with a
            // blank nickname and no bank reports only the nickname.
            if (string.IsNullOrWhiteSpace(ApelidoCartao) || ApelidoCartao.Length > 150)
            {
                throw new ArgumentException("O Apelido do Cartão é obrigatório e deve ter no máximo 150 caracteres.");
            }

            if (string.IsNullOrWhiteSpace(BandeiraCartao) || BandeiraCartao.Length > 150)
            {
                throw new ArgumentException("A Bandeira do Cartão é obrigatória e deve ter no máximo 150 caracteres.");
            }

            if (string.IsNullOrWhiteSpace(NumeroCartao) || NumeroCartao.Length > 4)
            {
                throw new ArgumentException("O Número do Cartão é obrigatório e deve ter no máximo 4 caracteres.");
            }

            if (BancoId <= 0)
            {
                throw new ArgumentException("O Banco é obrigatório.");
            }

            if (TitularidadeId <= 0)
            {
                throw new ArgumentException("O Titular é obrigatório.");
            }

            if (ContaCorrenteId <= 0)
            {
                throw new ArgumentException("A Conta Corrente é obrigatória.");
            }

            if (!DataInicializacao.HasValue)
            {
                throw new ArgumentException("A Data da Inicialização é obrigatória.");
            }

            // A zero limit is rejected too: 0m fails and 0.01m passes.
            if (Limite <= 0m)
            {
                throw new ArgumentException("O Limite de Crédito deve ser maior que zero.");
            }
        }
    }
}
