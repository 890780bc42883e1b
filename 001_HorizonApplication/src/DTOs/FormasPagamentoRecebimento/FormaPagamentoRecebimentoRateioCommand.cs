/*
 * One share of an instalment's payment split: form kind, amount, percentage and payment details.
 */
using Horizon.Domain.Enuns;

namespace Horizon.Application.DTOs.FormasPagamentoRecebimento;

public sealed record FormaPagamentoRecebimentoRateioCommand
{
    public int Id { get; set; }
    public int ParcelaId { get; set; }
    public TipoForma Tipo { get; set; }
    public decimal Valor { get; set; }
    public decimal Percentual { get; set; }
    /// <summary>
    /// These four strings have no initializer, so they are null unless assigned.
    /// </summary>
    public string ChavePix { get; set; }
    public string NumeroBoleto { get; set; }
    public string CodigoBarras { get; set; }
    public string Observacao { get; set; }
}
