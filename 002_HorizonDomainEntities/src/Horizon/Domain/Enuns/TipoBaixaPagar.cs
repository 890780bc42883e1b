/*
 * Payable settlement kinds numbered from 1, so 0 has no name.
 */
namespace Horizon.Domain.Enuns;

public enum TipoBaixaPagar
{
    Pagamento = 1,
    Adiantamento = 2,
    Cancelamento = 3,
    Abatimento = 4
}
