/*
 * Stores Titularidade records: listing, filtered search, save, removal, next-code generation and a
 * check for dependent records. Each method opens its own context from the factory and disposes it
 * on return, so no tracked state is shared between calls. Saving a new record also creates two
 * ContaCaixa accounts linked to it. Removal deletes only the row itself, and
 * PossuiRelacionamentosAsync is a separate call for checking dependents first.
 */
using Microsoft.EntityFrameworkCore;
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Infra.Data.Repositories.Essenciais
{
    public class TitularidadeRepository : ITitularidadeRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public TitularidadeRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<Titularidade>> ObterAsync()
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            return await context.Titularidades.AsNoTracking().ToListAsync();
        }

        public async Task<List<Titularidade>> BuscarFiltradoAsync(string? codigo, string? nome, string? cpfCnpj, string? status, string? tipo)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var query = context.Titularidades.AsNoTracking().AsQueryable();

            if (!string.IsNullOrWhiteSpace(codigo))
                query = query.Where(t => t.Codigo.Contains(codigo));

            if (!string.IsNullOrWhiteSpace(nome))
                query = query.Where(t => t.Nome.ToLower().Contains(nome.ToLower()));

            if (!string.IsNullOrWhiteSpace(cpfCnpj))
                query = query.Where(t => t.CpfCnpj.Contains(cpfCnpj));

            if (status == "Ativos") query = query.Where(t => t.Ativo == true);
            else if (status == "Inativos") query = query.Where(t => t.Ativo == false);

            if (!string.IsNullOrWhiteSpace(tipo) && tipo != "Todos")
                query = query.Where(t => t.Tipo == tipo);

            return await query.OrderBy(t => t.Codigo).ToListAsync();
        }

        public async Task SalvarAsync(Titularidade titularidade)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // Id 0 marks an unsaved record. Any other value is treated as existing and updated in
            // full.
            var isNovoRegistro = titularidade.Id == 0;

            if (isNovoRegistro)
            {
                context.Titularidades.Add(titularidade);
            }
            else
            {
                context.Titularidades.Update(titularidade);
            }

            // This save must run before the accounts are built, because it fills titularidade.Id.
            // If the new record gets Id 7, the accounts become "ABT-7" and "CNC-7".
            await context.SaveChangesAsync();

            if (isNovoRegistro)
            {
                var contaAbatimento = new ContaCaixa
                {
                    TitularidadeId = titularidade.Id,
                    NomeConta = "Conta Abatimento",
                    NumeroConta = $"ABT-{titularidade.Id}",
                    DataInicializacao = DateTime.Today,
                    SaldoInicial = 0.00m,
                    SaldoAtual = 0.00m
                };

                var contaCancelamento = new ContaCaixa
                {
                    TitularidadeId = titularidade.Id,
                    NomeConta = "Conta Cancelamento",
                    NumeroConta = $"CNC-{titularidade.Id}",
                    DataInicializacao = DateTime.Today,
                    SaldoInicial = 0.00m,
                    SaldoAtual = 0.00m
                };

                context.ContasCaixas.Add(contaAbatimento);
                context.ContasCaixas.Add(contaCancelamento);

                // The accounts go in a second save, so if it throws, the titularidade from the
                // first save stays stored without them. Updates never reach this block.
                await context.SaveChangesAsync();
            }
        }

        public async Task RemoverAsync(int id)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // An id with no matching row is ignored without error. Dependent records are not
            // checked here.
            var titularidade = await context.Titularidades.FindAsync(id);
            if (titularidade != null)
            {
                context.Remove(titularidade);
                await context.SaveChangesAsync();
            }
        }

        public async Task<string> GerarProximoCodigoAsync()
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // The next code follows the row with the highest Id, not the highest Codigo.
            var ultimaTitularidade = await context.Titularidades
                .OrderByDescending(c => c.Id)
                .FirstOrDefaultAsync();

            // An empty table, or a last row with no code, starts the sequence at "0001".
            if (ultimaTitularidade == null || string.IsNullOrEmpty(ultimaTitularidade.Codigo))
                return "0001";

            // Numeric codes are incremented and zero-padded to at least four digits: "0041" gives
            // "0042", and "9999" gives "10000".
            if (int.TryParse(ultimaTitularidade.Codigo, out int codigoNumerico))
                return (codigoNumerico + 1).ToString("D4");

            // A code that does not parse as an int falls back to the first six characters of a new
            // GUID string instead of a sequence number.
            return Guid.NewGuid().ToString().Substring(0, 6);
        }

        public async Task<bool> PossuiRelacionamentosAsync(int titularidadeId)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // Checks ten tables, one query each, and returns true at the first dependent found.
            // Later tables are queried only when the earlier ones have no match.
            var possuiCartoes = await context.CartoesCredito.AnyAsync(c => c.TitularidadeId == titularidadeId);
            if (possuiCartoes) return true;

            var possuiContasBanco = await context.ContasBanco.AnyAsync(c => c.TitularidadeId == titularidadeId);
            if (possuiContasBanco) return true;

            var possuiContasCaixa = await context.ContasCaixas.AnyAsync(c => c.TitularidadeId == titularidadeId);
            if (possuiContasCaixa) return true;

            var possuiTitulosPagar = await context.TitulosPagar.AnyAsync(t => t.TitularidadeId == titularidadeId);
            if (possuiTitulosPagar) return true;

            var possuiTitulosReceber = await context.TitulosReceber.AnyAsync(t => t.TitularidadeId == titularidadeId);
            if (possuiTitulosReceber) return true;

            var possuiMovimentacoes = await context.MovimentacoesFinanceiras.AnyAsync(m => m.TitularidadeId == titularidadeId);
            if (possuiMovimentacoes) return true;

            // A transfer counts when the titularidade is either its origin or its destination.
            var possuiTransferencias = await context.TransferenciasContas
                .AnyAsync(t => t.TitularidadeOrigemId == titularidadeId || t.TitularidadeDestinoId == titularidadeId);
            if (possuiTransferencias) return true;

            var possuiLancamentosCartao = await context.LancamentosCartaoCredito.AnyAsync(l => l.TitularidadeId == titularidadeId);
            if (possuiLancamentosCartao) return true;

            var possuiCredoresAdiantados = await context.CredoresAdiantados.AnyAsync(c => c.TitularidadeId == titularidadeId);
            if (possuiCredoresAdiantados) return true;

            var possuiClientesAdiantados = await context.ClientesAdiantados.AnyAsync(c => c.TitularidadeId == titularidadeId);
            if (possuiClientesAdiantados) return true;

            return false;
        }
    }
}
