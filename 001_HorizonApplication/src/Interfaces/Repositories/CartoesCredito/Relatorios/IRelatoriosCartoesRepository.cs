/*
 * Query contracts for credit card reports. One lists cards by the same text filters as the card
 * search. The other lists card entries by card, issue dates, plan, cost center and an open-only
 * switch.
 */
using Horizon.Domain.Entities.CartoesCredito;
using System;
using System.Collections.Generic;

namespace Horizon.Application.Interfaces.Repositories.CartoesCredito.Relatorios
{
    public interface ICartaoCreditoRelatorioQueryRepository
    {
        Task<List<CartaoCredito>> ObterRelatorioCartoesAsync(string? numeroCartao, string? status, string? banco, string? titularidade, string? apelidoCartao);
    }

    public interface ILancamentoCartaoCreditoRelatorioQueryRepository
    {
        Task<List<LancamentoCartaoCredito>> ObterRelatorioLancamentosAsync(int? cartaoCreditoId, DateTime? emissaoInicio, DateTime? emissaoFim, int? planoFinanceiroId, int? centroCustoId, bool apenasAbertos);
    }
}
