/*
 * Persists Cliente records, each method opening its own AppDbContext from the factory and
 * disposing it on return. Search combines optional filters by code, name, document, status and
 * type. SalvarAsync rejects a CPF/CNPJ already used by another client before inserting or
 * updating. PossuiRelacionamentosAsync reports whether receivable titles or advances still point
 * at a client. GerarProximoCodigoAsync proposes a four-digit code from the last inserted row.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais;

public class ClienteRepository : IClienteRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public ClienteRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<Cliente>> ObterAsync()
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        return await context.Clientes.AsNoTracking().OrderBy(c => c.Codigo).ToListAsync();
    }

    public async Task<List<Cliente>> BuscarFiltradoAsync(string codigo, string nome, string cpfCnpj, string status, string tipo)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var query = context.Clientes.AsNoTracking().AsQueryable();

        if (!string.IsNullOrWhiteSpace(codigo))
        {
            query = query.Where(c => c.Codigo.Contains(codigo));
        }

        if (!string.IsNullOrWhiteSpace(nome))
        {
            query = query.Where(c => c.Nome.ToLower().Contains(nome.ToLower()));
        }

        if (!string.IsNullOrWhiteSpace(cpfCnpj))
        {
            // The document text must appear as a substring exactly as stored, punctuation
            // included.
            query = query.Where(c => c.CpfCnpj.Contains(cpfCnpj));
        }

        if (status == "Ativos")
        {
            // As elsewhere, only "Ativos" or "Inativos" filter by status; anything else returns
            // both.
            query = query.Where(c => c.Ativo == true);
        }
        else if (status == "Inativos")
        {
            query = query.Where(c => c.Ativo == false);
        }

        if (!string.IsNullOrWhiteSpace(tipo) && tipo != "Todos")
        {
            query = query.Where(c => c.Tipo == tipo);
        }

        return await query.OrderBy(c => c.Codigo).ToListAsync();
    }

    public async Task SalvarAsync(Cliente cliente)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        // The two all-zero formatted documents skip the uniqueness check, so any number of clients
        // may carry them.
        if (cliente.CpfCnpj != "000.000.000-00" && cliente.CpfCnpj != "00.000.000/0001-00")
        {
            // Excluding the client's own Id lets an update keep its current document. A new client
            // (Id 0) is compared against every row. A clash throws before anything is written.
            var existe = await context.Clientes.AnyAsync(c => c.CpfCnpj == cliente.CpfCnpj && c.Id != cliente.Id);
            if (existe)
            {
                throw new InvalidOperationException("Este CPF ou CNPJ já está cadastrado em outro Cliente.");
            }
        }

        // Id 0 inserts. Any other Id is attached with Update, and all columns are written.
        if (cliente.Id == 0)
        {
            context.Clientes.Add(cliente);
        }
        else
        {
            context.Clientes.Update(cliente);
        }

        await context.SaveChangesAsync();
    }

    public async Task RemoverAsync(int id)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // FindAsync yields null for an unknown id, and then nothing is removed or saved.
        var cliente = await context.Clientes.FindAsync(id);
        if (cliente != null)
        {
            context.Clientes.Remove(cliente);
            await context.SaveChangesAsync();
        }
    }

    public async Task<string> GerarProximoCodigoAsync(string codigo)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // "Latest" means the highest Id, so the proposal follows insertion order rather than the
        // largest existing code.
        var ultimoRegistro = await context.Clientes
            .OrderByDescending(c => c.Id)
            .FirstOrDefaultAsync();

        // Numbering starts at "0001" when the table is empty or the latest code is empty.
        if (ultimoRegistro == null || string.IsNullOrEmpty(ultimoRegistro.Codigo))
        {
            return "0001";
        }
        else
        {
            // A numeric code is incremented to at least four digits: "0041" gives "0042", and
            // "9999" gives "10000". A non-numeric code is replaced by the first six characters of
            // a new Guid string.
            if (int.TryParse(ultimoRegistro.Codigo, out int ultimoNumero))
            {
                return (ultimoNumero + 1).ToString("D4");
            }
            else
            {
                return Guid.NewGuid().ToString().Substring(0, 6);
            }
        }
    }

    public async Task<bool> PossuiRelacionamentosAsync(int clienteId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var possuiTitulos = await context.TitulosReceber.AnyAsync(t => t.ClienteId == clienteId);
        // The advances table is queried only when no receivable title already references the
        // client.
        if (!possuiTitulos)
        {
            possuiTitulos = await context.ClientesAdiantados.AnyAsync(c => c.ClienteId == clienteId);
        }
        return possuiTitulos;
    }
}
