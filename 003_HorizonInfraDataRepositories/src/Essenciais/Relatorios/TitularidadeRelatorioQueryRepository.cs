/*
 * Returns Titularidade records for a report. It narrows an untracked query from a per-call context
 * by optional code, name, CPF/CNPJ, type and status filters. It orders the rows by code and copies
 * each into a new Titularidade with identity, contact and notes fields.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais.Relatorios;

public class TitularidadeRelatorioQueryRepository : ITitularidadeRelatorioQueryRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public TitularidadeRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<Titularidade>> ObterRelatorioTitularidadesAsync(string codigo, string nome, string cpfCnpj, string tipo, string status)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        var query = context.Titularidades.AsNoTracking();

        if (!string.IsNullOrWhiteSpace(codigo))
        {
            // Code and CPF/CNPJ use plain substring matching with no case folding, unlike the
            // lowercased name filter below.
            query = query.Where(t => t.Codigo.Contains(codigo));
        }

        if (!string.IsNullOrWhiteSpace(nome))
        {
            query = query.Where(t => t.Nome.ToLower().Contains(nome.ToLower()));
        }

        if (!string.IsNullOrWhiteSpace(cpfCnpj))
        {
            query = query.Where(t => t.CpfCnpj.Contains(cpfCnpj));
        }

        if (!string.IsNullOrWhiteSpace(tipo) && tipo != "Todos")
        {
            query = query.Where(t => t.Tipo == tipo);
        }

        // Status outside "Ativos" and "Inativos" returns both active and inactive rows.
        if (status == "Ativos")
        {
            query = query.Where(t => t.Ativo);
        }
        else if (status == "Inativos")
        {
            query = query.Where(t => !t.Ativo);
        }

        return await query
            .OrderBy(t => t.Codigo)
            .Select(t => new Titularidade
            {
                Id = t.Id,
                Codigo = t.Codigo,
                Nome = t.Nome,
                CpfCnpj = t.CpfCnpj,
                Tipo = t.Tipo,
                Email = t.Email,
                Ativo = t.Ativo,
                Observacoes = t.Observacoes
            })
            .ToListAsync();
    }
}
