/*
 * Declares a report query that returns UnidadeMedida records for nullable codigo, descricao and
 * status filters.
 */
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;

public interface IUnidadeMedidaRelatorioQueryRepository
{
    Task<List<UnidadeMedida>> ObterRelatorioUnidadesMedidaAsync(
        string? codigo, string? descricao, string? status);
}
