/*
 * Declares a single report query that returns ContaBanco records for nullable nomeAgencia, banco,
 * titularidade, numeroConta and status filters.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;

public interface IContaBancoRelatorioQueryRepository
{
    Task<List<ContaBanco>> ObterRelatorioContasBancoAsync(
        string? nomeAgencia,
        string? banco,
        string? titularidade,
        string? numeroConta,
        string? status);
}
