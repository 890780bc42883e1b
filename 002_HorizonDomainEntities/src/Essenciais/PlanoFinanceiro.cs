/*
 * Models a node in a financial plan tree: each entry may point to a parent through PaiId and lists
 * its children in Filhos. Nivel gives the depth used to indent the entry for display, and
 * CodigoDescricao builds the combined label. Validar checks code and description lengths,
 * restricts Tipo to "S" or "A", and keeps Nivel at 1 or more. It does not compare Nivel with the
 * parent's level.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Horizon.Domain.Entities.Essenciais
{
    public class PlanoFinanceiro
    {
        public int Id { get; set; }

        [Required]
        [MaxLength(20)]
        [Display(Name = "Codigo")]
        public string Codigo { get; set; } = string.Empty;

        [Required]
        [MaxLength(100)]
        [Display(Name = "Descricao")]
        public string Descricao { get; set; } = string.Empty;

        [Display(Name = "Nivel")]
        public int Nivel { get; set; } = 1;

        [Required]
        [MaxLength(1)]
        [Display(Name = "Tipo")]
        public string Tipo { get; set; } = "S"; // S = Sintética, A = Analítica

        [Display(Name = "Ativo")]
        public bool Ativo { get; set; } = true;

        [Display(Name = "Analitica")]
        public bool Analitica { get; set; }

        [Display(Name = "Conta Pai")]
        public int? PaiId { get; set; }
        [ForeignKey("PaiId")]
        public PlanoFinanceiro? Pai { get; set; }

        public ICollection<PlanoFinanceiro> Filhos { get; set; } = new List<PlanoFinanceiro>();

        [NotMapped]
        public string CodigoDescricao => $"{Codigo} - {Descricao}";

        [NotMapped]
        public string IndentacaoVisual => new string(' ', (Nivel - 1) * 4);

        public void Validar()
        {
            if (string.IsNullOrWhiteSpace(Codigo) || Codigo.Length > 20)
                throw new ArgumentException("O Código é obrigatório e deve ter no máximo 20 caracteres.");

            if (string.IsNullOrWhiteSpace(Descricao) || Descricao.Length > 100)
                throw new ArgumentException("A Descrição é obrigatória e deve ter no máximo 100 caracteres.");

            // The comparison is case-sensitive, so "s" or "a" fails.
            if (string.IsNullOrWhiteSpace(Tipo) || (Tipo != "S" && Tipo != "A"))
                throw new ArgumentException("O Tipo é obrigatório e deve ser 'S' (Sintética) ou 'A' (Analítica).");

            if (Nivel < 1)
                throw new ArgumentException("O Nível deve ser maior ou igual a 1.");
        }
    }
}
