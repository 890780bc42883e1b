/*
 * Hands the five creditor report filters unchanged to ICredorRelatorioQueryRepository and returns
 * its list. Treating null or blank filters is left to the repository.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais.Relatorios;

public class CredorRelatorioQueryService
{
    private readonly ICredorRelatorioQueryRepository _repository;

    public CredorRelatorioQueryService(ICredorRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<Credor>> ObterRelatorioCredoresAsync(
        string? codigo,
        string? nome,
        string? cpfCnpj,
        string? tipo,
        string? status)
    {
        // No filtering, mapping or ordering happens here.
        return await _repository.ObterRelatorioCredoresAsync(
            codigo,
            nome,
            cpfCnpj,
            tipo,
            status);
    }
}
