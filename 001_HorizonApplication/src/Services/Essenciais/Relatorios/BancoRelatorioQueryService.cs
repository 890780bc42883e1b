/*
 * Forwards the code, name and status filters to the report query repository in the same order and
 * returns its list of banks unchanged.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais.Relatorios;

public class BancoRelatorioQueryService
{
    private readonly IBancoRelatorioQueryRepository _repository;

    public BancoRelatorioQueryService(IBancoRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<Banco>> ObterRelatorioBancosAsync(string? codigo, string? nome, string? status)
    {
        return await _repository.ObterRelatorioBancosAsync(codigo, nome, status);
    }
}
