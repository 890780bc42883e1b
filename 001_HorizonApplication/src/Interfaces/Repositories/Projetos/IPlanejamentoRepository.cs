/*
 * Declares asynchronous operations on Planejamento records: listing, saving, removal, filtered
 * search, next-code generation, a relationship check and SincronizarEAPAsync by id.
 */
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Interfaces.Repositories.Projetos;

public interface IPlanejamentoRepository
{
    Task<List<Planejamento>> ObterAsync();
    Task SalvarAsync(Planejamento planejamento);
    /// <summary>
    /// Removal takes the entity itself, not an id.
    /// </summary>
    Task RemoverAsync(Planejamento planejamento);
    Task<List<Planejamento>> BuscarFiltradoAsync(string? codigo, string? nome, string? projeto);
    Task<string> GerarProximoCodigoAsync();
    Task<bool> PossuiRelacionamentosAsync(int planejamentoId);
    Task SincronizarEAPAsync(int planejamentoId);
}
