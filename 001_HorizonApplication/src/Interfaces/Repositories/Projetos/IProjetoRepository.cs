/*
 * Declares asynchronous operations on Projeto records: listing, saving, removal by entity, search
 * by three nullable filters, next-code generation and a relationship check.
 */
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Application.Interfaces.Repositories.Projetos;

public interface IProjetoRepository
{
    Task<List<Projeto>> ObterAsync();
    Task SalvarAsync(Projeto projeto);
    Task RemoverAsync(Projeto projeto);
    Task<List<Projeto>> BuscarFiltradoAsync(string? codigo, string? nome, string? status);
    Task<string> GerarProximoCodigoAsync();
    Task<bool> PossuiRelacionamentosAsync(int projetoId);
}
