/*
 * Query contracts for the receivables reports, one interface per report, each returning flat DTO
 * rows. They mirror the payables report contracts, with clients in place of creditors.
 */
using Horizon.Application.DTOs.ContasReceber;
using System;
using System.Collections.Generic;

namespace Horizon.Application.Interfaces.Repositories.ContasReceber.Relatorios
{
    public interface IAcrescimosDescontosReceberRelatorioQueryRepository
    {
        /// <summary>
        /// tipoMovimento is the only filter here that is a non-nullable string; the ids and dates
        /// are all nullable.
        /// </summary>
        Task<List<RelatorioAcrescimoDescontoReceberDto>> ObterRelatorioAsync(int? titularidadeId, int? centroCustoId, int? planoFinanceiroId, int? clienteId, int? documentoId, string tipoMovimento, DateTime? dataInicio, DateTime? dataFim);
    }

    public interface IBaixasTitulosReceberRelatorioQueryRepository
    {
        /// <summary>
        /// tipoBaixa arrives as a nullable string here, while the settlement contract takes the
        /// TipoBaixaReceber enum.
        /// </summary>
        Task<List<RelatorioBaixaTituloReceberDto>> ObterRelatorioBaixasAsync(int? titularidadeId, int? centroCustoId, int? clienteId, int? documentoId, DateTime? dataBaixaInicio, DateTime? dataBaixaFim, decimal? valorMinimo, decimal? valorMaximo, int? planoFinanceiroId, int? titularidadeContaId, string? tipoBaixa);
    }

    public interface IContasReceberRelatorioQueryRepository
    {
        Task<List<RelatorioContasReceberDto>> ObterRelatorioContasReceberAsync(int? titularidadeId, int? centroCustoId, int? clienteId, int? documentoId, DateTime? vencimentoInicio, DateTime? vencimentoFim, decimal? valorMinimo, decimal? valorMaximo, int? planoFinanceiroId);
    }

    public interface IContasRecebidasRelatorioQueryRepository
    {
        /// <summary>
        /// The three account filters default to null, so callers may omit them. titularidadeContaId
        /// is a parameter separate from titularidadeId.
        /// </summary>
        Task<List<RelatorioContasRecebidasDto>> ObterRelatorioContasRecebidasAsync(int? titularidadeId, int? centroCustoId, int? clienteId, int? documentoId, DateTime? dataRecebimentoInicio, DateTime? dataRecebimentoFim, decimal? valorMinimo, decimal? valorMaximo, int? planoFinanceiroId, int? titularidadeContaId = null, int? contaBancoId = null, int? contaCaixaId = null);
    }

    public interface IExtratoAdiantamentoClienteRelatorioQueryRepository
    {
        /// <summary>
        /// Takes a list of client ids rather than one id, and the list itself may be null.
        /// </summary>
        Task<List<ExtratoAdiantamentoClienteDto>> ObterExtratoAsync(int? titularidadeId, int? centroCustoId, List<int>? clientesIds, DateTime? dataMovimentoInicio, DateTime? dataMovimentoFim);
    }
}
