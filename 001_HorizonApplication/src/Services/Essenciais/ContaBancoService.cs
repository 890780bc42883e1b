/*
 * Maps a SalvarContaBancoCommand onto a ContaBanco, validates it and saves it through the injected
 * repository. The queries, removal and relationship check forward their arguments unchanged.
 * Nothing is kept between calls. RemoverAsync does not consult PossuiRelacionamentosAsync, so a
 * caller must check before removing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Horizon.Application.DTOs.Essenciais;
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais;

/// <summary>
/// Passes calls through to IContaBancoRepository, with validation before saving.
/// </summary>
public class ContaBancoService
{
    private readonly IContaBancoRepository _repository;

    public ContaBancoService(IContaBancoRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<ContaBanco>> ObterAsync()
    {
        return await _repository.ObterAsync();
    }

    public async Task<List<ContaBanco>> BuscarFiltradoAsync(
        string? nomeAgencia,
        string? status,
        string? banco,
        string? titularidade,
        string? numeroConta)
    {
        // Parameter order matches the repository call one for one. Every filter is string?, so a
        // reordering would compile silently.
        return await _repository.BuscarFiltradoAsync(nomeAgencia, status, banco, titularidade, numeroConta);
    }

    public async Task<List<ContaBanco>> BuscarAtivosPorTitularidadeAsync(int titularidadeId)
    {
        return await _repository.BuscarAtivosPorTitularidadeAsync(titularidadeId);
    }

    public async Task SalvarAsync(SalvarContaBancoCommand comando)
    {
        // Agencia and NomeAgencia fall back to empty strings when null. SaldoAtual is copied from
        // the command like SaldoInicial, not derived from it.
        var entidade = new ContaBanco
        {
            Id = comando.Id,
            Agencia = comando.Agencia ?? string.Empty,
            NomeAgencia = comando.NomeAgencia ?? string.Empty,
            NumeroConta = comando.NumeroConta,
            Ativo = comando.Ativo,
            BancoId = comando.BancoId,
            TitularidadeId = comando.TitularidadeId,
            SaldoInicial = comando.SaldoInicial,
            SaldoAtual = comando.SaldoAtual,
            DataInicializacao = comando.DataInicializacao
        };

        // If Validar throws, the repository is never reached.
        entidade.Validar();
        await _repository.SalvarAsync(entidade);
    }

    public async Task RemoverAsync(int id)
    {
        await _repository.RemoverAsync(id);
    }

    public async Task<bool> PossuiRelacionamentosAsync(int contaBancoId)
    {
        return await _repository.PossuiRelacionamentosAsync(contaBancoId);
    }
}
