/*
 * Application service for cost centers that copies save commands into a CentroCusto entity,
 * validates it and saves it. Listing, filtered search, removal, relationship checks and next-code
 * generation are handed straight to the injected repository. The only state it holds is that
 * repository.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Horizon.Application.DTOs.Essenciais;
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais;

public class CentroCustoService
{
    private readonly ICentroCustoRepository _repository;

    public CentroCustoService(ICentroCustoRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<CentroCusto>> ObterAsync()
    {
        return await _repository.ObterTodosAsync();
    }

    public async Task SalvarAsync(SalvarCentroCustoCommand comando)
    {
        var entidade = new CentroCusto
        {
            Id = comando.Id,
            Codigo = comando.Codigo,
            Nome = comando.Nome,
            Ativo = comando.Ativo,
            Observacoes = comando.Observacoes
        };

        // Validation comes first, so an exception from Validar stops the save before the
        // repository is called.
        entidade.Validar();
        await _repository.SalvarAsync(entidade);
    }

    public async Task RemoverAsync(int id)
    {
        await _repository.RemoverAsync(id);
    }

    public async Task<List<CentroCusto>> BuscarFiltradoAsync(string? codigo, string? nome, string? status)
    {
        return await _repository.BuscarFiltradoAsync(codigo, nome, status);
    }

    /// <summary>
    /// The optional codigo is passed through unchanged, and the repository decides how the next
    /// code is derived from it.
    /// </summary>
    public async Task<string> GerarProximoCodigoAsync(string? codigo)
    {
        return await _repository.GerarProximoCodigoAsync(codigo);
    }

    public async Task<bool> PossuiRelacionamentosAsync(int centroCustoId)
    {
        return await _repository.PossuiRelacionamentosAsync(centroCustoId);
    }
}
