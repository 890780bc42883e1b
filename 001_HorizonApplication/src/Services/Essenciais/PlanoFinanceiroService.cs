/*
 * Maps a SalvarPlanoFinanceiroCommand onto a PlanoFinanceiro, validates it and saves it through
 * the injected repository. The two listing methods, the filtered search, removal and the
 * relationship check go to the repository unchanged. The repository field set in the constructor
 * is the only state.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Horizon.Application.DTOs.Essenciais;
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais;

/// <summary>
/// Passes calls through to IPlanoFinanceiroRepository, with validation before saving.
/// </summary>
public class PlanoFinanceiroService
{
    private readonly IPlanoFinanceiroRepository _repository;

    public PlanoFinanceiroService(IPlanoFinanceiroRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<PlanoFinanceiro>> ObterAsync()
    {
        return await _repository.ObterAsync();
    }

    public async Task<List<PlanoFinanceiro>> ObterContasSinteticasAsync()
    {
        return await _repository.ObterContasSinteticasAsync();
    }

    public async Task<List<PlanoFinanceiro>> BuscarFiltradoAsync(
        string? codigo,
        string? descricao,
        string? tipo,
        string? status)
    {
        // Arguments keep the order codigo, descricao, tipo, status. All are string?, so the
        // compiler cannot catch a swap.
        return await _repository.BuscarFiltradoAsync(codigo, descricao, tipo, status);
    }

    public async Task SalvarAsync(SalvarPlanoFinanceiroCommand comando)
    {
        // Nivel, Analitica and PaiId are copied as given, and nothing here checks them against
        // each other.
        var entidade = new PlanoFinanceiro
        {
            Id = comando.Id,
            Codigo = comando.Codigo,
            Descricao = comando.Descricao,
            Nivel = comando.Nivel,
            Tipo = comando.Tipo,
            Analitica = comando.Analitica,
            Ativo = comando.Ativo,
            PaiId = comando.PaiId
        };

        // Validation comes before the save, so a throw here means nothing is stored.
        entidade.Validar();
        await _repository.SalvarAsync(entidade);
    }

    public async Task RemoverAsync(int id)
    {
        await _repository.RemoverAsync(id);
    }

    public async Task<bool> PossuiRelacionamentosAsync(int planoId)
    {
        return await _repository.PossuiRelacionamentosAsync(planoId);
    }
}
