/*
 * Lists advance-payment credits by client and titleholder, and consumes a credit by generating a
 * receivable title. Consumption first takes the next title code from the receivables repository,
 * then passes a command carrying that code to the advance repository. The code must exist before
 * the second call.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber;
using Horizon.Domain.Entities.ContasReceber;

namespace Horizon.Application.Services.ContasReceber;

public class ClienteAdiantadoService
{
    private readonly IClienteAdiantadoRepository _repository;
    private readonly IContasReceberRepository _contasReceberRepository;

    public ClienteAdiantadoService(
        IClienteAdiantadoRepository repository,
        IContasReceberRepository contasReceberRepository)
    {
        _repository = repository;
        _contasReceberRepository = contasReceberRepository;
    }

    public async Task<List<ClienteAdiantado>> BuscarFiltradoAsync(int? clienteId, int? titularidadeId)
    {
        return await _repository.BuscarFiltradoAsync(clienteId, titularidadeId);
    }

    public async Task ConsumirCreditoGerandoTituloAsync(ConsumirCreditoAdiantadoCommand comando)
    {
        var codigoDescricao = await _contasReceberRepository.GerarProximoCodigoAsync();
        // The `with` expression builds a new record with the code set, so the caller's command
        // stays unchanged.
        var comandoComCodigo = comando with { CodigoTituloGerado = codigoDescricao };

        await _repository.ConsumirCreditoGerandoTituloAsync(comandoComCodigo);
    }
}
