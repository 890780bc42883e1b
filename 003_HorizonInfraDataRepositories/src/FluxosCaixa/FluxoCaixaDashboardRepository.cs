/*
 * Builds cash-flow dashboard data from the unpaid installments of payable and receivable titles. A
 * private loader queries both installment sets through a context created for that call, applies
 * the optional filters, and flattens every row into one shared item type where payables carry a
 * negative value and receivables a positive one. The matrix method pivots these items into rows
 * per titularidade and credor/cliente, with one column per due date plus subtotals and a grand
 * total. The graph method aggregates the same items by month, financial plan, cost center and
 * counterparty. Each public call reloads the data, and nothing is kept between calls.
 */
using Microsoft.EntityFrameworkCore;
using Horizon.Application.DTOs.Relatorios.FluxosCaixa;
using Horizon.Application.Interfaces.Repositories.FluxosCaixa;

namespace Horizon.Infra.Data.Repositories.FluxosCaixa;

public class FluxoCaixaDashboardRepository : IFluxoCaixaDashboardRepository
{
    /// <summary>
    /// Each loader call creates its own context from this factory and disposes it when the call
    /// ends, so calls on one instance never share a context.
    /// </summary>
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public FluxoCaixaDashboardRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    /// <summary>
    /// Flattened shape shared by both sides: the sign of ValorSinalizado tells the direction, and
    /// the two lists hold name and percentage pairs copied from the title's apportionments.
    /// </summary>
    private class ItemFluxoCaixa
    {
        public int IdParcela { get; set; }
        public int NumeroParcela { get; set; }
        public string Tipo { get; set; } = string.Empty;
        public DateTime DataVencimento { get; set; }
        public string Titularidade { get; set; } = string.Empty;
        public string CredorCliente { get; set; } = string.Empty;
        public decimal ValorSinalizado { get; set; }
        public string Documento { get; set; } = string.Empty;
        public int QuantidadeParcelas { get; set; }
        public decimal ValorBrutoTitulo { get; set; }
        public decimal DescontoTitulo { get; set; }
        public decimal RetencaoTitulo { get; set; }
        public DateTime DataEmissao { get; set; }
        public List<(string Nome, decimal Percentual)> CentrosCusto { get; set; } = new();
        public List<(string Nome, decimal Percentual)> PlanosFinanceiros { get; set; } = new();
    }

    /// <summary>
    /// Returns payables first, then receivables. Setting ClienteId skips payables entirely and
    /// setting CredorId skips receivables, because each of those filters only has meaning on one
    /// side. Only installments not marked Quitada are loaded.
    /// </summary>
    private async Task<List<ItemFluxoCaixa>> ObterDadosBaseAsync(FiltroFluxoCaixaDto filtro)
    {
        await using var db = await _dbContextFactory.CreateDbContextAsync();
        var listaUnificada = new List<ItemFluxoCaixa>();

        // ==========================================
        // 1. BUSCA CONTAS A PAGAR
        // ==========================================
        if (filtro.ClienteId == null)
        {
            var query = db.ParcelasTitulosPagar
                .Include(p => p.TituloPagar).ThenInclude(t => t!.Titularidade)
                .Include(p => p.TituloPagar).ThenInclude(t => t!.Credor)
                .Include(p => p.TituloPagar).ThenInclude(t => t!.Documento)
                .Include(p => p.TituloPagar).ThenInclude(t => t!.RateiosCentrosCusto).ThenInclude(r => r.CentroCusto)
                .Include(p => p.TituloPagar).ThenInclude(t => t!.RateiosPlanos).ThenInclude(r => r.PlanoFinanceiro)
                .Where(p => !p.Quitada)
                .AsQueryable();

            // Both date bounds are inclusive and are compared with the stored due date as it is.
            if (filtro.DataVencimentoInicio.HasValue) query = query.Where(p => p.DataVencimento >= filtro.DataVencimentoInicio.Value);
            if (filtro.DataVencimentoFim.HasValue) query = query.Where(p => p.DataVencimento <= filtro.DataVencimentoFim.Value);
            if (filtro.TitularidadeId.HasValue) query = query.Where(p => p.TituloPagar!.TitularidadeId == filtro.TitularidadeId.Value);
            if (filtro.CredorId.HasValue) query = query.Where(p => p.TituloPagar!.CredorId == filtro.CredorId.Value);
            if (filtro.DocumentoId.HasValue) query = query.Where(p => p.TituloPagar!.DocumentoId == filtro.DocumentoId.Value);
            // A title passes if any of its apportionments uses the chosen cost center. Its other
            // apportionments are still loaded, so the charts may spread its value over other
            // centers as well.
            if (filtro.CentroCustoId.HasValue) query = query.Where(p => p.TituloPagar!.RateiosCentrosCusto.Any(r => r.CentroCustoId == filtro.CentroCustoId.Value));

            // AsSplitQuery loads each included collection in a separate SQL query. A single join
            // would repeat every installment once per combination of cost-center and plan
            // apportionments.
            var pagarList = await query.AsSplitQuery().ToListAsync();
            // .Date drops the time so items group per calendar day. A null due date becomes
            // DateTime.MinValue, and missing related names become "N/I". Payables are negated, so
            // an installment of 150.00 is stored as -150.00.
            listaUnificada.AddRange(pagarList.Select(p => new ItemFluxoCaixa
            {
                Tipo = "Pagar",
                IdParcela = p.Id,
                NumeroParcela = p.NumeroParcela,
                DataVencimento = p.DataVencimento.GetValueOrDefault().Date,
                Titularidade = p.TituloPagar?.Titularidade?.Nome ?? "N/I",
                CredorCliente = p.TituloPagar?.Credor?.Nome ?? "N/I",
                ValorSinalizado = -p.ValorParcela,
                Documento = p.TituloPagar?.Documento?.Codigo ?? "N/I",
                QuantidadeParcelas = p.TituloPagar?.NumeroParcelas ?? 1,
                ValorBrutoTitulo = p.TituloPagar?.ValorBruto ?? 0,
                DescontoTitulo = p.TituloPagar?.ValorDescontos ?? 0,
                RetencaoTitulo = p.TituloPagar?.ValorRetencoes ?? 0,
                DataEmissao = p.TituloPagar?.DataEmissao ?? DateTime.MinValue,
                CentrosCusto = p.TituloPagar?.RateiosCentrosCusto?.Select(r => (r.CentroCusto?.Nome ?? "N/I", r.Percentual)).ToList() ?? new(),
                PlanosFinanceiros = p.TituloPagar?.RateiosPlanos?.Select(r => (r.PlanoFinanceiro?.CodigoDescricao ?? "N/I", r.Percentual)).ToList() ?? new()
            }));
        }

        // ==========================================
        // 2. BUSCA CONTAS A RECEBER
        // ==========================================
        if (filtro.CredorId == null)
        {
            // Mirrors the payable query, with Cliente in place of Credor and ClienteId as the
            // side-specific filter.
            var query = db.ParcelasTitulosReceber
                .Include(p => p.TituloReceber).ThenInclude(t => t!.Titularidade)
                .Include(p => p.TituloReceber).ThenInclude(t => t!.Cliente)
                .Include(p => p.TituloReceber).ThenInclude(t => t!.Documento)
                .Include(p => p.TituloReceber).ThenInclude(t => t!.RateiosCentrosCusto).ThenInclude(r => r.CentroCusto)
                .Include(p => p.TituloReceber).ThenInclude(t => t!.RateiosPlanos).ThenInclude(r => r.PlanoFinanceiro)
                .Where(p => !p.Quitada)
                .AsQueryable();

            if (filtro.DataVencimentoInicio.HasValue) query = query.Where(p => p.DataVencimento >= filtro.DataVencimentoInicio.Value);
            if (filtro.DataVencimentoFim.HasValue) query = query.Where(p => p.DataVencimento <= filtro.DataVencimentoFim.Value);
            if (filtro.TitularidadeId.HasValue) query = query.Where(p => p.TituloReceber!.TitularidadeId == filtro.TitularidadeId.Value);
            if (filtro.ClienteId.HasValue) query = query.Where(p => p.TituloReceber!.ClienteId == filtro.ClienteId.Value);
            if (filtro.DocumentoId.HasValue) query = query.Where(p => p.TituloReceber!.DocumentoId == filtro.DocumentoId.Value);
            if (filtro.CentroCustoId.HasValue) query = query.Where(p => p.TituloReceber!.RateiosCentrosCusto.Any(r => r.CentroCustoId == filtro.CentroCustoId.Value));

            var receberList = await query.AsSplitQuery().ToListAsync();
            // Receivables keep their positive value, and the client name goes into the same
            // CredorCliente field that payables fill with the creditor.
            listaUnificada.AddRange(receberList.Select(p => new ItemFluxoCaixa
            {
                Tipo = "Receber",
                IdParcela = p.Id,
                NumeroParcela = p.NumeroParcela,
                DataVencimento = p.DataVencimento.GetValueOrDefault().Date,
                Titularidade = p.TituloReceber?.Titularidade?.Nome ?? "N/I",
                CredorCliente = p.TituloReceber?.Cliente?.Nome ?? "N/I",
                ValorSinalizado = p.ValorParcela,
                Documento = p.TituloReceber?.Documento?.Codigo ?? "N/I",
                QuantidadeParcelas = p.TituloReceber?.NumeroParcelas ?? 1,
                ValorBrutoTitulo = p.TituloReceber?.ValorBruto ?? 0,
                DescontoTitulo = p.TituloReceber?.ValorDescontos ?? 0,
                RetencaoTitulo = p.TituloReceber?.ValorRetencoes ?? 0,
                DataEmissao = p.TituloReceber?.DataEmissao ?? DateTime.MinValue,
                CentrosCusto = p.TituloReceber?.RateiosCentrosCusto?.Select(r => (r.CentroCusto?.Nome ?? "N/I", r.Percentual)).ToList() ?? new(),
                PlanosFinanceiros = p.TituloReceber?.RateiosPlanos?.Select(r => (r.PlanoFinanceiro?.CodigoDescricao ?? "N/I", r.Percentual)).ToList() ?? new()
            }));
        }

        return listaUnificada;
    }

    public async Task<FluxoCaixaMatrizDto> ObterDadosMatrizAsync(FiltroFluxoCaixaDto filtro)
    {
        // The matrix is built entirely in memory from the flattened items.
        var dados = await ObterDadosBaseAsync(filtro);
        var matriz = new FluxoCaixaMatrizDto();

        // With no items the DTO is returned as constructed, with no columns or rows filled in.
        if (!dados.Any()) return matriz;

        // Columns are the distinct due dates in ascending order, so only dates that have at least
        // one item appear.
        matriz.DatasColunas = dados.Select(i => i.DataVencimento).Distinct().OrderBy(d => d).ToList();

        // Rows are keyed by the name pair. A creditor and a client with the same name under the
        // same titularidade therefore share one row, and their amounts net out.
        foreach (var grupoLinha in dados.GroupBy(i => new { i.Titularidade, i.CredorCliente }))
        {
            var linha = new FluxoCaixaPivotRowDto
            {
                Titularidade = grupoLinha.Key.Titularidade,
                CredorCliente = grupoLinha.Key.CredorCliente
            };

            foreach (var grupoData in grupoLinha.GroupBy(g => g.DataVencimento))
            {
                // The sum is signed: a payable of 200 and a receivable of 50 on the same day in
                // one row give -150.
                linha.ValoresPorData[grupoData.Key] = grupoData.Sum(x => x.ValorSinalizado);
                // The details show the absolute value, so the direction is visible only through
                // the cell total. Title-level fields repeat on every installment of the same
                // title.
                linha.DetalhesPorData[grupoData.Key] = grupoData.Select(x => new FluxoCaixaDetalheDto
                {
                    Documento = x.Documento,
                    NumeroParcela = x.NumeroParcela.ToString(),
                    QuantidadeParcelas = x.QuantidadeParcelas,
                    ValorBruto = x.ValorBrutoTitulo,
                    Desconto = x.DescontoTitulo,
                    Retencao = x.RetencaoTitulo,
                    ValorLiquido = Math.Abs(x.ValorSinalizado),
                    DataEmissao = x.DataEmissao,
                    PlanosFinanceiros = string.Join(", ", x.PlanosFinanceiros.Select(p => $"{p.Nome} ({p.Percentual:0.##}%)"))
                }).ToList();
            }

            matriz.Linhas.Add(linha);
        }

        // Rows are sorted only after all of them are built, so the grouping order does not matter.
        matriz.Linhas = matriz.Linhas.OrderBy(l => l.Titularidade).ThenBy(l => l.CredorCliente).ToList();

        // For each titularidade, every column date is summed across its rows, and a row with no
        // entry for a date counts as 0. Every total therefore has a key for every column.
        matriz.TotaisPorTitularidade = matriz.Linhas.GroupBy(l => l.Titularidade)
            .Select(g => new FluxoCaixaTotalTitularidadeDto
            {
                Titularidade = g.Key,
                ValoresPorData = matriz.DatasColunas.ToDictionary(data => data, data => g.Sum(l => l.ValoresPorData.TryGetValue(data, out var v) ? v : 0))
            }).OrderBy(t => t.Titularidade).ToList();

        // The grand total adds the titularidade totals for each date, which equals the sum of all
        // rows for that date.
        matriz.TotalGeralPorData = matriz.DatasColunas.ToDictionary(
            data => data,
            data => matriz.TotaisPorTitularidade.Sum(t => t.ValoresPorData.TryGetValue(data, out var val) ? val : 0)
        );

        return matriz;
    }

    public async Task<FluxoCaixaGraficosDto> ObterDadosGraficosAsync(FiltroFluxoCaixaDto filtro)
    {
        // Uses the same filtered, unpaid data as the matrix, but aggregates it along different
        // axes.
        var dados = await ObterDadosBaseAsync(filtro);
        var graficos = new FluxoCaixaGraficosDto();

        if (!dados.Any()) return graficos;

        // Grouped by calendar month and ordered by year, then month, rather than by label. The
        // label is the zero-padded month, a slash and the year, so March shows as "03/" followed
        // by the year.
        graficos.Mensal = dados.GroupBy(i => new { i.DataVencimento.Year, i.DataVencimento.Month })
            .OrderBy(g => g.Key.Year).ThenBy(g => g.Key.Month)
            .Select(g => new GraficoSerieDto { Descricao = $"{g.Key.Month:D2}/{g.Key.Year}", Valor = g.Sum(x => x.ValorSinalizado) })
            .ToList();

        graficos.PorPlanoFinanceiro = dados.SelectMany(i =>
        {
            // An item with no plan apportionment goes wholly to "N/I" at 100 percent. Otherwise
            // the item is split by the stored percentages: -1000 with shares of 60 and 40 gives
            // -600 and -400. The parts add up to the item value only when the percentages total
            // 100.
            var rateios = i.PlanosFinanceiros.Any() ? i.PlanosFinanceiros : new List<(string, decimal)> { ("N/I", 100) };
            return rateios.Select(p => new { Nome = p.Item1, Valor = i.ValorSinalizado * (p.Item2 / 100) });
        }).GroupBy(x => x.Nome).Select(g => new GraficoSerieDto { Descricao = g.Key, Valor = g.Sum(x => x.Valor) }).ToList();

        graficos.PorCentroCusto = dados.SelectMany(i =>
        {
            // Same split as for the plans, but using the cost-center apportionments, with "N/I" as
            // the 100 percent fallback.
            var rateios = i.CentrosCusto.Any() ? i.CentrosCusto : new List<(string, decimal)> { ("N/I", 100) };
            return rateios.Select(c => new { Nome = c.Item1, Valor = i.ValorSinalizado * (c.Item2 / 100) });
        }).GroupBy(x => x.Nome).Select(g => new GraficoSerieDto { Descricao = g.Key, Valor = g.Sum(x => x.Valor) }).ToList();

        // Only payables count here. The absolute value of each creditor's summed negatives gives
        // positive bars, sorted from the largest down.
        graficos.PorCredor = dados.Where(i => i.Tipo == "Pagar").GroupBy(i => i.CredorCliente)
            .Select(g => new GraficoSerieDto { Descricao = g.Key, Valor = Math.Abs(g.Sum(x => x.ValorSinalizado)) }).OrderByDescending(g => g.Valor).ToList();

        // Only receivables count here. Their sums are already positive, and clients are sorted
        // from the largest total down.
        graficos.PorCliente = dados.Where(i => i.Tipo == "Receber").GroupBy(i => i.CredorCliente)
            .Select(g => new GraficoSerieDto { Descricao = g.Key, Valor = g.Sum(x => x.ValorSinalizado) }).OrderByDescending(g => g.Valor).ToList();

        return graficos;
    }
}
