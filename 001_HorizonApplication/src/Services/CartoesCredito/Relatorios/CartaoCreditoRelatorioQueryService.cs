/*
 * Wraps ICartaoCreditoRelatorioQueryRepository for the card report, returning its list as is with
 * no paging, sorting or validation added.
 */
using Horizon.Application.Interfaces.Repositories.CartoesCredito.Relatorios;
using Horizon.Domain.Entities.CartoesCredito;

namespace Horizon.Application.Services.CartoesCredito.Relatorios;

/// <summary>
/// Filters reach the repository unchanged; blank ones are skipped there.
/// </summary>
public class CartaoCreditoRelatorioQueryService
{
    private readonly ICartaoCreditoRelatorioQueryRepository _repository;

    public CartaoCreditoRelatorioQueryService(ICartaoCreditoRelatorioQueryRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// All five filters are string?, so swapping two arguments would still compile but filter the
    /// wrong field; the order must match the repository signature.
    /// </summary>
    public async Task<List<CartaoCredito>> ObterRelatorioCartoesAsync(
        string? numeroCartao,
        string? status,
        string? banco,
        string? titularidade,
        string? apelidoCartao)
    {
        return await _repository.ObterRelatorioCartoesAsync(numeroCartao, status, banco, titularidade, apelidoCartao);
    }
}
