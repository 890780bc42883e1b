/*
 * Declares operations that link a tarefa to parcelas, in mirrored sets for ParcelaTituloPagar and
 * ParcelaTituloReceber. Each set lists a tarefa's associations, associates a parcela with a
 * decimal valorDesejado, removes an association by its own id, and searches candidate parcelas by
 * a term.
 */
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Interfaces.Repositories.Projetos;

public interface IAssociacaoFinanceiraRepository
{
    // ==========================================
    // OPERAÇÕES DE CONTAS A PAGAR
    // ==========================================
    Task<List<AssociacaoTarefaParcelaPagar>> ObterAssociacoesPagarPorTarefaAsync(int tarefaId);
    Task AssociarParcelaPagarAsync(int tarefaId, int parcelaId, decimal valorDesejado);
    /// <summary>
    /// Takes the id of the association, not the tarefa id or the parcela id.
    /// </summary>
    Task RemoverAssociacaoPagarAsync(int associacaoId);
    Task<List<ParcelaTituloPagar>> BuscarParcelasPagarParaVinculoAsync(string termoBusca);

    // ==========================================
    // OPERAÇÕES DE CONTAS A RECEBER
    // ==========================================
    Task<List<AssociacaoTarefaParcelaReceber>> ObterAssociacoesReceberPorTarefaAsync(int tarefaId);
    Task AssociarParcelaReceberAsync(int tarefaId, int parcelaId, decimal valorDesejado);
    Task RemoverAssociacaoReceberAsync(int associacaoId);
    Task<List<ParcelaTituloReceber>> BuscarParcelasReceberParaVinculoAsync(string termoBusca);
}
