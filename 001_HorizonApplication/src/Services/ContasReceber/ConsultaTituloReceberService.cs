/*
 * A read-only query for receivable installments, filtered by optional client, document,
 * titleholder, title number and receipt-date range. Every argument reaches the repository
 * unchanged, and its list is returned as is.
 */
using Horizon.Application.Interfaces.Repositories.ContasReceber;
using Horizon.Domain.Entities.ContasReceber;

namespace Horizon.Application.Services.ContasReceber;

public class ConsultaTituloReceberService
{
    private readonly IConsultaTituloReceberRepository _repository;

    public ConsultaTituloReceberService(IConsultaTituloReceberRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Either date bound may be null. Whether the range is inclusive is left to the repository.
    /// </summary>
    public async Task<List<ParcelaTituloReceber>> ConsultarParcelasAsync(
        int? clienteId,
        int? documentoId,
        int? titularidadeId,
        string? numeroTitulo,
        DateTime? dataRecebimentoInicio,
        DateTime? dataRecebimentoFim)
    {
        return await _repository.ConsultarParcelasAsync(
            clienteId,
            documentoId,
            titularidadeId,
            numeroTitulo,
            dataRecebimentoInicio,
            dataRecebimentoFim);
    }
}
