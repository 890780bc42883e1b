/*
 * Lists, filters, saves and deletes Documento rows, opening a fresh context from the factory on
 * each call and returning untracked entities from reads. SalvarAsync inserts when Id is 0 and
 * otherwise updates the detached entity. PossuiRelacionamentosAsync looks for references in
 * payables, receivables, financial movements and transfers, so callers can refuse to delete a
 * Documento that is in use.
 */
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Essenciais
{
    public class DocumentoRepository : IDocumentoRepository
    {
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public DocumentoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public async Task<List<Documento>> ObterAsync()
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            return await context.Documentos.AsNoTracking().OrderBy(d => d.Codigo).ToListAsync();
        }

        public async Task<List<Documento>> BuscarFiltradoAsync(string codigo, string nome, string status)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var query = context.Documentos.AsNoTracking().AsQueryable();

            // Both codigo and nome are compared lowercased, so "NF" matches "nf-e". A status other
            // than "Ativos" or "Inativos" leaves Ativo unfiltered.
            if (!string.IsNullOrWhiteSpace(codigo)) query = query.Where(t => t.Codigo.ToLower().Contains(codigo.ToLower()));
            if (!string.IsNullOrWhiteSpace(nome)) query = query.Where(t => t.Nome.ToLower().Contains(nome.ToLower()));

            if (status == "Ativos") query = query.Where(t => t.Ativo == true);
            else if (status == "Inativos") query = query.Where(t => t.Ativo == false);

            return await query.OrderBy(t => t.Codigo).ToListAsync();
        }

        public async Task SalvarAsync(Documento documento)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            // Update marks every property of the detached entity as modified, so the whole row is
            // rewritten.
            if (documento.Id == 0) context.Documentos.Add(documento);
            else context.Documentos.Update(documento);
            await context.SaveChangesAsync();
        }

        public async Task RemoverAsync(int id)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var doc = await context.Documentos.FindAsync(id);
            // FindAsync yields null for an unknown id, so removing a missing Documento does
            // nothing and raises no error.
            if (doc != null) { context.Documentos.Remove(doc); await context.SaveChangesAsync(); }
        }

        public async Task<bool> PossuiRelacionamentosAsync(int documentoId)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            bool possui = await context.TitulosPagar.AnyAsync(t => t.DocumentoId == documentoId);
            if (!possui) possui = await context.TitulosReceber.AnyAsync(t => t.DocumentoId == documentoId);
            if (!possui) possui = await context.MovimentacoesFinanceiras.AnyAsync(m => m.DocumentoId == documentoId);
            // Each table is queried only while no reference has been found, so the first hit skips
            // the rest. A transfer counts when the Documento is on either its origin or its
            // destination side.
            if (!possui) possui = await context.TransferenciasContas.AnyAsync(t => t.DocumentoOrigemId == documentoId || t.DocumentoDestinoId == documentoId);
            return possui;
        }
    }
}
