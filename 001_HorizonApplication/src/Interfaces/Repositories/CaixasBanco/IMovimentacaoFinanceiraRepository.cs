/*
 * Storage contract for financial movements: filtered read, save and removal of
 * MovimentacaoFinanceira entities.
 */
using Horizon.Domain.Entities.CaixasBanco;

namespace Horizon.Application.Interfaces.Repositories.CaixasBanco
{
    public interface IMovimentacaoFinanceiraRepository
    {
        /// <summary>
        /// Every filter is optional and defaults to null, so a caller passes by name only the ones
        /// it needs.
        /// </summary>
        Task<List<MovimentacaoFinanceira>> ObterAsync(
            DateTime? dataInicio = null,
            DateTime? dataFim = null,
            int? documentoId = null,
            string? numeroDocumento = null,
            string? tipoMovimentacao = null,
            decimal? valorMinimo = null,
            decimal? valorMaximo = null);
        Task SalvarAsync(MovimentacaoFinanceira mov);
        Task RemoverAsync(MovimentacaoFinanceira mov);
    }
}
