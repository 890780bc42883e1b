/*
 * Holds optional criteria for querying reconciliations. Every property is nullable, so each
 * criterion, including either end of the date range, can be left unset.
 */
namespace Horizon.Application.DTOs.CaixasBanco;

public class FiltroConciliacao
{
    public int? TitularidadeId { get; set; }
    public int? CentroCustoId { get; set; }
    public int? DocumentoId { get; set; }
    public int? PlanoFinanceiroId { get; set; }
    public DateTime? DataInicio { get; set; }
    public DateTime? DataFim { get; set; }
    public int? ContaBancoId { get; set; }
    public int? ContaCaixaId { get; set; }
}
