/*
 * Serves the accounts-payable report query by passing nine optional filters to an injected
 * repository and returning its rows unchanged. The service keeps only that repository reference
 * and adds no logic of its own.
 */
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar.Relatorios;

namespace Horizon.Application.Services.ContasPagar.Relatorios
{
    public class ContasPagarRelatorioQueryService
    {
        private readonly IContasPagarRelatorioQueryRepository _repository;

        public ContasPagarRelatorioQueryService(IContasPagarRelatorioQueryRepository repository)
        {
            _repository = repository;
        }

        public async Task<List<RelatorioContasPagarDto>> ObterRelatorioContasPagarAsync(
            int? titularidadeId,
            int? centroCustoId,
            int? credorId,
            int? documentoId,
            DateTime? vencimentoInicio,
            DateTime? vencimentoFim,
            decimal? valorMinimo,
            decimal? valorMaximo,
            int? planoFinanceiroId)
        {
            // Arguments are passed in the repository's parameter order, so swapping two filters of
            // the same type would compile but mismatch them.
            return await _repository.ObterRelatorioContasPagarAsync(
                titularidadeId,
                centroCustoId,
                credorId,
                documentoId,
                vencimentoInicio,
                vencimentoFim,
                valorMinimo,
                valorMaximo,
                planoFinanceiroId);
        }
    }
}
