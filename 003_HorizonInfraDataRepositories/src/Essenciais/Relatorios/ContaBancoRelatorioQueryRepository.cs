/*
 * Builds the bank account report by filtering the untracked ContasBanco query on account number,
 * agency name, bank name, holder name and status, each only when supplied. The bank and holder
 * filters compare against the names on the related Banco and Titularidade rows. Results are sorted
 * by bank name, then account number, and projected into new ContaBanco objects.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais.Relatorios
{
    public class ContaBancoRelatorioQueryRepository : IContaBancoRelatorioQueryRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public ContaBancoRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<ContaBanco>> ObterRelatorioContasBancoAsync(string? nomeAgencia, string? banco, string? titularidade, string? numeroConta, string? status)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            var query = context.ContasBanco
                .Include(c => c.Banco)
                .Include(c => c.Titularidade)
                .AsNoTracking();

            if (!string.IsNullOrWhiteSpace(numeroConta))
                query = query.Where(c => c.NumeroConta.Contains(numeroConta));

            if (!string.IsNullOrWhiteSpace(nomeAgencia))
                query = query.Where(c => c.NomeAgencia.ToLower().Contains(nomeAgencia.ToLower()));

            // The bank and holder filters take part of a name, compared in lower case, not an id.
            if (!string.IsNullOrWhiteSpace(banco))
                query = query.Where(c => c.Banco.Nome.ToLower().Contains(banco.ToLower()));

            if (!string.IsNullOrWhiteSpace(titularidade))
                query = query.Where(c => c.Titularidade.Nome.ToLower().Contains(titularidade.ToLower()));

            // Any status other than "Ativos" or "Inativos", including null, keeps all accounts.
            if (status == "Ativos") query = query.Where(c => c.Ativo);
            else if (status == "Inativos") query = query.Where(c => !c.Ativo);

            // The nested Banco and Titularidade in each result carry only Nome. Their other
            // properties, Id included, are not loaded, so read keys from BancoId and
            // TitularidadeId.
            return await query
                .OrderBy(c => c.Banco.Nome)
                .ThenBy(c => c.NumeroConta)
                .Select(c => new ContaBanco
                {
                    Id = c.Id,
                    Agencia = c.Agencia,
                    NomeAgencia = c.NomeAgencia,
                    NumeroConta = c.NumeroConta,
                    Ativo = c.Ativo,
                    BancoId = c.BancoId,
                    TitularidadeId = c.TitularidadeId,
                    Banco = new Banco { Nome = c.Banco.Nome },
                    Titularidade = new Titularidade { Nome = c.Titularidade.Nome }
                })
                .ToListAsync();
        }
    }
}
