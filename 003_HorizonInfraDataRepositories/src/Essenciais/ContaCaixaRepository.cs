/*
 * Stores and queries cash accounts through Entity Framework Core, opening and disposing a separate
 * context in each method. It follows the same pattern as the bank account repository: untracked
 * listings with the holder loaded, insert or update chosen by a zero Id, delete by key, and a
 * dependency check that stops at the first hit. GerarProximoCodigoAsync proposes the next account
 * number from the row with the highest Id.
 */
using Horizon.Domain.Entities.Essenciais;
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais
{
    public class ContaCaixaRepository : IContaCaixaRepository
    {
        /// <summary>
        /// Each call gets its own short-lived context from this factory, so no tracked state is
        /// shared between calls.
        /// </summary>
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public ContaCaixaRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<ContaCaixa>> ObterAsync()
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            return await context.ContasCaixas.AsNoTracking()
                .Include(c => c.Titularidade)
                .OrderBy(c => c.NumeroConta)
                .ToListAsync();
        }

        /// <summary>
        /// For a new account (Id 0), SaldoAtual is set from SaldoInicial on the caller's object
        /// before the insert. An update writes the entity as given, SaldoAtual included.
        /// </summary>
        public async Task SalvarAsync(ContaCaixa contaCaixa)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            if (contaCaixa.Id == 0)
            {
                // Ao criar nova, saldo atual = saldo inicial
                contaCaixa.SaldoAtual = contaCaixa.SaldoInicial;
                context.ContasCaixas.Add(contaCaixa);
            }
            else
            {
                context.Update(contaCaixa);
            }
            await context.SaveChangesAsync();
        }

        public async Task RemoverAsync(int id)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // A missing id is ignored without error.
            var conta = await context.ContasCaixas.FindAsync(id);
            if (conta != null)
            {
                context.ContasCaixas.Remove(conta);
                await context.SaveChangesAsync();
            }
        }
        /// <summary>
        /// The parameter order differs from the bank repository's search. Blank criteria are
        /// skipped, and text criteria match as case-insensitive substrings combined with AND.
        /// </summary>
        public async Task<List<ContaCaixa>> BuscarFiltradoAsync(string numeroConta, string nomeConta, string titularidade, string status) 
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var query = context.ContasCaixas.AsNoTracking().Include(c => c.Titularidade).AsQueryable();

            if (!string.IsNullOrWhiteSpace(numeroConta))
                query = query.Where(c => c.NumeroConta.ToLower().Contains(numeroConta.ToLower()));

            if (!string.IsNullOrWhiteSpace(nomeConta))
                query = query.Where(c => c.NomeConta.ToLower().Contains(nomeConta.ToLower()));

            if (!string.IsNullOrWhiteSpace(titularidade))
                query = query.Where(c => c.Titularidade.Nome.ToLower().Contains(titularidade.ToLower()));

            // Only "Ativos" or "Inativos" filter on Ativo; null or any other status keeps both.
            if (status == "Ativos")
                query = query.Where(c => c.Ativo == true);
            else if (status == "Inativos")
                query = query.Where(c => c.Ativo == false);

            return await query.OrderBy(c => c.NumeroConta).ToListAsync();
        }

        /// <summary>
        /// The next number comes from the row with the highest Id, not from the highest account
        /// number.
        /// </summary>
        public async Task<string> GerarProximoCodigoAsync()
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var ultimaConta = await context.ContasCaixas.OrderByDescending(c => c.Id).FirstOrDefaultAsync();

            // With no rows, or a latest row with an empty number, the sequence starts at 0001.
            if (ultimaConta == null || string.IsNullOrEmpty(ultimaConta.NumeroConta))
            {
                return "0001";
            }

            if (int.TryParse(ultimaConta.NumeroConta, out int ultimoNumero))
            {
                // D4 pads to at least four digits: "0041" parses to 41 and yields "0042", while
                // "9999" yields "10000".
                return (ultimoNumero + 1).ToString("D4");
            }

            // Se não for numérico, usa um trecho de um GUID
            return Guid.NewGuid().ToString().Substring(0, 4);
        }

        /// <summary>
        /// Checks run in this order and stop at the first hit: payable and receivable settlements,
        /// financial movements, transfers as origin or destination, then reconciled entries. Unlike
        /// the bank check, there is no credit card lookup.
        /// </summary>
        public async Task<bool> PossuiRelacionamentosAsync(int contaCaixaId)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // Verifica se tem baixas de contas a pagar
            bool possuiRelacionamentos = await context.BaixasTitulosPagar.AnyAsync(b => b.ContaCaixaId == contaCaixaId);
            
            // Verifica se tem baixas de contas a receber
            if (!possuiRelacionamentos)
                possuiRelacionamentos = await context.BaixasTitulosReceber.AnyAsync(b => b.ContaCaixaId == contaCaixaId);
                
            // Verifica se tem movimentações financeiras
            if (!possuiRelacionamentos)
                possuiRelacionamentos = await context.MovimentacoesFinanceiras.AnyAsync(m => m.ContaCaixaId == contaCaixaId);
                
            // Verifica se tem transferências
            if (!possuiRelacionamentos)
                possuiRelacionamentos = await context.TransferenciasContas.AnyAsync(t => t.ContaCaixaOrigemId == contaCaixaId || t.ContaCaixaDestinoId == contaCaixaId);
                
            // Verifica se tem lançamentos conciliados
            if (!possuiRelacionamentos)
                possuiRelacionamentos = await context.LancamentosConciliados.AnyAsync(l => l.ContaCaixaId == contaCaixaId);

            return possuiRelacionamentos;
        }

        /// <summary>
        /// Returns the active accounts of one holder ordered by NomeConta; if nothing matches, the
        /// list is empty.
        /// </summary>
        public async Task<List<ContaCaixa>> BuscarAtivosPorTitularidadeAsync(int titularidadeId)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            return await context.ContasCaixas
                .AsNoTracking()
                .Include(c => c.Titularidade)
                .Where(c => c.TitularidadeId == titularidadeId && c.Ativo)
                .OrderBy(c => c.NomeConta)
                .ToListAsync();
        }
    }
}
