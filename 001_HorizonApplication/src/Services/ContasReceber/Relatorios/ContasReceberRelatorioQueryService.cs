/*
 * Exposes the receivables report query by handing its nine optional filters to the injected
 * repository and returning the repository's rows as they come. No filtering, defaulting or
 * validation happens in this class.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber.Relatorios;

namespace Horizon.Application.Services.ContasReceber.Relatorios
{
    public class ContasReceberRelatorioQueryService
    {
        private readonly IContasReceberRelatorioQueryRepository _repository;

        public ContasReceberRelatorioQueryService(IContasReceberRelatorioQueryRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// The due-date range and the value range are forwarded without any check that start ≤ end
        /// or minimum ≤ maximum. How nulls narrow the result is left entirely to the repository.
        /// </summary>
        public async Task<List<RelatorioContasReceberDto>> ObterRelatorioContasReceberAsync(
            int? titularidadeId,
            int? centroCustoId,
            int? clienteId,
            int? documentoId,
            DateTime? vencimentoInicio,
            DateTime? vencimentoFim,
            decimal? valorMinimo,
            decimal? valorMaximo,
            int? planoFinanceiroId)
        {
            return await _repository.ObterRelatorioContasReceberAsync(
                titularidadeId,
                centroCustoId,
                clienteId,
                documentoId,
                vencimentoInicio,
                vencimentoFim,
                valorMinimo,
                valorMaximo,
                planoFinanceiroId
            );
        }
    }
}
