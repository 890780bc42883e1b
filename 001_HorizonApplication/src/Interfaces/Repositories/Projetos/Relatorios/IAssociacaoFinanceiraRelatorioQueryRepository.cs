/*
 * Declares a report query that returns RelatorioAssociacaoFinanceiraDto rows for nullable
 * projetoNome, mascara, credorClienteNome and tipo filters.
 */
using Horizon.Application.DTOs.Projetos;

namespace Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;

public interface IAssociacaoFinanceiraRelatorioQueryRepository
{
    Task<List<RelatorioAssociacaoFinanceiraDto>> ObterRelatorioAssociacoesAsync(
        string? projetoNome, string? mascara, string? credorClienteNome, string? tipo);
}
