/*
 * Passes installment query filters straight to the repository and returns its list. Every filter
 * is nullable, and the service adds no checks or defaults of its own.
 */
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar;

namespace Horizon.Application.Services.ContasPagar;

public class ConsultaTituloPagarService
{
    private readonly IConsultaTituloPagarRepository _repository;

    public ConsultaTituloPagarService(IConsultaTituloPagarRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<ParcelaTituloPagar>> ConsultarParcelasAsync(
        int? credorId,
        int? documentoId,
        int? titularidadeId,
        string? numeroTitulo,
        DateTime? dataPagamentoInicio,
        DateTime? dataPagamentoFim
    )
    {
        // Argument order must match the repository signature. Several parameters share types, so a
        // swap would still compile.
        return await _repository.ConsultarParcelasAsync(
            credorId, documentoId, titularidadeId, numeroTitulo, dataPagamentoInicio, dataPagamentoFim
        );
    }
}
