using System.Collections.Generic;
using System.Threading.Tasks;
using Horizon.Application.DTOs.Projetos;
using Horizon.Application.Interfaces.Repositories.Projetos;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Services.Projetos;

/// <summary>
/// Passes calls through to ITarefaProjetoRepository, which recalculates the project's totals after
/// each save and removal.
/// </summary>
public class TarefaProjetoService
{
    private readonly ITarefaProjetoRepository _repository;

    public TarefaProjetoService(ITarefaProjetoRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<TarefaProjeto>> ObterPorProjetoAsync(int projetoId)
    {
        return await _repository.ObterPorProjetoAsync(projetoId);
    }

    public async Task SalvarAsync(SalvarTarefaProjetoCommand comando)
    {
        var entidade = new TarefaProjeto
        {
            Id = comando.Id,
            ProjetoId = comando.ProjetoId,
            Mascara = comando.Mascara,
            Tipo = comando.Tipo,
            Descricao = comando.Descricao,
            // The page sends a task without unit as UnidadeMedidaId 0, which is stored as no unit.
            UnidadeMedidaId = comando.UnidadeMedidaId > 0 ? comando.UnidadeMedidaId : null,
            Quantidade = comando.Quantidade,
            ValorUnitario = comando.ValorUnitario,
            ValorTotal = comando.ValorTotal
        };

        // Validar runs before the repository call, so anything it throws stops the save.
        entidade.Validar();
        await _repository.SalvarAsync(entidade);
    }

    public async Task RemoverAsync(TarefaProjeto tarefa)
    {
        await _repository.RemoverAsync(tarefa);
    }
}
