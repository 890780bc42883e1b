/*
 * Builds the client report. It opens a context per call, combines the optional filters with AND on
 * the untracked Clientes query, sorts by Codigo and copies the listed fields into new Cliente
 * objects. Filters left null or blank are skipped, so passing no arguments yields every client.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais.Relatorios
{
    public class ClienteRelatorioQueryRepository : IClienteRelatorioQueryRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public ClienteRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<Cliente>> ObterRelatorioClientesAsync(string? codigo, string? nome, string? cpfCnpj, string? tipo, string? status)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var query = context.Clientes.AsNoTracking();

            if (!string.IsNullOrWhiteSpace(codigo))
                query = query.Where(c => c.Codigo.Contains(codigo));

            // Both sides are lowercased so the name match ignores letter case. Codigo and CpfCnpj
            // use plain Contains instead.
            if (!string.IsNullOrWhiteSpace(nome))
                query = query.Where(c => c.Nome.ToLower().Contains(nome.ToLower()));

            if (!string.IsNullOrWhiteSpace(cpfCnpj))
                query = query.Where(c => c.CpfCnpj.Contains(cpfCnpj));

            if (!string.IsNullOrWhiteSpace(tipo) && tipo != "Todos")
                query = query.Where(c => c.Tipo == tipo);

            // Null or any status other than "Ativos" or "Inativos" leaves the flag unfiltered.
            if (status == "Ativos") query = query.Where(c => c.Ativo);
            else if (status == "Inativos") query = query.Where(c => !c.Ativo);

            // Properties not listed in this projection are not read from the database for the
            // returned clients.
            return await query
                .OrderBy(c => c.Codigo)
                .Select(c => new Cliente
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
}
