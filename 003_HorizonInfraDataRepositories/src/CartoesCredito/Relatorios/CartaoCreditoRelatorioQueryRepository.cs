/*
 * Builds a read-only list of credit cards for a report, narrowed by optional filters. Each call
 * creates its own database context from the factory and disposes it when the query finishes, so no
 * context is shared between calls. Text filters are skipped when blank, and the remaining ones are
 * combined with AND. Results are sorted by bank name and then card nickname.
 */
using Horizon.Application.Interfaces.Repositories.CartoesCredito.Relatorios;
using Horizon.Domain.Entities.CartoesCredito;
using Horizon.Infra.Data;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.CartoesCredito.Relatorios
{
    public class CartaoCreditoRelatorioQueryRepository : ICartaoCreditoRelatorioQueryRepository
    {
        /// <summary>
        /// Used once per call to open a short-lived context.
        /// </summary>
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public CartaoCreditoRelatorioQueryRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<CartaoCredito>> ObterRelatorioCartoesAsync(string numeroCartao, string status, string banco, string titularidade, string apelidoCartao)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            var query = context.CartoesCredito
                .Include(c => c.Banco)
                .Include(c => c.Titularidade)
                .Include(c => c.ContaBanco)
                .AsNoTracking();

            if (!string.IsNullOrWhiteSpace(numeroCartao))
            {
                // Matches any part of the card number, comparing the text as stored without
                // lowering case.
                query = query.Where(c => c.NumeroCartao.Contains(numeroCartao));
            }

            if (!string.IsNullOrWhiteSpace(apelidoCartao))
            {
                // Both sides are lowered, so the match ignores case: "ouro" matches a nickname
                // "Cartão Ouro".
                query = query.Where(c => c.ApelidoCartao.ToLower().Contains(apelidoCartao.ToLower()));
            }

            if (!string.IsNullOrWhiteSpace(banco))
            {
                query = query.Where(c => c.Banco.Nome.ToLower().Contains(banco.ToLower()));
            }

            if (!string.IsNullOrWhiteSpace(titularidade))
            {
                query = query.Where(c => c.Titularidade.Nome.ToLower().Contains(titularidade.ToLower()));
            }

            // Exact, case-sensitive match: null, "ativos" or any other value applies no status
            // filter and returns both active and inactive cards.
            if (status == "Ativos")
            {
                query = query.Where(c => c.Ativo);
            }
            else if (status == "Inativos")
            {
                query = query.Where(c => !c.Ativo);
            }

            // The projection returns new card objects whose bank, holder and account each carry
            // only one field, so every other field on those related objects is left at its
            // default.
            return await query.OrderBy(c => c.Banco.Nome).ThenBy(c => c.ApelidoCartao)
                .Select(c => new CartaoCredito
                {
                    Id = c.Id,
                    NumeroCartao = c.NumeroCartao,
                    ApelidoCartao = c.ApelidoCartao,
                    BandeiraCartao = c.BandeiraCartao,
                    Ativo = c.Ativo,
                    BancoId = c.BancoId,
                    TitularidadeId = c.TitularidadeId,
                    ContaCorrenteId = c.ContaCorrenteId,
                    SaldoInicial = c.SaldoInicial,
                    SaldoAtual = c.SaldoAtual,
                    Limite = c.Limite,
                    DataInicializacao = c.DataInicializacao,
                    Observacoes = c.Observacoes,
                    Banco = new Domain.Entities.Essenciais.Banco { Nome = c.Banco.Nome },
                    Titularidade = new Domain.Entities.Essenciais.Titularidade { Nome = c.Titularidade.Nome },
                    ContaBanco = new Domain.Entities.Essenciais.ContaBanco { NumeroConta = c.ContaBanco.NumeroConta }
                })
                .ToListAsync();
        }
    }
}
