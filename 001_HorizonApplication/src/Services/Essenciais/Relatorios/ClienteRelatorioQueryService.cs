/*
 * Passes five optional filters to the client report repository and returns its list as is. The
 * order here is tipo then status, the reverse of ClienteService.BuscarFiltradoAsync. Since all are
 * string?, a swap compiles unnoticed.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais.Relatorios;

public class ClienteRelatorioQueryService
{
    private readonly IClienteRelatorioQueryRepository _repository;

    public ClienteRelatorioQueryService(IClienteRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<Cliente>> ObterRelatorioClientesAsync(
        string? codigo,
        string? nome,
        string? cpfCnpj,
        string? tipo,
        string? status)
    {
        return await _repository.ObterRelatorioClientesAsync(
            codigo,
            nome,
            cpfCnpj,
            tipo,
            status);
    }
}
