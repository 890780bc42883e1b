using System.Collections.Generic;
using System.Threading.Tasks;
using Horizon.Application.DTOs.Planejamentos;
using Horizon.Application.Interfaces.Repositories.Projetos;

namespace Horizon.Application.Services.Projetos;

/// <summary>
/// Passes calls through to IAnaliseDesempenhoRepository, which builds the daily planned and
/// realised values and their running totals.
/// </summary>
public class AnaliseDesempenhoService
{
    private readonly IAnaliseDesempenhoRepository _repository;

    public AnaliseDesempenhoService(IAnaliseDesempenhoRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<ResultadoDiarioEVM>> GerarAnaliseDiariaAsync(int planejamentoId)
    {
        return await _repository.GerarAnaliseDiariaAsync(planejamentoId);
    }
}
