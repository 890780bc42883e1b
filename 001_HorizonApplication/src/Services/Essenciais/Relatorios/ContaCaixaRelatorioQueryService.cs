/*
 * Hands the four report filters, nulls included, unchanged to IContaCaixaRelatorioQueryRepository
 * and returns the cash accounts it loads. That repository decides what a null filter means.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais.Relatorios;

public class ContaCaixaRelatorioQueryService
{
    private readonly IContaCaixaRelatorioQueryRepository _repository;

    public ContaCaixaRelatorioQueryService(IContaCaixaRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<ContaCaixa>> ObterRelatorioContasCaixaAsync(
        string? numeroConta,
        string? nomeConta,
        string? titularidade,
        string? status)
    {
        // A plain pass-through that adds no filtering or ordering.
        return await _repository.ObterRelatorioContasCaixaAsync(
            numeroConta,
            nomeConta,
            titularidade,
            status);
    }
}
