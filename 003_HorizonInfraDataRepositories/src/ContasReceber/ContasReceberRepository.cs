/*
 * Stores and queries receivable titles (TituloReceber) with their instalments, retentions and
 * allocations through EF Core, opening a fresh context from the factory in each public method, so
 * no tracked entities are shared between calls. ObterAsync builds a filtered, eagerly loaded
 * query. SalvarComParcelasAsync inserts or updates a title graph, recomputes its net value and,
 * when needed, rebuilds open instalments through GerarParcelasAutomaticas. Once an instalment is
 * paid, most fields are frozen. SalvarParcelasIndividualmenteAsync edits instalments in place
 * against the stored net value, and GerarProximoCodigoAsync derives the next six-digit code from
 * the newest title.
 */
using Horizon.Application.Interfaces.Repositories.ContasReceber;
using Horizon.Domain.Entities.ContasReceber;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.ContasReceber
{
    public class ContasReceberRepository : IContasReceberRepository
    {
        /// <summary>
        /// Each call creates and disposes its own context, so entities returned by this repository
        /// are detached once the method ends.
        /// </summary>
        private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

        public ContasReceberRepository(IDbContextFactory<AppDbContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        /// <summary>
        /// Every filter left null or empty is skipped, and the ones given are combined with AND.
        /// Both emission-date bounds are inclusive.
        /// </summary>
        public async Task<List<TituloReceber>> ObterAsync(
            int? clienteId = null, int? documentoId = null, string? numeroDocumento = null,
            int? titularidadeId = null, string? numeroTitulo = null,
            DateTime? dataEmissaoInicio = null, DateTime? dataEmissaoFim = null)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            
            // Loads the client, titularity and document, plus each retention, plan allocation and
            // cost-centre allocation with its plan or cost centre. The null-forgiving marks only
            // silence nullability warnings inside the include expressions.
            var query = context.TitulosReceber
                .Include(t => t.Cliente)
                .Include(t => t.Titularidade)
                .Include(t => t.Documento)
                .Include(t => t.Retencoes!).ThenInclude(r => r.PlanoFinanceiro)
                .Include(t => t.RateiosPlanos!).ThenInclude(r => r.PlanoFinanceiro)
                .Include(t => t.RateiosCentrosCusto!).ThenInclude(r => r.CentroCusto)
                .AsQueryable();

            if (clienteId.HasValue)
                query = query.Where(t => t.ClienteId == clienteId.Value);

            if (documentoId.HasValue)
                query = query.Where(t => t.DocumentoId == documentoId.Value);

            if (titularidadeId.HasValue)
                query = query.Where(t => t.TitularidadeId == titularidadeId.Value);

            // This is a substring match, not an equality test: "12" matches a code such as
            // "000123".
            if (!string.IsNullOrEmpty(numeroTitulo))
                query = query.Where(t => t.Codigo.Contains(numeroTitulo));

            if (dataEmissaoInicio.HasValue)
                query = query.Where(t => t.DataEmissao >= dataEmissaoInicio.Value);

            if (dataEmissaoFim.HasValue)
                query = query.Where(t => t.DataEmissao <= dataEmissaoFim.Value);

            if (!string.IsNullOrEmpty(numeroDocumento))
                query = query.Where(t => t.NumeroDocumento.Contains(numeroDocumento));

            // Newest emission first. The query runs only here.
            return await query.OrderByDescending(t => t.DataEmissao).ToListAsync();
        }

        /// <summary>
        /// A title with Id 0 is inserted. Otherwise it is updated by deleting stored child rows and
        /// re-adding the incoming ones, subject to the rules enforced for titles that already have
        /// paid instalments.
        /// </summary>
        public async Task SalvarComParcelasAsync(TituloReceber titulo)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            // Nullificar objetos de navegação para evitar erros de FK
            titulo.Cliente = null!;
            titulo.Titularidade = null!;
            titulo.Documento = null!;

            // For an existing title, child Ids are reset to 0 so Update marks them as new rows.
            // The old rows are deleted further down, so this swaps the whole child set.
            if (titulo.Retencoes != null)
            {
                foreach (var r in titulo.Retencoes)
                {
                    r.PlanoFinanceiro = null!;
                    r.TituloReceber = null!;
                    if (titulo.Id > 0)
                    {
                        r.Id = 0;
                    }
                }
            }
            if (titulo.RateiosPlanos != null)
            {
                foreach (var r in titulo.RateiosPlanos)
                {
                    r.PlanoFinanceiro = null!;
                    r.TituloReceber = null!;
                    if (titulo.Id > 0)
                    {
                        r.Id = 0;
                    }
                }
            }
            if (titulo.RateiosCentrosCusto != null)
            {
                foreach (var r in titulo.RateiosCentrosCusto)
                {
                    r.CentroCusto = null!;
                    r.TituloReceber = null!;
                    if (titulo.Id > 0)
                    {
                        r.Id = 0;
                    }
                }
            }

            // Derived before any comparison. For example, ValorBruto 1000, ValorDescontos 50 and
            // ValorRetencoes 30 give 920. ValorRetencoes is read from the title itself, not summed
            // from the Retencoes list.
            titulo.ValorLiquido = titulo.ValorBruto - titulo.ValorDescontos - titulo.ValorRetencoes;

            if (titulo.Id == 0)
            {
                // New titles always get generated instalments, replacing any the caller attached.
                GerarParcelasAutomaticas(titulo);

                context.TitulosReceber.Add(titulo);
            }
            else
            {
                // Limpar rateios de centro de custo antigos
                var ccAntigos = context.RateiosCentrosCustoReceber.Where(r => r.TituloReceberId == titulo.Id);
                context.RateiosCentrosCustoReceber.RemoveRange(ccAntigos);

                // Read without tracking so this stored copy can be compared without clashing with
                // Update(titulo) on the same key later. FirstAsync throws if no title has this Id.
                var tituloBanco = await context.TitulosReceber
                    .AsNoTracking()
                    .Include(t => t.Parcelas)
                    .Include(t => t.Retencoes)
                    .FirstAsync(t => t.Id == titulo.Id);

                bool regenerarParcelas = true;

                // Once any instalment is paid, the fields below, the retention total and count and
                // the net value must match what is stored, otherwise the save is rejected.
                if (tituloBanco.Parcelas.Any(p => p.Quitada))
                {
                    // Any difference in these eight fields rejects the save.
                    if (tituloBanco.ClienteId != titulo.ClienteId ||
                        tituloBanco.DocumentoId != titulo.DocumentoId ||
                        tituloBanco.TitularidadeId != titulo.TitularidadeId ||
                        tituloBanco.DataEmissao != titulo.DataEmissao ||
                        tituloBanco.DataPrimeiroVencimento != titulo.DataPrimeiroVencimento ||
                        tituloBanco.ValorBruto != titulo.ValorBruto ||
                        tituloBanco.NumeroParcelas != titulo.NumeroParcelas ||
                        tituloBanco.NumeroDocumento != titulo.NumeroDocumento)
                    {
                        throw new InvalidOperationException("Não é permitido alterar Cliente, Documento ou Titularidade de um título que já possui parcelas baixadas (recebidas).");
                    }

                    // Only the total and the count are compared, so retentions of 10 and 20
                    // replaced by 15 and 15 pass. The net value check below also catches changed
                    // discounts, because ValorLiquido was recomputed above.
                    var somaRetencoesBanco = tituloBanco.Retencoes?.Sum(r => r.Valor) ?? 0m;
                    var somaRetencoesNova = titulo.Retencoes?.Sum(r => r.Valor) ?? 0m;
                    var countRetencoesBanco = tituloBanco.Retencoes?.Count ?? 0;
                    var countRetencoesNova = titulo.Retencoes?.Count ?? 0;

                    if (somaRetencoesBanco != somaRetencoesNova || countRetencoesBanco != countRetencoesNova ||
                        tituloBanco.ValorLiquido != titulo.ValorLiquido)
                    {
                        throw new InvalidOperationException("Não é permitido adicionar, remover ou alterar o valor de Retenções e Descontos de um título que já possui parcelas baixadas (pagas).");
                    }
                }

                // Regeneration happens when the net value, instalment count or first due date
                // changes. With a paid instalment, all three were required to match above, so
                // regeneration only happens on titles with no paid instalments.
                regenerarParcelas = tituloBanco.ValorLiquido != titulo.ValorLiquido ||
                                    tituloBanco.NumeroParcelas != titulo.NumeroParcelas ||
                                    tituloBanco.DataPrimeiroVencimento != titulo.DataPrimeiroVencimento;

                if (regenerarParcelas)
                {
                    // Surcharges, discounts or receipt forms linked to any open instalment block
                    // regeneration, since those instalment rows are about to be deleted.
                    var idsAbertas = tituloBanco.Parcelas.Where(p => !p.Quitada).Select(p => p.Id).ToList();

                    if (idsAbertas.Any())
                    {
                        var temAcrescimos = await context.AcrescimosDescontosParcelasReceber.AnyAsync(e => idsAbertas.Contains(e.ParcelaTituloReceberId));
                        var haFormasDeRecebimento = await context.FormasRecebimentoParcelasReceber.AnyAsync(f => idsAbertas.Contains(f.ParcelaTituloReceberId));

                        if (temAcrescimos || haFormasDeRecebimento)
                        {
                            throw new InvalidOperationException("Este título possui acréscimos/descontos ou formas de recebimento vinculadas às parcelas. Remova esses vínculos na tela respectiva antes de alterar o valor, número de parcelas ou vencimento.");
                        }
                    }

                    // Only unpaid instalments are deleted. Paid ones are never touched here.
                    var parcelasAntigas = context.ParcelasTitulosReceber.Where(p => p.TituloReceberId == titulo.Id && !p.Quitada);
                    context.ParcelasTitulosReceber.RemoveRange(parcelasAntigas);
                }

                // Retentions and plan allocations are always deleted and re-inserted from the
                // incoming graph, with their Ids reset earlier.
                var retencoesAntigas = context.RetencoesTitulosReceber.Where(r => r.TituloReceberId == titulo.Id);
                context.RetencoesTitulosReceber.RemoveRange(retencoesAntigas);

                var rateiosAntigos = context.RateiosPlanosReceber.Where(r => r.TituloReceberId == titulo.Id);
                context.RateiosPlanosReceber.RemoveRange(rateiosAntigos);

                if (regenerarParcelas)
                {
                    GerarParcelasAutomaticas(titulo);
                }
                else
                {
                    // Emptying the collection keeps the stored instalments out of Update, so they
                    // stay as they are in the database.
                    titulo.Parcelas.Clear();
                }

                // Update attaches the whole graph. Children with Id 0 become inserts, and the
                // title is marked modified.
                context.Update(titulo);
            }

            // Deletions, inserts and the update are all applied in one SaveChangesAsync call.
            await context.SaveChangesAsync();
        }

        /// <summary>
        /// Splits ValorLiquido evenly and lets the last instalment absorb rounding. For example,
        /// 100 over 3 gives 33.33 and 33.33, and the last is 100 − 66.66 = 33.34. Due dates step 30
        /// days from the first due date, not by calendar month. With no first due date, every
        /// instalment falls due today. A count of zero or less is written back to the title as 1.
        /// For new titles TituloReceberId is 0 here, and the link is made through the Parcelas
        /// collection.
        /// </summary>
        private void GerarParcelasAutomaticas(TituloReceber titulo)
        {
            titulo.Parcelas.Clear();
            if (titulo.NumeroParcelas <= 0) titulo.NumeroParcelas = 1;

            var valorParcela = Math.Round(titulo.ValorLiquido / titulo.NumeroParcelas, 2);
            var diferencaCalculo = 0m;

            for (int i = 1; i <= titulo.NumeroParcelas; i++)
            {
                var valorAtual = valorParcela;
                
                if (i == titulo.NumeroParcelas)
                {
                    valorAtual = titulo.ValorLiquido - diferencaCalculo;
                }
                else
                {
                    diferencaCalculo += valorParcela;
                }

                var vencimento = titulo.DataPrimeiroVencimento?.AddDays(30 * (i - 1)) ?? DateTime.Today;

                titulo.Parcelas.Add(new ParcelaTituloReceber
                {
                    TituloReceberId = titulo.Id,
                    NumeroParcela = i,
                    DataVencimento = vencimento,
                    ValorParcela = valorAtual,
                    ValorLiquidoIncremental = valorAtual,
                    Quitada = false
                });
            }
        }

        /// <summary>
        /// Returns paid and open instalments alike, ordered by instalment number.
        /// </summary>
        public async Task<List<ParcelaTituloReceber>> ObterParcelasPorTituloAsync(int tituloId)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            return await context.ParcelasTitulosReceber
                .Where(p => p.TituloReceberId == tituloId)
                .OrderBy(p => p.NumeroParcela)
                .ToListAsync();
        }

        /// <summary>
        /// An unknown title returns silently. The sum covers only the list passed in but is
        /// compared with the whole net value. With net 100, a sum of 100.04 is accepted and 100.06
        /// rejected.
        /// </summary>
        public async Task SalvarParcelasIndividualmenteAsync(int tituloId, List<ParcelaTituloReceber> parcelasModificadas)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();

            var tituloBanco = await context.TitulosReceber.FindAsync(tituloId);
            if (tituloBanco == null) return;

            var somaParcelas = parcelasModificadas.Sum(p => p.ValorParcela);
            if (Math.Abs(somaParcelas - tituloBanco.ValorLiquido) > 0.05m)
            {
                throw new InvalidOperationException("A soma das parcelas difere do valor líquido total do título.");
            }

            var ids = parcelasModificadas.Select(x => x.Id).ToList();
            var parcelasBanco = await context.ParcelasTitulosReceber
                .Where(x => ids.Contains(x.Id))
                .ToListAsync();

            foreach (var p in parcelasModificadas)
            {
                // Entries whose Id matches no stored instalment are skipped. Only value and due
                // date are copied from the input.
                var pBanco = parcelasBanco.FirstOrDefault(x => x.Id == p.Id);
                if (pBanco != null)
                {
                    pBanco.ValorParcela = p.ValorParcela;
                    pBanco.DataVencimento = p.DataVencimento;
                    
                    // Recomputed from the stored surcharge and discount, for example 300 + 10 − 5
                    // = 305.
                    pBanco.ValorLiquidoIncremental = pBanco.ValorParcela + pBanco.ValorAcrescimoIncremental - pBanco.ValorDescontoIncremental;
                }
            }

            await context.SaveChangesAsync();
        }

        /// <summary>
        /// Deletes the title's instalments and then the title in one save. An Id that matches no
        /// title does nothing.
        /// </summary>
        public async Task RemoverAsync(int id)
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var titulo = await context.TitulosReceber.FirstOrDefaultAsync(x => x.Id == id);
            if (titulo != null)
            {
                var parcelas = context.ParcelasTitulosReceber.Where(p => p.TituloReceberId == id);
                context.ParcelasTitulosReceber.RemoveRange(parcelas);
                
                context.TitulosReceber.Remove(titulo);
                await context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Takes the title with the highest Id, not the highest code. A code of "000041" yields
        /// "000042". No titles, or a code that does not parse as an integer, yields "000001". D6
        /// pads to six digits but does not cap, so 999999 + 1 gives "1000000".
        /// </summary>
        public async Task<string> GerarProximoCodigoAsync()
        {
            await using var context = await _dbContextFactory.CreateDbContextAsync();
            var ultimo = await context.TitulosReceber
                .OrderByDescending(t => t.Id)
                .FirstOrDefaultAsync();

            if (ultimo == null || !int.TryParse(ultimo.Codigo, out int numero))
                return "000001";

            return (numero + 1).ToString("D6");
        }
    }
}
