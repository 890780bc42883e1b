/*
 * Returns creditors for a report. Optional filters on code, name, CPF/CNPJ, type and active status
 * are chained onto an untracked query from a context created for this call. Rows come back ordered
 * by code, and each is copied into a new Credor with contact, address and registration fields.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais.Relatorios;

public class CredorRelatorioQueryRepository : ICredorRelatorioQueryRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public CredorRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<Credor>> ObterRelatorioCredoresAsync(string codigo, string nome, string cpfCnpj, string tipo, string status)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        var query = context.Credores.AsNoTracking();

        if (!string.IsNullOrWhiteSpace(codigo))
        {
            // Code and CPF/CNPJ filters are substring matches with no case folding, so "123"
            // matches any code containing it.
            query = query.Where(c => c.Codigo.Contains(codigo));
        }

        if (!string.IsNullOrWhiteSpace(nome))
        {
            // Name comparison lowercases both sides, which makes it case-insensitive.
            query = query.Where(c => c.Nome.ToLower().Contains(nome.ToLower()));
        }

        if (!string.IsNullOrWhiteSpace(cpfCnpj))
        {
            query = query.Where(c => c.CpfCnpj.Contains(cpfCnpj));
        }

        if (!string.IsNullOrWhiteSpace(tipo) && tipo != "Todos")
        {
            query = query.Where(c => c.Tipo == tipo);
        }

        // Status values other than "Ativos" or "Inativos" leave the active flag unfiltered.
        if (status == "Ativos")
        {
            query = query.Where(c => c.Ativo);
        }
        else if (status == "Inativos")
        {
            query = query.Where(c => !c.Ativo);
        }

        return await query
            .OrderBy(c => c.Codigo)
            .Select(c => new Credor
            {
                Id = c.Id,
                Codigo = c.Codigo,
                Tipo = c.Tipo,
                Nome = c.Nome,
                NomeFantasia = c.NomeFantasia,
                CpfCnpj = c.CpfCnpj,
                RgInscricaoEstadual = c.RgInscricaoEstadual,
                Email = c.Email,
                Telefone = c.Telefone,
                Celular = c.Celular,
                Cep = c.Cep,
                Logradouro = c.Logradouro,
                Numero = c.Numero,
                Complemento = c.Complemento,
                Bairro = c.Bairro,
                Cidade = c.Cidade,
                Uf = c.Uf,
                Ativo = c.Ativo,
                Observacoes = c.Observacoes
            })
            .ToListAsync();
    }
}
