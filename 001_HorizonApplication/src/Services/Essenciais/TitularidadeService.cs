/*
 * Serves the holder screens. Reads, filtered searches, next-code generation, removal and the link
 * check go straight to ITitularidadeRepository. SalvarAsync first turns the command into a
 * Titularidade entity and checks it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Horizon.Application.DTOs.Essenciais;
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Application.Services.Essenciais;

/// <summary>
/// Passes calls through to ITitularidadeRepository, with validation before saving.
/// </summary>
public class TitularidadeService
{
    private readonly ITitularidadeRepository _repository;

    public TitularidadeService(ITitularidadeRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<Titularidade>> ObterAsync()
    {
        return await _repository.ObterAsync();
    }

    public async Task<List<Titularidade>> BuscarFiltradoAsync(
        string? codigo,
        string? nome,
        string? cpfCnpj,
        string? status,
        string? tipo)
    {
        return await _repository.BuscarFiltradoAsync(codigo, nome, cpfCnpj, status, tipo);
    }

    public async Task SalvarAsync(SalvarTitularidadeCommand comando)
    {
        // Every field is copied from the command as sent. Nothing is trimmed or defaulted here.
        var entidade = new Titularidade
        {
            Id = comando.Id,
            Codigo = comando.Codigo,
            Nome = comando.Nome,
            CpfCnpj = comando.CpfCnpj,
            Tipo = comando.Tipo,
            Email = comando.Email,
            Ativo = comando.Ativo,
            Observacoes = comando.Observacoes
        };

        // Validar runs first, so anything it throws leaves the repository untouched.
        entidade.Validar();
        await _repository.SalvarAsync(entidade);
    }

    /// <summary>
    /// Removal does not consult PossuiRelacionamentosAsync. That check is a separate call.
    /// </summary>
    public async Task RemoverAsync(int id)
    {
        await _repository.RemoverAsync(id);
    }

    /// <summary>
    /// The next code comes wholly from the repository.
    /// </summary>
    public async Task<string> GerarProximoCodigoAsync()
    {
        return await _repository.GerarProximoCodigoAsync();
    }

    public async Task<bool> PossuiRelacionamentosAsync(int titularidadeId)
    {
        return await _repository.PossuiRelacionamentosAsync(titularidadeId);
    }
}
