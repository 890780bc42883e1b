/*
 * Lists documents for a report. It filters an untracked query from a per-call context by optional
 * code substring, case-insensitive name and active status, then returns new Documento objects with
 * id, code, name and active flag, ordered by code.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais.Relatorios;

public class DocumentoRelatorioQueryRepository : IDocumentoRelatorioQueryRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public DocumentoRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<Documento>> ObterRelatorioDocumentosAsync(string codigo, string nome, string status)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        var query = context.Documentos.AsNoTracking();

        if (!string.IsNullOrWhiteSpace(codigo))
        {
            query = query.Where(d => d.Codigo.Contains(codigo));
        }

        if (!string.IsNullOrWhiteSpace(nome))
        {
            query = query.Where(d => d.Nome.ToLower().Contains(nome.ToLower()));
        }

        // Only "Ativos" or "Inativos" filter anything; null, empty or any other text returns both.
        if (status == "Ativos")
        {
            query = query.Where(d => d.Ativo);
        }
        else if (status == "Inativos")
        {
            query = query.Where(d => !d.Ativo);
        }

        // ToListAsync runs the query before the context above is disposed at method exit.
        return await query
            .OrderBy(d => d.Codigo)
            .Select(d => new Documento
            {
                Id = d.Id,
                Codigo = d.Codigo,
                Nome = d.Nome,
                Ativo = d.Ativo
            })
            .ToListAsync();
    }
}
