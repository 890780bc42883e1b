/*
 * Builds a ContaCaixa from a SalvarContaCaixaCommand, validates it and saves it through the
 * injected repository. The remaining methods are direct forwards that return the repository's
 * result. Removal does not run the relationship check itself, so callers call
 * PossuiRelacionamentosAsync first when they need it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Horizon.Application.DTOs.Essenciais;
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais;

/// <summary>
/// Passes calls through to IContaCaixaRepository, with validation before saving.
/// </summary>
public class ContaCaixaService
{
    private readonly IContaCaixaRepository _repository;

    public ContaCaixaService(IContaCaixaRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<ContaCaixa>> ObterAsync()
    {
        return await _repository.ObterAsync();
    }

    public async Task<List<ContaCaixa>> BuscarFiltradoAsync(
        string? numeroConta,
        string? nomeConta,
        string? titularidade,
        string? status)
    {
        // Filters go through in the order received. All are string?, so swapping numeroConta and
        // nomeConta would still compile.
        return await _repository.BuscarFiltradoAsync(numeroConta, nomeConta, titularidade, status);
    }

    public async Task<List<ContaCaixa>> BuscarAtivosPorTitularidadeAsync(int titularidadeId)
    {
        return await _repository.BuscarAtivosPorTitularidadeAsync(titularidadeId);
    }

    public async Task SalvarAsync(SalvarContaCaixaCommand comando)
    {
        // Unlike the bank account service, no field is defaulted, so null strings from the command
        // reach Validar as null. Both balances are taken from the command.
        var entidade = new ContaCaixa
        {
            Id = comando.Id,
            NumeroConta = comando.NumeroConta,
            NomeConta = comando.NomeConta,
            Ativo = comando.Ativo,
            TitularidadeId = comando.TitularidadeId,
            SaldoInicial = comando.SaldoInicial,
            SaldoAtual = comando.SaldoAtual,
            DataInicializacao = comando.DataInicializacao
        };

        // Validation comes before saving, so an exception here leaves the repository untouched.
        entidade.Validar();
        await _repository.SalvarAsync(entidade);
    }

    public async Task RemoverAsync(int id)
    {
        await _repository.RemoverAsync(id);
    }

    public async Task<bool> PossuiRelacionamentosAsync(int contaCaixaId)
    {
        return await _repository.PossuiRelacionamentosAsync(contaCaixaId);
    }
}
