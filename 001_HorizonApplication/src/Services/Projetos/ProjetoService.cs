/*
 * Serves the project screens. Reads, filtered searches, code generation, removal and the link
 * check go straight to IProjetoRepository. SalvarAsync turns the command and its task list into a
 * Projeto with TarefaProjeto children, validates the whole entity and saves it in one repository
 * call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Horizon.Application.DTOs.Projetos;
using Horizon.Application.Interfaces.Repositories.Projetos;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Services.Projetos;

/// <summary>
/// Passes calls through to IProjetoRepository; only saving adds a step.
/// </summary>
public class ProjetoService
{
    private readonly IProjetoRepository _repository;

    public ProjetoService(IProjetoRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<Projeto>> ObterAsync()
    {
        return await _repository.ObterAsync();
    }

    /// <summary>
    /// Filters go through unchanged, nulls included.
    /// </summary>
    public async Task<List<Projeto>> BuscarFiltradoAsync(string? codigo, string? nome, string? status)
    {
        return await _repository.BuscarFiltradoAsync(codigo, nome, status);
    }

    public async Task<string> GerarProximoCodigoAsync()
    {
        return await _repository.GerarProximoCodigoAsync();
    }

    public async Task SalvarAsync(SalvarProjetoCommand comando)
    {
        // A null task list becomes an empty one, so Validar and the repository always get a list.
        // Any UnidadeMedidaId not above zero becomes null, so 0 or -1 give no unit while 3 stays
        // 3. ValorTotal is copied as sent, not recomputed from Quantidade and ValorUnitario.
        var entidade = new Projeto
        {
            Id = comando.Id,
            Codigo = comando.Codigo,
            Nome = comando.Nome,
            DataInicio = comando.DataInicio,
            DataTermino = comando.DataTermino,
            ValorEstimado = comando.ValorEstimado,
            Ativo = comando.Ativo,
            // The page sends a task without unit as UnidadeMedidaId 0, which is stored as no unit.
            Tarefas = (comando.Tarefas ?? new List<SalvarTarefaProjetoCommand>()).Select(t => new TarefaProjeto
            {
                Id = t.Id,
                ProjetoId = t.ProjetoId,
                Mascara = t.Mascara,
                Tipo = t.Tipo,
                Descricao = t.Descricao,
                UnidadeMedidaId = t.UnidadeMedidaId > 0 ? t.UnidadeMedidaId : null,
                Quantidade = t.Quantidade,
                ValorUnitario = t.ValorUnitario,
                ValorTotal = t.ValorTotal
            }).ToList()
        };

        // Validar sees the project and its tasks together. If it throws, nothing is saved.
        entidade.Validar();
        await _repository.SalvarAsync(entidade);
    }

    /// <summary>
    /// This does not check PossuiRelacionamentosAsync; callers must check it first.
    /// </summary>
    public async Task RemoverAsync(Projeto projeto)
    {
        // The project entity is passed whole to the repository, not just its id.
        await _repository.RemoverAsync(projeto);
    }

    public async Task<bool> PossuiRelacionamentosAsync(int projetoId)
    {
        return await _repository.PossuiRelacionamentosAsync(projetoId);
    }
}
