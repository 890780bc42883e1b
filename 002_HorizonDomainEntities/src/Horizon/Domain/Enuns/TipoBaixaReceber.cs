/*
 * Receivable settlement kinds numbered from 1, so 0 has no name.
 */
namespace Horizon.Domain.Enuns;

public enum TipoBaixaReceber
{
    Recebimento = 1,
    Adiantamento = 2,
    Cancelamento = 3,
    Abatimento = 4
}
