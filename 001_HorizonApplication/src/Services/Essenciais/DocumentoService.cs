/*
 * Builds a Documento from the command's Id, Codigo, Nome and Ativo, validates it and saves it
 * through the injected repository. The other methods forward their arguments and return the
 * repository's result. RemoverAsync does not check PossuiRelacionamentosAsync, so a caller who
 * wants to guard removal calls that first.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Horizon.Application.DTOs.Essenciais;
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais;

/// <summary>
/// Passes calls through to IDocumentoRepository, with validation before saving.
/// </summary>
public class DocumentoService
{
    private readonly IDocumentoRepository _repository;

    public DocumentoService(IDocumentoRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<Documento>> ObterAsync()
    {
        return await _repository.ObterAsync();
    }

    public async Task<List<Documento>> BuscarFiltradoAsync(string? codigo, string? nome, string? status)
    {
        return await _repository.BuscarFiltradoAsync(codigo, nome, status);
    }

    public async Task SalvarAsync(SalvarDocumentoCommand comando)
    {
        // No field is defaulted, so nulls in Codigo or Nome reach Validar unchanged.
        var entidade = new Documento
        {
            Id = comando.Id,
            Codigo = comando.Codigo,
            Nome = comando.Nome,
            Ativo = comando.Ativo
        };

        // A throw from Validar skips the save.
        entidade.Validar();
        await _repository.SalvarAsync(entidade);
    }

    public async Task RemoverAsync(int id)
    {
        await _repository.RemoverAsync(id);
    }

    public async Task<bool> PossuiRelacionamentosAsync(int documentoId)
    {
        return await _repository.PossuiRelacionamentosAsync(documentoId);
    }
}
