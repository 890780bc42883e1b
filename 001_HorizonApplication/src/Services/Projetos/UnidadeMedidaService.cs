using System.Collections.Generic;
using System.Threading.Tasks;
using Horizon.Application.DTOs.Projetos;
using Horizon.Application.Interfaces.Repositories.Projetos;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Services.Projetos;

/// <summary>
/// Passes calls through to IUnidadeMedidaRepository, with validation before saving.
/// </summary>
public class UnidadeMedidaService
{
    private readonly IUnidadeMedidaRepository _repository;

    public UnidadeMedidaService(IUnidadeMedidaRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<UnidadeMedida>> ObterTodosAsync()
    {
        return await _repository.ObterTodosAsync();
    }

    public async Task SalvarAsync(SalvarUnidadeMedidaCommand comando)
    {
        var entidade = new UnidadeMedida
        {
            Id = comando.Id,
            Codigo = comando.Codigo,
            Descricao = comando.Descricao,
            Ativo = comando.Ativo
        };

        // Validar runs before the repository call, so anything it throws stops the save.
        entidade.Validar();
        await _repository.SalvarAsync(entidade);
    }

    /// <summary>
    /// A unit still used by a task is refused by the database, and the exception reaches the
    /// caller.
    /// </summary>
    public async Task RemoverAsync(UnidadeMedida unidade)
    {
        await _repository.RemoverAsync(unidade);
    }
}
