/*
 * Declares a single report query that returns ContaCaixa records for nullable numeroConta,
 * nomeConta, titularidade and status filters.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;

public interface IContaCaixaRelatorioQueryRepository
{
    Task<List<ContaCaixa>> ObterRelatorioContasCaixaAsync(
        string? numeroConta,
        string? nomeConta,
        string? titularidade,
        string? status);
}
