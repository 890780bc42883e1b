/*
 * Reads and writes bank account rows through Entity Framework Core, and every method creates and
 * disposes its own context, so no tracked entities carry over between calls. Listings and searches
 * load the related bank and holder without tracking. Saving picks insert or update by a zero Id,
 * and removal deletes by key. PossuiRelacionamentosAsync reports whether any dependent record
 * points at an account, as a query separate from RemoverAsync.
 */
using Horizon.Domain.Entities.Essenciais;
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais
{
    public class ContaBancoRepository : IContaBancoRepository
    {
        /// <summary>
        /// Each method takes a fresh context from this factory and disposes it on return, so the
        /// entities returned here are detached.
        /// </summary>
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public ContaBancoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        /// <summary>
        /// Returns every account with Titularidade and Banco loaded, sorted by bank name, then
        /// agency, then account number; edits to these untracked results persist only through
        /// SalvarAsync.
        /// </summary>
        public async Task<List<ContaBanco>> ObterAsync()
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            return await context.ContasBanco.AsNoTracking()
                .Include(c => c.Titularidade)
                .Include(c => c.Banco)
                .OrderBy(c => c.Banco.Nome)
                .ThenBy(c => c.Agencia)
                .ThenBy(c => c.NumeroConta)
                .ToListAsync();
        }

        /// <summary>
        /// An Id of 0 marks a new account: SaldoAtual on the caller's object is overwritten with
        /// SaldoInicial before the insert. Any other Id goes through Update, which keeps whatever
        /// SaldoAtual the caller supplies.
        /// </summary>
        public async Task SalvarAsync(ContaBanco contaBanco)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            if (contaBanco.Id == 0)
            {
                // Ao criar nova, saldo atual = saldo inicial
                contaBanco.SaldoAtual = contaBanco.SaldoInicial;
                context.ContasBanco.Add(contaBanco);
            }
            else
            {
                // Update attaches the detached entity as modified, so all of its columns are
                // written.
                context.Update(contaBanco);
            }
            await context.SaveChangesAsync();
        }

        public async Task RemoverAsync(int id)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // An id with no matching row is ignored without error, and dependent records are not
            // checked here.
            var conta = await context.ContasBanco.FindAsync(id);
            if (conta != null)
            {
                context.ContasBanco.Remove(conta);
                await context.SaveChangesAsync();
            }
        }
        /// <summary>
        /// Criteria that are null, empty or whitespace are skipped, and the rest are combined with
        /// AND. Text criteria match as case-insensitive substrings: banco "cen" matches a bank
        /// named "Central".
        /// </summary>
        public async Task<List<ContaBanco>> BuscarFiltradoAsync(string nomeAgencia, string status, string banco, string titularidade, string numeroConta)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var query = context.ContasBanco
                .AsNoTracking()
                .Include(c => c.Banco)
                .Include(c => c.Titularidade)
                .AsQueryable();

            if (!string.IsNullOrWhiteSpace(numeroConta))
                query = query.Where(c => c.NumeroConta.ToLower().Contains(numeroConta.ToLower()));

            if (!string.IsNullOrWhiteSpace(nomeAgencia))
                query = query.Where(c => c.NomeAgencia.ToLower().Contains(nomeAgencia.ToLower()));

            if (!string.IsNullOrWhiteSpace(banco))
                query = query.Where(c => c.Banco.Nome.ToLower().Contains(banco.ToLower()));

            if (!string.IsNullOrWhiteSpace(titularidade))
                query = query.Where(c => c.Titularidade.Nome.ToLower().Contains(titularidade.ToLower()));

            // Only the exact values "Ativos" and "Inativos" filter on Ativo; null or any other
            // value returns both.
            if (status == "Ativos")
                query = query.Where(c => c.Ativo == true);
            else if (status == "Inativos")
                query = query.Where(c => c.Ativo == false);

            // Orders by bank name then account number, with no agency step as in ObterAsync.
            return await query.OrderBy(c => c.Banco.Nome).ThenBy(c => c.NumeroConta).ToListAsync();
        }
        /// <summary>
        /// Queries dependent tables one at a time and stops at the first hit, in this order: credit
        /// cards by ContaCorrenteId, payable and receivable settlements, financial movements,
        /// transfers as origin or destination, and reconciled entries. An id that matches nothing
        /// yields false.
        /// </summary>
        public async Task<bool> PossuiRelacionamentosAsync(int contaBancoId)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            
            // Verifica se a conta é usada em algum cartão de crédito
            bool possuiRelacionamentos = await context.CartoesCredito
                .AnyAsync(c => c.ContaCorrenteId == contaBancoId);

            // Verifica se tem baixas de contas a pagar
            if (!possuiRelacionamentos)
                possuiRelacionamentos = await context.BaixasTitulosPagar.AnyAsync(b => b.ContaBancoId == contaBancoId);
            
            // Verifica se tem baixas de contas a receber
            if (!possuiRelacionamentos)
                possuiRelacionamentos = await context.BaixasTitulosReceber.AnyAsync(b => b.ContaBancoId == contaBancoId);
                
            // Verifica se tem movimentações financeiras
            if (!possuiRelacionamentos)
                possuiRelacionamentos = await context.MovimentacoesFinanceiras.AnyAsync(m => m.ContaBancoId == contaBancoId);
                
            // Verifica se tem transferências
            if (!possuiRelacionamentos)
                possuiRelacionamentos = await context.TransferenciasContas.AnyAsync(t => t.ContaBancoOrigemId == contaBancoId || t.ContaBancoDestinoId == contaBancoId);
                
            // Verifica se tem lançamentos conciliados
            if (!possuiRelacionamentos)
                possuiRelacionamentos = await context.LancamentosConciliados.AnyAsync(l => l.ContaBancoId == contaBancoId);

            return possuiRelacionamentos;
        }

        /// <summary>
        /// Returns only the active accounts of the given holder, ordered by agency name; an unknown
        /// holder id gives an empty list.
        /// </summary>
        public async Task<List<ContaBanco>> BuscarAtivosPorTitularidadeAsync(int titularidadeId)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            return await context.ContasBanco
                .AsNoTracking()
                .Include(c => c.Banco)
                .Include(c => c.Titularidade)
                .Where(c => c.TitularidadeId == titularidadeId && c.Ativo)
                .OrderBy(c => c.NomeAgencia)
                .ToListAsync();
        }
    }
}
