/*
 * Payment form kinds numbered 1 to 4, so 0 has no name.
 */
namespace Horizon.Domain.Enuns;

public enum TipoForma
{
    Pix = 1,
    Dinheiro = 2,
    Boleto = 3,
    Outros = 4
}
