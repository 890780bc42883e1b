/*
 * Lists, filters, saves and deletes Credor rows, and each method opens its own short-lived context
 * from the injected factory. Reads use AsNoTracking, so the entities they return are detached, and
 * SalvarAsync chooses insert or update from Id. GerarProximoCodigoAsync proposes the next code,
 * and PossuiRelacionamentosAsync reports whether payables or advances still reference a Credor, a
 * check that RemoverAsync does not make itself.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais
{
    public class CredorRepository : ICredorRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public CredorRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<Credor>> ObterAsync()
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            return await context.Credores.AsNoTracking().OrderBy(c => c.Codigo).ToListAsync();
        }

        public async Task<List<Credor>> BuscarFiltradoAsync(string codigo, string nome, string cpfCnpj, string status, string tipo)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var query = context.Credores.AsNoTracking().AsQueryable();

            // Blank filters are skipped. Only Nome is lowercased on both sides, so "mercado" finds
            // "Mercado Central", while Codigo and CpfCnpj are matched as given.
            if (!string.IsNullOrWhiteSpace(codigo)) query = query.Where(c => c.Codigo.Contains(codigo));
            if (!string.IsNullOrWhiteSpace(nome)) query = query.Where(c => c.Nome.ToLower().Contains(nome.ToLower()));
            if (!string.IsNullOrWhiteSpace(cpfCnpj)) query = query.Where(c => c.CpfCnpj.Contains(cpfCnpj));

            // Any status other than "Ativos" or "Inativos", null included, leaves Ativo
            // unfiltered.
            if (status == "Ativos") query = query.Where(c => c.Ativo == true);
            else if (status == "Inativos") query = query.Where(c => c.Ativo == false);

            if (!string.IsNullOrWhiteSpace(tipo) && tipo != "Todos") query = query.Where(c => c.Tipo == tipo);

            return await query.OrderBy(c => c.Codigo).ToListAsync();
        }

        public async Task SalvarAsync(Credor credor)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // Trava de CPF/CNPJ Duplicado (Exceto o Dummy)
            if (credor.CpfCnpj != "000.000.000-00" && credor.CpfCnpj != "00.000.000/0001-00")
            {
                // Excluding the record's own Id lets an update keep its current CpfCnpj. A match
                // on any other Credor throws before anything is added or saved.
                if (await context.Credores.AnyAsync(c => c.CpfCnpj == credor.CpfCnpj && c.Id != credor.Id))
                {
                    throw new InvalidOperationException("Este CPF ou CNPJ já está cadastrado em outro Credor.");
                }
            }

            // Id 0 is inserted. Any other Id attaches the detached object as modified, so all of
            // its columns are written.
            if (credor.Id == 0) context.Credores.Add(credor);
            else context.Credores.Update(credor);

            await context.SaveChangesAsync();
        }

        public async Task RemoverAsync(int id)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var credor = await context.Credores.FindAsync(id);
            if (credor != null) { context.Credores.Remove(credor); await context.SaveChangesAsync(); }
        }

        public async Task<string> GerarProximoCodigoAsync()
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // The sequence follows the Credor with the highest Id, not the highest Codigo. For
            // example, "0042" parses to 42 and returns "0043", while "9999" gives "10000" because
            // D4 only pads. A non-numeric code falls back to four characters of a new GUID, which
            // is not sequential.
            var ultimo = await context.Credores.OrderByDescending(c => c.Id).FirstOrDefaultAsync();

            if (ultimo == null || string.IsNullOrEmpty(ultimo.Codigo)) return "0001";

            if (int.TryParse(ultimo.Codigo, out int valorAtual))
            {
                return (valorAtual + 1).ToString("D4");
            }
            return Guid.NewGuid().ToString().Substring(0, 4);
        }

        public async Task<bool> PossuiRelacionamentosAsync(int credorId)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            bool possui = await context.TitulosPagar.AnyAsync(t => t.CredorId == credorId);
            // The advances query runs only when no payable was found.
            if (!possui) possui = await context.CredoresAdiantados.AnyAsync(c => c.CredorId == credorId);
            return possui;
        }
    }
}
