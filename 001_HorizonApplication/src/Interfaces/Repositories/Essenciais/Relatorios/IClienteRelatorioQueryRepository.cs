/*
 * Declares a single report query that returns Cliente records for five nullable filters, including
 * cpfCnpj and tipo.
 */
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;

public interface IClienteRelatorioQueryRepository
{
    Task<List<Cliente>> ObterRelatorioClientesAsync(
        string? codigo,
        string? nome,
        string? cpfCnpj,
        string? tipo,
        string? status);
}
