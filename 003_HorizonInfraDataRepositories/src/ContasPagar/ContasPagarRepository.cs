/*
 * Reads, saves and deletes payable titles together with their withholdings, plan and cost-centre
 * splits and instalments, each public method opening and disposing its own context from the
 * factory, so entities come back detached. SalvarComParcelasAsync is the central path: it strips
 * navigations, recomputes the net value, then either inserts a new title with generated
 * instalments or, for an existing one, checks it against the stored copy and rebuilds its child
 * rows. Instalments come from GerarParcelasAutomaticas; SalvarParcelasIndividualmenteAsync lets
 * the caller adjust them afterwards. RemoverAsync deletes a title and its children in one
 * transaction, and GerarProximoCodigoAsync derives the next six-digit code.
 */
using Horizon.Application.Interfaces.Repositories.ContasPagar;
using Horizon.Domain.Entities.ContasPagar;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.ContasPagar;

/// <summary>
/// Implementação da interface de repositório principal de Contas a Pagar.
/// Utiliza IDbContextFactory para <c>CreateDbContextAsync</c>, abrindo/descartando
/// contextos isolados por operação.
/// </summary>
public class ContasPagarRepository : IContasPagarRepository
{
    /// <summary>
    /// The factory is the only shared state; no context outlives a single method call.
    /// </summary>
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public ContasPagarRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<TituloPagar>> ObterAsync(
        int? credorId = null,
        int? documentoId = null,
        string? numeroDocumento = null,
        int? titularidadeId = null,
        string? numeroTitulo = null,
        DateTime? dataEmissaoInicio = null,
        DateTime? dataEmissaoFim = null)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // Loads the title with all related data the listing needs; since the context is disposed
        // on return, anything not included here stays unloaded.
        IQueryable<TituloPagar> query = context.TitulosPagar
            .Include(t => t.Credor)
            .Include(t => t.Titularidade)
            .Include(t => t.Documento)
            .Include(t => t.Retencoes)
                .ThenInclude(r => r.PlanoFinanceiro)
            .Include(t => t.RateiosPlanos)
                .ThenInclude(r => r.PlanoFinanceiro)
            .Include(t => t.RateiosCentrosCusto)
                .ThenInclude(r => r.CentroCusto);

        // Each supplied filter adds another Where, so filters combine with AND; a null or empty
        // argument leaves that filter off.
        if (credorId.HasValue)
            query = query.Where(t => t.CredorId == credorId.Value);

        if (documentoId.HasValue)
            query = query.Where(t => t.DocumentoId == documentoId.Value);

        if (titularidadeId.HasValue)
            query = query.Where(t => t.TitularidadeId == titularidadeId.Value);

        // Title and document numbers match as substrings of Codigo and NumeroDocumento, not as
        // exact values.
        if (!string.IsNullOrEmpty(numeroTitulo))
            query = query.Where(t => t.Codigo.Contains(numeroTitulo));

        if (dataEmissaoInicio.HasValue)
            query = query.Where(t => t.DataEmissao >= dataEmissaoInicio.Value);

        if (dataEmissaoFim.HasValue)
            query = query.Where(t => t.DataEmissao <= dataEmissaoFim.Value);

        if (!string.IsNullOrEmpty(numeroDocumento))
            query = query.Where(t => t.NumeroDocumento.Contains(numeroDocumento));

        return await query.OrderByDescending(t => t.DataEmissao).ToListAsync();
    }

    public async Task SalvarComParcelasAsync(TituloPagar titulo)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        // Navigations are cleared so Add or Update in this fresh context do not pull the
        // referenced records into the graph; the foreign key ids alone keep the links.
        titulo.Credor = null!;
        titulo.Titularidade = null!;
        titulo.Documento = null!;
        if (titulo.Retencoes != null)
        {
            foreach (var retencao in titulo.Retencoes)
            {
                retencao.PlanoFinanceiro = null!;
                retencao.TituloPagar = null!;
                // For an existing title the old child rows are deleted below, so these children
                // are reset to Id 0 and reinserted as new rows by Update.
                if (titulo.Id > 0) retencao.Id = 0;
            }
        }

        if (titulo.RateiosPlanos != null)
        {
            foreach (var rateio in titulo.RateiosPlanos)
            {
                rateio.PlanoFinanceiro = null!;
                rateio.TituloPagar = null!;
                if (titulo.Id > 0) rateio.Id = 0;
            }
        }

        if (titulo.RateiosCentrosCusto != null)
        {
            foreach (var rateio in titulo.RateiosCentrosCusto)
            {
                rateio.CentroCusto = null!;
                rateio.TituloPagar = null!;
                if (titulo.Id > 0) rateio.Id = 0;
            }
        }

        // Example: bruto 1000, descontos 50, retenções 100 gives líquido 850.
        titulo.ValorLiquido = titulo.ValorBruto - titulo.ValorDescontos - titulo.ValorRetencoes;

        bool regenerarParcelas = true;

        if (titulo.Id == 0)
        {
            // A new title gets its instalments before Add, so they are inserted with it in the
            // same SaveChanges.
            GerarParcelasAutomaticas(titulo);
            context.TitulosPagar.Add(titulo);
        }
        else
        {
            // RemoveRange enumerates the query, marking the stored cost-centre splits as deleted;
            // the removal is only sent at SaveChangesAsync.
            var rateiosCusto = context.RateiosCentrosCustoPagar.Where(r => r.TituloPagarId == titulo.Id);
            context.RateiosCentrosCustoPagar.RemoveRange(rateiosCusto);

            // Loaded without tracking so this copy does not clash with the caller's instance of
            // the same key when Update attaches it; FirstAsync throws if the id no longer exists.
            var existingTitulo = await context.TitulosPagar
                .Include(t => t.Parcelas)
                .Include(t => t.Retencoes)
                .AsNoTracking()
                .FirstAsync(t => t.Id == titulo.Id);

            // The field and withholding checks apply only once at least one instalment is paid.
            if (existingTitulo.Parcelas.Any(p => p.Quitada))
            {
                if (existingTitulo.CredorId != titulo.CredorId ||
                    existingTitulo.DocumentoId != titulo.DocumentoId ||
                    existingTitulo.TitularidadeId != titulo.TitularidadeId ||
                    existingTitulo.DataEmissao != titulo.DataEmissao ||
                    existingTitulo.DataPrimeiroVencimento != titulo.DataPrimeiroVencimento ||
                    existingTitulo.ValorBruto != titulo.ValorBruto ||
                    existingTitulo.NumeroParcelas != titulo.NumeroParcelas ||
                    existingTitulo.NumeroDocumento != titulo.NumeroDocumento)
                {
                    throw new InvalidOperationException("Não é permitido alterar Credor, Documento ou Titularidade de um título que já possui parcelas baixadas (pagas).");
                }

                var existingRetTotal = existingTitulo.Retencoes?.Sum(r => r.Valor) ?? 0m;
                var newRetTotal = titulo.Retencoes?.Sum(r => r.Valor) ?? 0m;
                var existingRetCount = existingTitulo.Retencoes?.Count ?? 0;
                var newRetCount = titulo.Retencoes?.Count ?? 0;

                // The total and count of withholdings and the net amount are compared. A change that
                // keeps all three equal is accepted.
                if (existingRetTotal != newRetTotal || existingRetCount != newRetCount ||
                    existingTitulo.ValorLiquido != titulo.ValorLiquido)
                {
                    throw new InvalidOperationException("Não é permitido adicionar, remover ou alterar o valor de Retenções e Descontos de um título que já possui parcelas baixadas (pagas).");
                }
            }

            // Because the checks above reject any change to net value, instalment count or first
            // due date when a paid instalment exists, regeneration can only happen for titles with
            // no paid instalments.
            regenerarParcelas = existingTitulo.ValorLiquido != titulo.ValorLiquido ||
                               existingTitulo.NumeroParcelas != titulo.NumeroParcelas ||
                               existingTitulo.DataPrimeiroVencimento != titulo.DataPrimeiroVencimento;

            if (regenerarParcelas)
            {
                var idsAbertas = existingTitulo.Parcelas.Where(p => !p.Quitada).Select(p => p.Id).ToList();
                if (idsAbertas.Any())
                {
                    // Open instalments with surcharges, discounts or payment forms attached block
                    // regeneration, since deleting them would orphan those links.
                    var temAcrescimos = await context.AcrescimosDescontosParcelasPagar.AnyAsync(e => idsAbertas.Contains(e.ParcelaTituloPagarId));
                    var temFormasPagto = await context.FormasPagamentoParcelasPagar.AnyAsync(f => idsAbertas.Contains(f.ParcelaTituloPagarId));
                    if (temAcrescimos || temFormasPagto)
                    {
                        throw new InvalidOperationException("Este título possui acréscimos/descontos ou formas de pagamento vinculadas às parcelas. Remova esses vínculos no tela respectivo antes de alterar o valor, número de parcelas ou vencimento.");
                    }
                }

                var parcelasAbertas = context.ParcelasTitulosPagar.Where(p => p.TituloPagarId == titulo.Id && !p.Quitada);
                context.ParcelasTitulosPagar.RemoveRange(parcelasAbertas);
            }

            // Withholdings and plan splits are always replaced: the stored rows are deleted and
            // the caller's collections, reset to Id 0 above, are reinserted.
            var retencoes = context.RetencoesTitulosPagar.Where(r => r.TituloPagarId == titulo.Id);
            context.RetencoesTitulosPagar.RemoveRange(retencoes);

            var rateiosPlano = context.RateiosPlanosPagar.Where(r => r.TituloPagarId == titulo.Id);
            context.RateiosPlanosPagar.RemoveRange(rateiosPlano);

            if (regenerarParcelas)
            {
                GerarParcelasAutomaticas(titulo);
            }
            else
            {
                // With the collection empty, Update reaches no instalment entities, and the stored
                // instalments, loaded without tracking, stay as they are.
                titulo.Parcelas.Clear();
            }

            context.TitulosPagar.Update(titulo);
        }

        // All queued deletions, inserts and the update are sent in one SaveChangesAsync call.
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Splits ValorLiquido evenly, with the last instalment taking the rounding remainder. Example:
    /// 100 over 3 gives valorBase 33.33; instalments 1 and 2 are 33.33, sum 66.66, and instalment 3
    /// is 100 − 66.66 = 33.34.
    /// </summary>
    private void GerarParcelasAutomaticas(TituloPagar titulo)
    {
        titulo.Parcelas.Clear();
        // A count of zero or less is rewritten to 1 on the title itself, so that value is also
        // what gets saved.
        if (titulo.NumeroParcelas <= 0) titulo.NumeroParcelas = 1;

        decimal valorBase = Math.Round(titulo.ValorLiquido / titulo.NumeroParcelas, 2);
        decimal somaParcelas = 0;

        for (int i = 1; i <= titulo.NumeroParcelas; i++)
        {
            decimal valorAtual = valorBase;
            if (i == titulo.NumeroParcelas)
            {
                valorAtual = titulo.ValorLiquido - somaParcelas;
            }
            else
            {
                somaParcelas += valorBase;
            }

            // Due dates step by 30 days from the first due date, not by calendar month; with no
            // first due date every instalment falls due today.
            DateTime vencimento = titulo.DataPrimeiroVencimento?.AddDays(30 * (i - 1)) ?? DateTime.Today;

            titulo.Parcelas.Add(new ParcelaTituloPagar
            {
                TituloPagarId = titulo.Id,
                NumeroParcela = i,
                DataVencimento = vencimento,
                ValorParcela = valorAtual,
                ValorLiquidoIncremental = valorAtual,
                Quitada = false
            });
        }
    }

    public async Task<List<ParcelaTituloPagar>> ObterParcelasPorTituloAsync(int tituloId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        return await context.ParcelasTitulosPagar
            .Where(p => p.TituloPagarId == tituloId)
            .OrderBy(p => p.NumeroParcela)
            .ToListAsync();
    }

    public async Task SalvarParcelasIndividualmenteAsync(int tituloId, List<ParcelaTituloPagar> parcelasModificadas)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var titulo = await context.TitulosPagar.FindAsync(tituloId);
        if (titulo != null)
        {
            // The sum covers only the passed list yet is compared with the whole net value, so the
            // list must hold every instalment. A difference up to 0.05 is accepted: net 850 with
            // sum 850.04 passes, 850.06 throws.
            decimal somaPagar = parcelasModificadas.Sum(p => p.ValorParcela);
            if (Math.Abs(somaPagar - titulo.ValorLiquido) > 0.05m)
            {
                throw new InvalidOperationException("A soma das parcelas difere do valor líquido total do título.");
            }

            var ids = parcelasModificadas.Select(x => x.Id).ToList();
            var parcelasDb = await context.ParcelasTitulosPagar.Where(x => ids.Contains(x.Id)).ToListAsync();

            foreach (var parcelaModificada in parcelasModificadas)
            {
                // Instalments whose Id is not found in the database are skipped; if the title
                // itself is missing nothing is saved.
                var parcelaDb = parcelasDb.FirstOrDefault(x => x.Id == parcelaModificada.Id);
                if (parcelaDb != null)
                {
                    parcelaDb.ValorParcela = parcelaModificada.ValorParcela;
                    parcelaDb.DataVencimento = parcelaModificada.DataVencimento;
                    // Example: parcela 200, acréscimo 10, desconto 5 gives líquido incremental
                    // 205.
                    parcelaDb.ValorLiquidoIncremental = parcelaDb.ValorParcela + parcelaDb.ValorAcrescimoIncremental - parcelaDb.ValorDescontoIncremental;
                }
            }

            await context.SaveChangesAsync();
        }
    }

    public async Task RemoverAsync(int id)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // If the paid-instalment check throws, the transaction is disposed without commit and
        // nothing is changed; a missing id likewise ends without commit.
        await using var tx = await context.Database.BeginTransactionAsync();

        var titulo = await context.TitulosPagar
            .Include(t => t.Parcelas)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (titulo != null)
        {
            if (titulo.Parcelas.Any(p => p.Quitada))
            {
                throw new InvalidOperationException("Não é possível excluir um título que possui parcelas baixadas. Exclua as baixas primeiro.");
            }

            // Credit card entries that generated this title are unlinked, not deleted.
            var lancamentosVinculados = await context.LancamentosCartaoCredito.Where(l => l.TituloPagarGeradoId == id).ToListAsync();
            foreach (var l in lancamentosVinculados)
            {
                l.TituloPagarGeradoId = null;
            }

            context.ParcelasTitulosPagar.RemoveRange(titulo.Parcelas);

            var rateiosPlano = context.RateiosPlanosPagar.Where(r => r.TituloPagarId == id);
            context.RateiosPlanosPagar.RemoveRange(rateiosPlano);

            var rateiosCusto = context.RateiosCentrosCustoPagar.Where(r => r.TituloPagarId == id);
            context.RateiosCentrosCustoPagar.RemoveRange(rateiosCusto);

            var retencoes = context.RetencoesTitulosPagar.Where(r => r.TituloPagarId == id);
            context.RetencoesTitulosPagar.RemoveRange(retencoes);

            context.TitulosPagar.Remove(titulo);
            await context.SaveChangesAsync();

            await tx.CommitAsync();
        }
    }

    /// <summary>
    /// Takes the title with the highest Id, not the highest code, parses its Codigo and adds one
    /// padded to six digits: "000041" gives "000042". No titles, or a non-numeric code, gives
    /// "000001".
    /// </summary>
    public async Task<string> GerarProximoCodigoAsync()
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var ultimoTitulo = await context.TitulosPagar.OrderByDescending(t => t.Id).FirstOrDefaultAsync();

        if (ultimoTitulo == null || !int.TryParse(ultimoTitulo.Codigo, out int ultimoNumero))
            return "000001";

        return (ultimoNumero + 1).ToString("D6");
    }
}
