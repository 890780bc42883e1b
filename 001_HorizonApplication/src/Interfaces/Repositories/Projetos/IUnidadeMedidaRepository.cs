/*
 * Declares operations on UnidadeMedida records: listing all, saving, removal by entity, and a
 * relationship check by id.
 */
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Interfaces.Repositories.Projetos;

public interface IUnidadeMedidaRepository
{
    Task<List<UnidadeMedida>> ObterTodosAsync();
    Task SalvarAsync(UnidadeMedida unidade);
    Task RemoverAsync(UnidadeMedida unidade);
    Task<bool> PossuiRelacionamentosAsync(int unidadeId);
}
