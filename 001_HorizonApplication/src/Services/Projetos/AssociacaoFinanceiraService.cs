/*
 * Backs the linking of project tasks to payable and receivable instalments through two parallel
 * sets of calls. For each side, a caller can list a task's links, search instalments by a free
 * term, link one for an amount, or remove a link by its id. Linking builds the association entity
 * from the command and validates it. It then hands the repository only the task id, the instalment
 * id and the amount. Reads and removals pass straight through.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Horizon.Application.DTOs.Projetos;
using Horizon.Application.Interfaces.Repositories.Projetos;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Services.Projetos;

/// <summary>
/// Passes calls through to IAssociacaoFinanceiraRepository. Linking validates the command first;
/// the repository refuses an amount above the instalment's free balance.
/// </summary>
public class AssociacaoFinanceiraService
{
    private readonly IAssociacaoFinanceiraRepository _repository;

    public AssociacaoFinanceiraService(IAssociacaoFinanceiraRepository repository)
    {
        _repository = repository;
    }

    // ==========================================
    // CONTAS A PAGAR
    // ==========================================
    public async Task<List<AssociacaoTarefaParcelaPagar>> ObterAssociacoesPagarPorTarefaAsync(int tarefaId)
    {
        return await _repository.ObterAssociacoesPagarPorTarefaAsync(tarefaId);
    }

    /// <summary>
    /// termoBusca is passed as is. How it matches instalments is the repository's rule.
    /// </summary>
    public async Task<List<ParcelaTituloPagar>> BuscarParcelasPagarParaVinculoAsync(string termoBusca)
    {
        return await _repository.BuscarParcelasPagarParaVinculoAsync(termoBusca);
    }

    public async Task AssociarParcelaPagarAsync(SalvarAssociacaoTarefaParcelaPagarCommand comando)
    {
        // The entity lets Validar check the command's values. The repository then receives three
        // values read back from it, not the entity or its Id.
        var entidade = new AssociacaoTarefaParcelaPagar
        {
            Id = comando.Id,
            TarefaProjetoId = comando.TarefaProjetoId,
            ParcelaTituloPagarId = comando.ParcelaTituloPagarId,
            ValorAssociado = comando.ValorAssociado
        };

        // Validar runs before the repository call, so anything it throws stops the link.
        entidade.Validar();
        await _repository.AssociarParcelaPagarAsync(
            entidade.TarefaProjetoId, entidade.ParcelaTituloPagarId, entidade.ValorAssociado);
    }

    /// <summary>
    /// Removal takes the association's id, not the task's or the instalment's.
    /// </summary>
    public async Task RemoverAssociacaoPagarAsync(int associacaoId)
    {
        await _repository.RemoverAssociacaoPagarAsync(associacaoId);
    }

    // ==========================================
    // CONTAS A RECEBER
    // ==========================================
    public async Task<List<AssociacaoTarefaParcelaReceber>> ObterAssociacoesReceberPorTarefaAsync(int tarefaId)
    {
        return await _repository.ObterAssociacoesReceberPorTarefaAsync(tarefaId);
    }

    public async Task<List<ParcelaTituloReceber>> BuscarParcelasReceberParaVinculoAsync(string termoBusca)
    {
        return await _repository.BuscarParcelasReceberParaVinculoAsync(termoBusca);
    }

    public async Task AssociarParcelaReceberAsync(SalvarAssociacaoTarefaParcelaReceberCommand comando)
    {
        // This mirrors the payable side field for field, with ParcelaTituloReceberId in place of
        // the payable instalment id.
        var entidade = new AssociacaoTarefaParcelaReceber
        {
            Id = comando.Id,
            TarefaProjetoId = comando.TarefaProjetoId,
            ParcelaTituloReceberId = comando.ParcelaTituloReceberId,
            ValorAssociado = comando.ValorAssociado
        };

        // The order is the same as for payables: validation first, then the repository call.
        entidade.Validar();
        await _repository.AssociarParcelaReceberAsync(
            entidade.TarefaProjetoId, entidade.ParcelaTituloReceberId, entidade.ValorAssociado);
    }

    /// <summary>
    /// This takes the association id, as on the payable side.
    /// </summary>
    public async Task RemoverAssociacaoReceberAsync(int associacaoId)
    {
        await _repository.RemoverAssociacaoReceberAsync(associacaoId);
    }
}
