/*
 * Passes the filters for a report of receivable-title settlements ("baixas") through to the
 * injected repository and returns its list. The service keeps no state beyond that repository, and
 * it does no filtering, validation or sorting itself.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber.Relatorios;

namespace Horizon.Application.Services.ContasReceber.Relatorios
{
    public class BaixasTitulosReceberRelatorioQueryService
    {
        private readonly IBaixasTitulosReceberRelatorioQueryRepository _repository;

        public BaixasTitulosReceberRelatorioQueryService(IBaixasTitulosReceberRelatorioQueryRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// Each argument reaches the repository unchanged and in the same order. Nothing here
        /// checks whether the start date precedes the end date or whether the minimum value is
        /// below the maximum. What a null filter or an empty tipoBaixa means is decided by the
        /// repository.
        /// </summary>
        public async Task<List<RelatorioBaixaTituloReceberDto>> ObterRelatorioBaixasAsync(
            int? titularidadeId,
            int? centroCustoId,
            int? clienteId,
            int? documentoId,
            DateTime? dataBaixaInicio,
            DateTime? dataBaixaFim,
            decimal? valorMinimo,
            decimal? valorMaximo,
            int? planoFinanceiroId,
            int? titularidadeContaId,
            string? tipoBaixa)
        {
            return await _repository.ObterRelatorioBaixasAsync(
                titularidadeId,
                centroCustoId,
                clienteId,
                documentoId,
                dataBaixaInicio,
                dataBaixaFim,
                valorMinimo,
                valorMaximo,
                planoFinanceiroId,
                titularidadeContaId,
                tipoBaixa);
        }
    }
}
