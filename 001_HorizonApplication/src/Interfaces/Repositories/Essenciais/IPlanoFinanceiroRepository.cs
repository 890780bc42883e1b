/*
 * Declares asynchronous operations on PlanoFinanceiro records: listing, search by four nullable
 * filters, saving, removal by id and a relationship check.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais;

public interface IPlanoFinanceiroRepository
{
    Task<List<PlanoFinanceiro>> ObterAsync();
    /// <summary>
    /// A second query that returns the same entity type as ObterAsync.
    /// </summary>
    Task<List<PlanoFinanceiro>> ObterContasSinteticasAsync();
    Task<List<PlanoFinanceiro>> BuscarFiltradoAsync(string? codigo, string? descricao, string? tipo, string? status);
    Task SalvarAsync(PlanoFinanceiro planoFinanceiro);
    Task RemoverAsync(int id);
    Task<bool> PossuiRelacionamentosAsync(int planoId);
}
