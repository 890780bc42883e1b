/*
 * Converts a SalvarCredorCommand into a Credor, validates it and stores it through the injected
 * repository. Lookups, removal, code generation and the relationship check go to the repository
 * untouched. The repository set in the constructor is the only state, and RemoverAsync does not
 * call PossuiRelacionamentosAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Horizon.Application.DTOs.Essenciais;
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais;

/// <summary>
/// Passes calls through to ICredorRepository, with validation before saving.
/// </summary>
public class CredorService
{
    private readonly ICredorRepository _repository;

    public CredorService(ICredorRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<Credor>> ObterAsync()
    {
        return await _repository.ObterAsync();
    }

    public async Task<List<Credor>> BuscarFiltradoAsync(
        string? codigo,
        string? nome,
        string? cpfCnpj,
        string? status,
        string? tipo)
    {
        // The filter order matches ClienteService.BuscarFiltradoAsync, with status before tipo.
        return await _repository.BuscarFiltradoAsync(codigo, nome, cpfCnpj, status, tipo);
    }

    public async Task SalvarAsync(SalvarCredorCommand comando)
    {
        // Every command field is copied as is. Unlike ClienteService, Codigo and CpfCnpj are not
        // replaced by empty strings when null, so Validar sees the nulls.
        var entidade = new Credor
        {
            Id = comando.Id,
            Codigo = comando.Codigo,
            Tipo = comando.Tipo,
            Nome = comando.Nome,
            CpfCnpj = comando.CpfCnpj,
            RgInscricaoEstadual = comando.RgInscricaoEstadual,
            Email = comando.Email,
            Telefone = comando.Telefone,
            Celular = comando.Celular,
            Cep = comando.Cep,
            Logradouro = comando.Logradouro,
            Numero = comando.Numero,
            Complemento = comando.Complemento,
            Bairro = comando.Bairro,
            Cidade = comando.Cidade,
            Uf = comando.Uf,
            Ativo = comando.Ativo,
            Observacoes = comando.Observacoes,
            NomeFantasia = comando.NomeFantasia
        };

        // This runs before SalvarAsync, so a failed validation stops the save.
        entidade.Validar();
        await _repository.SalvarAsync(entidade);
    }

    public async Task RemoverAsync(int id)
    {
        await _repository.RemoverAsync(id);
    }

    /// <summary>
    /// Takes no argument, unlike ClienteService.GerarProximoCodigoAsync, which passes a code to its
    /// repository.
    /// </summary>
    public async Task<string> GerarProximoCodigoAsync()
    {
        return await _repository.GerarProximoCodigoAsync();
    }

    public async Task<bool> PossuiRelacionamentosAsync(int credorId)
    {
        return await _repository.PossuiRelacionamentosAsync(credorId);
    }
}
