using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Horizon.Application.DTOs.Projetos;
using Horizon.Application.Interfaces.Repositories.Projetos;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Services.Projetos;

/// <summary>
/// Passes calls through to IPlanejamentoRepository; only saving adds a step. Synchronising the
/// schedule with the project's task tree is done by the repository.
/// </summary>
public class PlanejamentoService
{
    private readonly IPlanejamentoRepository _repository;

    public PlanejamentoService(IPlanejamentoRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<Planejamento>> ObterAsync()
    {
        return await _repository.ObterAsync();
    }

    public async Task<List<Planejamento>> BuscarFiltradoAsync(string? codigo, string? nome, string? projeto)
    {
        return await _repository.BuscarFiltradoAsync(codigo, nome, projeto);
    }

    public async Task<string> GerarProximoCodigoAsync()
    {
        return await _repository.GerarProximoCodigoAsync();
    }

    public async Task SalvarAsync(SalvarPlanejamentoCommand comando)
    {
        var entidade = new Planejamento
        {
            Id = comando.Id,
            Codigo = comando.Codigo,
            Nome = comando.Nome,
            ProjetoId = comando.ProjetoId,
            DataInicio = comando.DataInicio,
            DataTermino = comando.DataTermino,
            Tarefas = (comando.Tarefas ?? new List<SalvarTarefaPlanejamentoCommand>()).Select(t => new TarefaPlanejamento
            {
                Id = t.Id,
                PlanejamentoId = t.PlanejamentoId,
                TarefaProjetoId = t.TarefaProjetoId,
                DataInicio = t.DataInicio ?? default,
                DataTermino = t.DataTermino ?? default
            }).ToList()
        };

        // Validar runs before the repository call, so anything it throws stops the save.
        entidade.Validar();
        await _repository.SalvarAsync(entidade);
    }

    /// <summary>
    /// This does not check PossuiRelacionamentosAsync; callers must check it first.
    /// </summary>
    public async Task RemoverAsync(Planejamento planejamento)
    {
        await _repository.RemoverAsync(planejamento);
    }

    public async Task<bool> PossuiRelacionamentosAsync(int planejamentoId)
    {
        return await _repository.PossuiRelacionamentosAsync(planejamentoId);
    }

    public async Task SincronizarEAPAsync(int planejamentoId)
    {
        await _repository.SincronizarEAPAsync(planejamentoId);
    }
}
