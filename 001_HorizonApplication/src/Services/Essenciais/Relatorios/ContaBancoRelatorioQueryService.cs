/*
 * Hands the five report filters, nulls included, unchanged to IContaBancoRelatorioQueryRepository
 * and returns its list of bank accounts. How an empty or null filter narrows the query is decided
 * by the repository, not here.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais.Relatorios;

public class ContaBancoRelatorioQueryService
{
    private readonly IContaBancoRelatorioQueryRepository _repository;

    public ContaBancoRelatorioQueryService(IContaBancoRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<ContaBanco>> ObterRelatorioContasBancoAsync(
        string? nomeAgencia,
        string? banco,
        string? titularidade,
        string? numeroConta,
        string? status)
    {
        // Nothing is added, removed or reordered between the repository and the caller.
        return await _repository.ObterRelatorioContasBancoAsync(
            nomeAgencia,
            banco,
            titularidade,
            numeroConta,
            status);
    }
}
