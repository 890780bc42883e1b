/*
 * Renders each contas a receber report page with bUnit and checks the downloaded CSV and PDF
 * against data for two clients. The constructor adds a second client, Beta, and a 500 title for
 * the seeded client. Each test filters on Beta and asks for output before Beta has any data, to
 * see the page's warning. It then creates matching records for both clients, generates the files
 * and asserts that only Beta's rows appear. GerarCsvEPdf waits for the new downloads, splits the
 * CSV into lines and extracts the PDF's text with PdfPig.
 */
using System.Text;
using Bunit;
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Services.ContasReceber;
using Horizon.Application.Services.ContasReceber.Relatorios;
using Horizon.Blazor.Components.Pages.ContasReceber.Relatorios;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Enuns;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using UglyToad.PdfPig;

namespace Horizon.Tests.ContasReceber;

/// <summary>
/// Contas a receber: each report filtered on one of two clients, as CSV and PDF. Each
/// test first asks before the filtered client has any row, for the page's warning.
/// </summary>
public class ContasReceberRelatoriosTests : ReceberPaginaTeste
{
    private const string Beta = "Cliente Beta";
    private const string Padrao = "Cliente Padrão";
    private readonly int beta;
    private readonly TituloReceber tituloPadrao;

    public ContasReceberRelatoriosTests()
    {
        // A constructor cannot await, so the title is created by blocking on the async call.
        beta = ReceberCenario.NovoCliente(ctx.Services, Beta);
        tituloPadrao = ReceberCenario.CriarTituloAsync(ctx.Services, dados, 500m, numeroDocumento: "NF-PADRAO").GetAwaiter().GetResult();
    }

    /// <summary>
    /// A 300 title for Beta with a general discount of 20, so its installment's net is 280.
    /// </summary>
    private Task<TituloReceber> TituloBetaAsync(decimal valor = 300m) =>
        ReceberCenario.CriarTituloAsync(ctx.Services, dados, valor, descontoGeral: 20m, cliente: beta, numeroDocumento: "NF-BETA");

    /// <summary>
    /// Single holds because these titles are created with the default of one installment.
    /// </summary>
    private ParcelaTituloReceber Parcela(TituloReceber titulo) =>
        ctx.Services.GetRequiredService<ContasReceberService>().ObterParcelasPorTituloAsync(titulo.Id).GetAwaiter().GetResult().Single();

    private Task ReceberAsync(TituloReceber titulo, TipoBaixaReceber tipo = TipoBaixaReceber.Recebimento) =>
        ctx.Services.GetRequiredService<BaixaTituloReceberService>().EfetuarBaixaAsync(new([Parcela(titulo).Id], tipo, ReceberCenario.Emissao, dados.Caixa, null, ""));

    /// <summary>Clicks CSV and PDF and returns the CSV's lines and the PDF's text.</summary>
    private (string[] Csv, string Pdf) GerarCsvEPdf<T>(IRenderedComponent<T> tela, bool comCsv = true) where T : IComponent
    {
        // Counting downloads first lets the method pick out only the files this call produced.
        var antes = Downloads().Count;
        if (comCsv) Clicar(tela, "Gerar CSV");
        Clicar(tela, "Gerar PDF");
        // Waits until the expected number of files (two, or one without CSV) has arrived.
        tela.WaitForAssertion(() => Assert.Equal(antes + (comCsv ? 2 : 1), Downloads().Count));
        var novos = Downloads().Skip(antes).ToList();
        // The CSV is decoded as UTF-8 and split on newlines, dropping empty entries, so a trailing
        // newline adds no line.
        var csv = comCsv ? Encoding.UTF8.GetString(novos.Single(d => d.Nome.EndsWith(".csv")).Conteudo).Split('\n', StringSplitOptions.RemoveEmptyEntries) : [];
        using var pdf = PdfDocument.Open(novos.Single(d => d.Nome.EndsWith(".pdf")).Conteudo);
        // The pages' text is joined with newlines, but cells within a page are run together with
        // no separator.
        return (csv, string.Join("\n", pdf.GetPages().Select(p => p.Text)));
    }

    private static void SoDoBeta(string[] csv, string pdf, int linhas)
    {
        // One header line plus the expected number of data rows.
        Assert.Equal(linhas + 1, csv.Length);
        Assert.All(csv.Skip(1), l => Assert.Contains(Beta, l));
        Assert.DoesNotContain(csv, l => l.Contains(Padrao));
        Assert.Contains(Beta, pdf);
        Assert.DoesNotContain(Padrao, pdf);
    }

    [Fact]
    public async Task Relatorio_de_contas_a_receber_traz_as_parcelas_do_cliente_filtrado()
    {
        var tela = ctx.Render<RelatorioContasReceberPage>();
        Pesquisar(tela, "Cliente", Beta);
        Clicar(tela, "Gerar CSV");
        Aviso("Nenhum registro encontrado.");

        await TituloBetaAsync();
        var (csv, pdf) = GerarCsvEPdf(tela);
        SoDoBeta(csv, pdf, 1);
        // The title's general discount sits on another plan than its split: the row keeps the
        // gross 300 as original net value, and the installment's current net value is 280.
        Assert.Contains(";NF-BETA;1/1;10/03/2025;Venda de Produtos;100.00%;300.00;0.00;0.00;300.00;280.00", csv[1]);
        Assert.Contains("NF-BETA", pdf);
    }

    [Fact]
    public async Task Relatorio_de_contas_recebidas_traz_so_os_recebimentos_do_cliente_filtrado()
    {
        var titulo = await TituloBetaAsync();
        var tela = ctx.Render<RelatorioContasRecebidasPage>();
        Pesquisar(tela, "Cliente", Beta);
        Clicar(tela, "Gerar PDF");
        Aviso("Nenhum registro encontrado.");

        await ReceberAsync(titulo);
        await ReceberAsync(tituloPadrao);
        var (csv, pdf) = GerarCsvEPdf(tela);
        SoDoBeta(csv, pdf, 1);
        Assert.Contains("NF-BETA", csv[1]);
        // 280 is the 300 gross less the 20 general discount.
        Assert.Contains("280", csv[1]);
    }

    [Fact]
    public async Task Relatorio_de_baixas_recebidas_traz_as_baixas_do_cliente_filtrado()
    {
        var titulo = await TituloBetaAsync();
        var tela = ctx.Render<RelatorioBaixaContasRecebidasPage>();
        Pesquisar(tela, "Cliente", Beta);
        Clicar(tela, "Gerar CSV");
        Aviso("Nenhum registro encontrado.");

        await ReceberAsync(titulo, TipoBaixaReceber.Adiantamento);
        await ReceberAsync(tituloPadrao);
        var (csv, pdf) = GerarCsvEPdf(tela);
        SoDoBeta(csv, pdf, 1);
        // Only Beta's advance is listed; the seeded client's plain receipt is filtered out.
        Assert.Contains($";Adiantamento;{titulo.Codigo};1;", csv[1]);
        Assert.Contains("Adiantamento", pdf);
    }

    [Fact]
    public async Task Relatorio_de_acrescimos_e_descontos_traz_as_evolucoes_do_cliente_filtrado()
    {
        var titulo = await TituloBetaAsync();
        var tela = ctx.Render<RelatorioAcrescimoDescontoReceber>();
        Pesquisar(tela, "Cliente", Beta);
        Clicar(tela, "Gerar CSV");
        Aviso("Nenhuma evolução (acréscimo ou desconto) encontrada para os filtros informados.");

        var evolucoes = ctx.Services.GetRequiredService<AcrescimoDescontoReceberService>();
        await evolucoes.SalvarEvolucaoAsync(new() { ParcelaTituloReceberId = Parcela(titulo).Id, DataRegistro = ReceberCenario.Emissao, ValorDesconto = 15m, PlanoFinanceiroDescontoId = dados.PlanoDescontos });
        await evolucoes.SalvarEvolucaoAsync(new() { ParcelaTituloReceberId = Parcela(tituloPadrao).Id, DataRegistro = ReceberCenario.Emissao, ValorAcrescimo = 9m, PlanoFinanceiroAcrescimoId = dados.PlanoJuros });
        var (csv, pdf) = GerarCsvEPdf(tela);
        SoDoBeta(csv, pdf, 1);
        Assert.Contains("NF-BETA", csv[1]);
        Assert.Contains("Desconto", csv[1]);
        // 265 is the installment's net of 280 less the 15 discount.
        Assert.Contains("265", csv[1]);
    }

    [Fact]
    public async Task Extrato_de_adiantamentos_mostra_o_credito_e_o_consumo_do_cliente_escolhido()
    {
        var tela = ctx.Render<RelatorioExtratoAdiantamentoCliente>();
        // Without a chosen client the page warns instead of generating the statement.
        Clicar(tela, "Gerar PDF");
        Aviso("Selecione pelo menos um Cliente para gerar o extrato.");

        await ReceberAsync(await TituloBetaAsync(), TipoBaixaReceber.Adiantamento);
        await ReceberAsync(tituloPadrao, TipoBaixaReceber.Adiantamento);
        var adiantados = ctx.Services.GetRequiredService<ClienteAdiantadoService>();
        var credito = (await adiantados.BuscarFiltradoAsync(beta, null)).Single();
        // Consumes 100 of Beta's 280 credit under document number NF-ABT, one day after emission.
        await adiantados.ConsumirCreditoGerandoTituloAsync(new(credito.Id, beta, dados.Documento, "NF-ABT", ReceberCenario.Emissao.AddDays(1), ReceberCenario.Emissao.AddDays(1), 100m, ""));

        tela = ctx.Render<RelatorioExtratoAdiantamentoCliente>();
        Escolher(tela, "Cliente(s) - Obrigatório", Beta);
        var (_, pdf) = GerarCsvEPdf(tela, comCsv: false);
        Assert.Contains(Beta, pdf);
        Assert.DoesNotContain(Padrao, pdf);
        // The advance is a credit, the abatement a debit, and the balance runs on.
        Assert.Contains($"NF-BETAAdiantamento+ {280m:C2}+ {280m:C2}", pdf);
        // 280 - 100 = 180 remains after the abatement.
        Assert.Contains($"NF-ABTAbatimento- {100m:C2}+ {180m:C2}", pdf);

        // Started on the abatement's day, the statement carries the earlier advance in.
        var desdeOAbatimento = await ctx.Services.GetRequiredService<ExtratoAdiantamentoClienteRelatorioQueryService>()
            .ObterExtratoAsync(null, null, [beta], ReceberCenario.Emissao.AddDays(1), null);
        // The advance dated before the start is folded into the opening balance, so the single row
        // carries 280 - 100 = 180.
        Assert.Equal(180m, Assert.Single(desdeOAbatimento).SaldoAcumulado);
    }
}
