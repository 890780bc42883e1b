/*
 * Query contracts for the payables reports, one interface per report, each returning flat DTO
 * rows.
 */
using Horizon.Application.DTOs.ContasPagar;

namespace Horizon.Application.Interfaces.Repositories.ContasPagar.Relatorios
{
    public interface IAcrescimosDescontosRelatorioQueryRepository
    {
        /// <summary>
        /// tipoMovimento is the only filter here that is a non-nullable string; the ids and dates
        /// are all nullable.
        /// </summary>
        Task<List<RelatorioAcrescimoDescontoDto>> ObterRelatorioAsync(int? titularidadeId, int? centroCustoId, int? planoFinanceiroId, int? credorId, int? documentoId, string tipoMovimento, DateTime? dataInicio, DateTime? dataFim);
    }

    public interface IBaixasTitulosPagarRelatorioQueryRepository
    {
        /// <summary>
        /// tipoBaixa arrives as a nullable string here, while the settlement contract takes the
        /// TipoBaixaPagar enum.
        /// </summary>
        Task<List<RelatorioBaixaTituloPagarDto>> ObterRelatorioBaixasAsync(int? titularidadeId, int? centroCustoId, int? credorId, int? documentoId, DateTime? dataBaixaInicio, DateTime? dataBaixaFim, decimal? valorMinimo, decimal? valorMaximo, int? planoFinanceiroId, int? titularidadeContaId, string? tipoBaixa);
    }

    public interface IContasPagarRelatorioQueryRepository
    {
        Task<List<RelatorioContasPagarDto>> ObterRelatorioContasPagarAsync(int? titularidadeId, int? centroCustoId, int? credorId, int? documentoId, DateTime? vencimentoInicio, DateTime? vencimentoFim, decimal? valorMinimo, decimal? valorMaximo, int? planoFinanceiroId);
    }

    public interface IContasPagasRelatorioQueryRepository
    {
        /// <summary>
        /// The three account filters default to null, so callers may omit them. titularidadeContaId
        /// is a parameter separate from titularidadeId.
        /// </summary>
        Task<List<RelatorioContasPagasDto>> ObterRelatorioContasPagasAsync(int? titularidadeId, int? centroCustoId, int? credorId, int? documentoId, DateTime? dataPagamentoInicio, DateTime? dataPagamentoFim, decimal? valorMinimo, decimal? valorMaximo, int? planoFinanceiroId, int? titularidadeContaId = null, int? contaBancoId = null, int? contaCaixaId = null);
    }

    public interface IExtratoAdiantamentoCredorRelatorioQueryRepository
    {
        /// <summary>
        /// Takes a list of creditor ids rather than one id, and the list itself may be null.
        /// </summary>
        Task<List<ExtratoAdiantamentoCredorDto>> ObterExtratoAsync(int? titularidadeId, int? centroCustoId, List<int>? credoresIds, DateTime? dataMovimentoInicio, DateTime? dataMovimentoFim);
    }
}
