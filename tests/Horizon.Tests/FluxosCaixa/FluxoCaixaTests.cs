/*
 * Adds one payable title and one receivable title for the holder Titular, using the ctx context
 * and fabrica factory that come from TelaTestes. The first two tests render the dashboard and
 * matrix pages. They read the recorded chart interop calls and the table cells, and one exports
 * the supplier-filtered matrix to CSV and PDF. The third queries FluxoCaixaDashboardService
 * directly and checks that rows, holder totals, dates and chart months all agree.
 */
using Bunit;
using Horizon.Application.DTOs.Relatorios.FluxosCaixa;
using Horizon.Application.Services.FluxosCaixa;
using Horizon.Blazor.Components.Pages.FluxosCaixa;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Tests.CaixasBanco;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace Horizon.Tests.FluxosCaixa;

/// <summary>
/// The screens /fluxocaixadashboard and /relatoriofluxocaixamatriz, used as a user would, and the
/// totals of the matrix. Each test has an open payable to Credor Padrão of 300 due 10/01/2027 and
/// 300 due 10/02/2027 (plan Aluguel), an open receivable from Cliente Padrão of 500 due 10/01/2027
/// (plan Receita de Aplicação) and a settled payable parcel of 999 due 10/01/2027.
/// </summary>
public class FluxoCaixaTests : TelaTestes
{
    /// <summary>
    /// Due dates shared by the seed and the assertions. January holds both an open payable and the
    /// receivable.
    /// </summary>
    private static readonly DateTime Janeiro = new(2027, 1, 10), Fevereiro = new(2027, 2, 10);

    public FluxoCaixaTests()
    {
        using var db = fabrica.CreateDbContext();
        int titular = db.Titularidades.First(t => t.Nome == Titular).Id, documento = db.Documentos.First(d => d.Nome == "Recibo").Id;
        int centro = db.CentroCustos.First().Id;
        // The gross 1599 is 300 + 300 + 999, all three parcels, and the plan and cost-centre
        // splits each carry the full 1599.
        db.TitulosPagar.Add(new TituloPagar
        {
            Codigo = "P-1", CredorId = db.Credores.First().Id, TitularidadeId = titular, DocumentoId = documento,
            ValorBruto = 1599m, ValorLiquido = 1599m, NumeroParcelas = 3, Observacoes = "",
            Parcelas = [Pagar(1, Janeiro, 300m), Pagar(2, Fevereiro, 300m), Pagar(3, Janeiro, 999m, quitada: true)],
            RateiosPlanos = [new() { PlanoFinanceiroId = db.PlanosFinanceiros.First(p => p.Descricao == "Aluguel").Id, Percentual = 100m, Valor = 1599m }],
            RateiosCentrosCusto = [new() { CentroCustoId = centro, Percentual = 100m, Valor = 1599m }]
        });
        // A single parcel of 500 due in January, so the client's row totals 500.
        db.TitulosReceber.Add(new TituloReceber
        {
            Codigo = "R-1", ClienteId = db.Clientes.First().Id, TitularidadeId = titular, DocumentoId = documento,
            ValorBruto = 500m, ValorLiquido = 500m, NumeroParcelas = 1, Observacoes = "",
            Parcelas = [new() { NumeroParcela = 1, DataVencimento = Janeiro, ValorParcela = 500m, ValorLiquidoIncremental = 500m }],
            RateiosPlanos = [new() { PlanoFinanceiroId = db.PlanosFinanceiros.First(p => p.Descricao == "Receita de Aplicação").Id, Percentual = 100m, Valor = 500m }],
            RateiosCentrosCusto = [new() { CentroCustoId = centro, Percentual = 100m, Valor = 500m }]
        });
        db.SaveChanges();
    }

    [Fact]
    public void Dashboard_desenha_os_graficos_do_periodo_e_periodo_vazio_avisa()
    {
        var tela = ctx.Render<FluxoCaixaDashboardPage>();
        Data(tela, "Vencimento Início", new DateTime(2027, 1, 1));
        Data(tela, "Vencimento Fim", new DateTime(2027, 2, 28));
        Clicar(tela, "Consultar");
        // Five canvases are expected: monthly, supplier, client, plan and cost centre.
        tela.WaitForAssertion(() => Assert.Equal(5, Graficos().Count));
        // The first query that finds open titles tells of none missing.
        Assert.DoesNotContain(ctx.Services.GetRequiredService<ISnackbar>().ShownSnackbars, s => s.Message!.Contains("Nenhum lançamento"));
        // Each canvas keeps its last render call, so a later query replaces the earlier values.
        var g = Graficos();
        Assert.Equal("bar", g["chartMensal"].Tipo);
        Assert.Equal(["01/2027", "02/2027"], g["chartMensal"].Rotulos);
        // The monthly value nets receivables against payables. January is 500 - 300 = 200 and
        // February is -300, with the settled 999 left out.
        Assert.Equal([200m, -300m], g["chartMensal"].Valores);
        Assert.Equal(["Credor Padrão"], g["chartCredor"].Rotulos);
        // The supplier chart shows the open payables as a positive 600, unlike the negative
        // figures in the matrix.
        Assert.Equal([600m], g["chartCredor"].Valores);
        Assert.Equal(["Cliente Padrão"], g["chartCliente"].Rotulos);
        Assert.Equal([500m], g["chartCliente"].Valores);
        Assert.Equal("pie", g["chartPlano"].Tipo);
        // Plan values keep their sign: Aluguel is -600 and Receita de Aplicação is 500.
        Assert.Equal(new[] { -600m, 500m }, g["chartPlano"].Valores);
        Assert.Contains("Aluguel", g["chartPlano"].Rotulos[0]);
        // Both titles split to the one seeded cost centre, so it nets to 500 - 600 = -100.
        Assert.Equal(new[] { -100m }, g["chartCentroCusto"].Valores);

        // A period with no due dates must produce the warning instead of charts.
        Data(tela, "Vencimento Início", new DateTime(2030, 1, 1));
        Data(tela, "Vencimento Fim", new DateTime(2030, 12, 31));
        Clicar(tela, "Consultar");
        Aviso("Nenhum lançamento em aberto encontrado para os filtros informados.");
    }

    [Fact]
    public void Matriz_mostra_as_datas_e_os_totais_e_exporta_o_credor_filtrado()
    {
        var tela = ctx.Render<RelatorioFluxoCaixaMatriz>();
        Clicar(tela, "Consultar");
        tela.WaitForAssertion(() => Assert.Contains("Total Geral", tela.Markup));
        // Because && binds before ||, a first-cell match counts in rows of any length. The cells
        // from the third on are joined with "|".
        string Linha(string primeira) => string.Join("|", tela.FindAll("tr").First(r => r.Children.Length > 2 && r.Children[1].TextContent.Trim() == primeira || r.Children[0].TextContent.Trim() == primeira)
            .Children.Skip(2).Select(c => c.TextContent.Trim()));
        Assert.Equal("10/01/27|10/02/27|Total", Linha(Titular));
        Assert.Equal("R$ 500,00|-|R$ 500,00", Linha("Cliente Padrão"));
        Assert.Equal("-R$ 300,00|-R$ 300,00|-R$ 600,00", Linha("Credor Padrão"));
        // Total Geral sums each column: 500 - 300 = 200, then -300, and -100 overall.
        Assert.Equal("R$ 200,00|-R$ 300,00|-R$ 100,00", Linha("Total Geral"));

        // Filtering by supplier must drop the client row from the table and the exports.
        Pesquisar(tela, "Credor", "Credor Padrão");
        Clicar(tela, "Consultar");
        tela.WaitForAssertion(() => Assert.DoesNotContain("Cliente Padrão", tela.Find("table").TextContent));
        var (csv, pdf) = GerarCsvEPdf(tela, "Gerar CSV (BI)");
        // The header plus one line for each of the supplier's two open due dates.
        Assert.Equal(3, csv.Length);
        Assert.All(csv.Skip(1), l => Assert.StartsWith($"{Titular};Credor Padrão;", l));
        Assert.Contains("Credor Padrão", pdf);
        Assert.DoesNotContain("Cliente Padrão", string.Join("\n", csv) + pdf);
    }

    [Fact]
    public async Task Linhas_e_datas_da_matriz_somam_o_total_geral()
    {
        var servico = ctx.Services.GetRequiredService<FluxoCaixaDashboardService>();
        // An empty filter means no date window and no supplier or client restriction.
        var matriz = await servico.ObterDadosMatrizAsync(new FiltroFluxoCaixaDto());

        // Settled parcels stay out; payables are negative and receivables positive.
        Assert.Equal([Janeiro, Fevereiro], matriz.DatasColunas);
        // For each date, the sum of the rows must equal both the single holder's total and the
        // grand total.
        foreach (var data in matriz.DatasColunas)
        {
            var soma = matriz.Linhas.Sum(l => l.ValoresPorData.GetValueOrDefault(data));
            Assert.Equal(soma, Assert.Single(matriz.TotaisPorTitularidade).ValoresPorData[data]);
            Assert.Equal(soma, matriz.TotalGeralPorData[data]);
        }
        Assert.Equal(matriz.Linhas.Sum(l => l.TotalLinha), matriz.TotalGeral);
        Assert.Equal((200m, -300m, -100m), (matriz.TotalGeralPorData[Janeiro], matriz.TotalGeralPorData[Fevereiro], matriz.TotalGeral));
        // January's supplier detail counts only the open 300, while its parcel quantity is 3.
        var detalhe = Assert.Single(matriz.Linhas.Single(l => l.CredorCliente == "Credor Padrão").DetalhesPorData[Janeiro]);
        Assert.Equal((300m, 3), (detalhe.ValorLiquido, detalhe.QuantidadeParcelas));

        // A due-date window keeps only its dates, and the charts' months agree with the matrix.
        var fevereiro = await servico.ObterDadosMatrizAsync(new FiltroFluxoCaixaDto { DataVencimentoInicio = new DateTime(2027, 2, 1) });
        // A start date alone, 1 February, drops the January column.
        Assert.Equal([Fevereiro], fevereiro.DatasColunas);
        Assert.Equal(-300m, fevereiro.TotalGeral);
        var graficos = await servico.ObterDadosGraficosAsync(new FiltroFluxoCaixaDto());
        // The monthly chart values sum to the same -100 as the matrix.
        Assert.Equal(matriz.TotalGeral, graficos.Mensal.Sum(m => m.Valor));

        // Filtering by client drops every payable.
        var cliente = await servico.ObterDadosMatrizAsync(new FiltroFluxoCaixaDto { ClienteId = Ler(db => db.Clientes.First().Id) });
        // Only the client's receivable row remains, at 500.
        Assert.Equal(500m, Assert.Single(cliente.Linhas).TotalLinha);
    }

    /// <summary>
    /// The parcel value also fills ValorLiquidoIncremental. quitada marks the 999 parcel as
    /// settled.
    /// </summary>
    private static ParcelaTituloPagar Pagar(int numero, DateTime vencimento, decimal valor, bool quitada = false) =>
        new() { NumeroParcela = numero, DataVencimento = vencimento, ValorParcela = valor, ValorLiquidoIncremental = valor, Quitada = quitada };

    /// <summary>The last fluxoCaixaCharts.render call per canvas: (canvas, type, labels, values, ...).</summary>
    private Dictionary<string, (string Tipo, string[] Rotulos, decimal[] Valores)> Graficos() =>
        ctx.JSInterop.Invocations.Where(i => i.Identifier == "fluxoCaixaCharts.render")
            .GroupBy(i => (string)i.Arguments[0]!)
            .ToDictionary(g => g.Key, g => ((string)g.Last().Arguments[1]!, (string[])g.Last().Arguments[2]!, (decimal[])g.Last().Arguments[3]!));
}
