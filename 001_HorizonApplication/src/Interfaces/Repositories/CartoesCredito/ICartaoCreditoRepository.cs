/*
 * Storage contract for credit cards: full list, search by text fields, save, removal, and a check
 * for whether a card has related records.
 */
using Horizon.Domain.Entities.CartoesCredito;

namespace Horizon.Application.Interfaces.Repositories.CartoesCredito
{
    public interface ICartaoCreditoRepository
    {
        Task<List<CartaoCredito>> ObterAsync();
        Task SalvarAsync(CartaoCredito cartaoCredito);
        Task RemoverAsync(CartaoCredito cartaoCredito);
        Task<List<CartaoCredito>> BuscarFiltradoAsync(string? numeroCartao, string? status, string? banco, string? titularidade, string? apelidoCartao);
        Task<bool> PossuiRelacionamentosAsync(int cartaoCreditoId);
    }
}
