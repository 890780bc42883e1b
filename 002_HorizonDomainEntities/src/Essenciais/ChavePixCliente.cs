/*
 * Links a PIX key to a client through ClienteId, storing the key type and the key text. Validar
 * requires a positive client id and non-blank values within 20 and 150 characters, checked in that
 * order.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Domain.Entities.Essenciais;

public class ChavePixCliente
{
    public int Id { get; set; }

    [Required]
    public int ClienteId { get; set; }
    public Cliente? Cliente { get; set; }

    [Required(ErrorMessage = "O tipo da chave é obrigatório")]
    [MaxLength(20)]
    [Display(Name = "Tipo de Chave")]
    public string TipoChave { get; set; } = string.Empty;

    [Required(ErrorMessage = "A chave PIX é obrigatória")]
    [MaxLength(150)]
    [Display(Name = "Chave PIX")]
    public string Chave { get; set; } = string.Empty;

    [Display(Name = "Chave Padrão")]
    public bool Padrao { get; set; } = false;

    public void Validar()
    {
        // Required on an int never fails because an int is never null, so this check is what
        // rejects an unset id of 0.
        if (ClienteId <= 0)
            throw new ArgumentException("O Cliente associado é obrigatório.");

        if (string.IsNullOrWhiteSpace(TipoChave) || TipoChave.Length > 20)
            throw new ArgumentException("O tipo da chave PIX é obrigatório e deve ter no máximo 20 caracteres.");

        if (string.IsNullOrWhiteSpace(Chave) || Chave.Length > 150)
            throw new ArgumentException("A chave PIX é obrigatória e deve ter no máximo 150 caracteres.");
    }
}
