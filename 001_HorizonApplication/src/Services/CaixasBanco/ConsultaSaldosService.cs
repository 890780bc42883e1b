/*
 * Answers balance queries by passing the filter to the injected repository's ObterSaldosAsync and
 * returning the result unchanged, with no logic of its own.
 */
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Application.Interfaces.Repositories.CaixasBanco;

namespace Horizon.Application.Services.CaixasBanco;

public class ConsultaSaldosService
{
    private readonly IConsultaSaldosRepository _repository;

    public ConsultaSaldosService(IConsultaSaldosRepository repository)
    {
        _repository = repository;
    }

    public async Task<ResultadoConsultaSaldosDto> ConsultarAsync(FiltroConsultaSaldosDto filtro)
    {
        return await _repository.ObterSaldosAsync(filtro);
    }
}
