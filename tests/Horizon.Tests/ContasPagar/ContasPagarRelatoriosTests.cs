/*
 * Renders each contas a pagar report page with bUnit, sets its filters as a user would, and reads
 * the exported files back as text. An export button makes the page call the JavaScript
 * downloadFile; loose JS interop records that call, and Baixado takes the last one for the wanted
 * extension, decodes its base64 content, and reads CSV as UTF-8 and PDF as page text through
 * PdfPig. Exportar asks for CSV first and PDF second, splitting the CSV into trimmed, non-empty
 * lines with the header first. The data comes from DoisTitulos, built through the same services
 * the pages read from.
 */
using System.Text;
using Bunit;
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Services.ContasPagar;
using Horizon.Application.Services.ContasPagar.Relatorios;
using Horizon.Blazor.Components.Horizon_Blazor.Components.Pages.ContasPagar.Relatorios;
using Horizon.Blazor.Components.Pages.ContasPagar.Relatorios;
using Horizon.Domain.Enuns;
using Microsoft.AspNetCore.Components;
using UglyToad.PdfPig;

namespace Horizon.Tests.ContasPagar;

/// <summary>
/// The contas a pagar reports. Each test asks first with nothing to report (the page's
/// warning), then writes a title of each supplier, filters by the seeded one and reads the file
/// handed to downloadFile(fileName, mimeType, base64): the seeded supplier's title ("NF-A") is in
/// it, the other's ("NF-B") is not.
/// </summary>
public class ContasPagarRelatoriosTests : ContasPagarCenario
{
    [Fact]
    public async Task Relatorio_de_contas_a_pagar_traz_as_parcelas_do_credor()
    {
        // Exporting before any title exists must only show the page's empty warning.
        var tela = ctx.Render<RelatorioContasPagarPage>();
        Clicar(tela, "Gerar CSV");
        Aviso("Nenhum registro encontrado.");

        await DoisTitulos();
        Pesquisar(tela, "Credor", CredorPadrao);
        var (csv, pdf) = Exportar(tela);

        // Skip(1) drops the header; after the supplier filter only NF-A's single parcel is left.
        var linha = Assert.Single(csv.Skip(1));
        // Fields are separated by ';'; the line must begin with holder, cost centre, supplier,
        // REC, number, parcel 1/1, due date and plan.
        Assert.StartsWith($"{Titular};Centro de Custo Padrão;{CredorPadrao};REC;NF-A;1/1;10/03/2030;Aluguel;", linha);
        Assert.Contains("NF-A", pdf);
        Assert.DoesNotContain("NF-B", pdf);
    }

    [Fact]
    public async Task Relatorio_de_contas_a_pagar_deixa_fora_os_titulos_abaixo_do_valor_minimo()
    {
        var tela = ctx.Render<RelatorioContasPagarPage>();
        await DoisTitulos();
        // NF-A is 300 and NF-B 700, so a minimum of 500 keeps only NF-B, of either supplier, since
        // no supplier filter is set.
        Digitar(tela, "Valor Mínimo", "500");
        var (csv, pdf) = Exportar(tela);

        Assert.Contains(";NF-B;", Assert.Single(csv.Skip(1)));
        Assert.Contains("NF-B", pdf);
        Assert.DoesNotContain("NF-A", pdf);
    }

    [Fact]
    public async Task Relatorio_de_contas_pagas_traz_os_pagamentos_do_credor()
    {
        var tela = ctx.Render<RelatorioContasPagasPage>();
        // This page's empty warning is checked through the PDF button rather than CSV.
        Clicar(tela, "Gerar PDF");
        Aviso("Nenhum registro encontrado.");

        await DoisTitulos(pagos: true);
        Pesquisar(tela, "Credor", CredorPadrao);
        var (csv, pdf) = Exportar(tela);

        var linha = Assert.Single(csv.Skip(1));
        Assert.Contains($";{CredorPadrao};REC;NF-A;", linha);
        // The payment day and the baixa type Pagamento stand side by side in the row.
        Assert.Contains(";10/03/2030;Pagamento;", linha);
        Assert.Contains("NF-A", pdf);
        Assert.DoesNotContain("NF-B", pdf);
    }

    [Fact]
    public async Task Relatorio_de_baixas_traz_as_baixas_do_credor()
    {
        var tela = ctx.Render<RelatorioBaixaContasPagas>();
        Clicar(tela, "Gerar CSV");
        Aviso("Nenhum registro encontrado.");

        await DoisTitulos(pagos: true);
        Pesquisar(tela, "Credor", CredorPadrao);
        var (csv, pdf) = Exportar(tela);

        var linha = Assert.Single(csv.Skip(1));
        // The baixa row carries its date, its type, the title code 000001 and then 1, followed by
        // supplier, document name and number.
        Assert.Contains(";10/03/2030;Pagamento;000001;1;", linha);
        Assert.Contains($";{CredorPadrao};Recibo;NF-A;", linha);
        Assert.Contains("NF-A", pdf);
        Assert.DoesNotContain("NF-B", pdf);
    }

    [Fact]
    public async Task Relatorio_de_acrescimos_e_descontos_traz_os_lancamentos_do_credor()
    {
        var tela = ctx.Render<RelatorioAcrescimoDescontoPagar>();
        Clicar(tela, "Gerar PDF");
        Aviso("Nenhuma evolução (acréscimo ou desconto) encontrada para os filtros informados.");

        // Both titles get an addition of 10 on the same plan; only the seeded supplier's must
        // appear.
        var (a, b) = await DoisTitulos();
        // Plan 2.3.01 is the one the PDF is expected to show as Juros Mora.
        var juros = Planos("2.3.01");
        foreach (var parcela in new[] { a, b })
            await Servico<AcrescimoDescontoPagarService>().SalvarEvolucaoAsync(new SalvarAcrescimoDescontoCommand(0, parcela, Dia, 10m, juros, 0m, null, 0m));
        Pesquisar(tela, "Credor", CredorPadrao);
        Clicar(tela, "Gerar PDF");

        // Only the PDF is read here; this page is never asked for CSV.
        var pdf = Baixado(".pdf");
        Assert.Contains("NF-A", pdf);
        Assert.Contains("Juros Mora", pdf);
        Assert.DoesNotContain("NF-B", pdf);
    }

    [Fact]
    public async Task Extrato_de_adiantamento_mostra_o_credito_e_o_consumo_do_credor()
    {
        var tela = ctx.Render<RelatorioExtratoAdiantamentoCredor>();
        Clicar(tela, "Gerar PDF");
        // Without a supplier chosen the statement refuses to run, instead of the empty warning the
        // other reports give.
        Aviso("Selecione pelo menos um Credor para gerar o extrato.");

        var (a, b) = await DoisTitulos();
        // Both titles are paid as advances: 300 of credit for the seeded supplier, 700 for the
        // other.
        await Baixar(a, TipoBaixaPagar.Adiantamento);
        await Baixar(b, TipoBaixaPagar.Adiantamento);
        // The seeded supplier's single credit is consumed by 120 on the next day, leaving 180.
        var credito = (await Servico<CredorAdiantadoService>().BuscarFiltradoAsync(credorPadrao, null)).Single();
        await Servico<CredorAdiantadoService>().ConsumirCreditoGerandoTituloAsync(
            new ConsumirCreditoAdiantadoCommand(credito.Id, credorPadrao, documento, "AB-A", Dia.AddDays(1), Dia.AddDays(1), 120m, ""));
        Escolher(tela, "Credor(es) - Obrigatório", CredorPadrao);
        Clicar(tela, "Gerar PDF");

        var pdf = Baixado(".pdf");
        // The advance is credit (+ 300), the consumption debit (- 120), and the balance left is 180.
        Assert.Matches(@"NF-A\s*Adiantamento\s*\+[^-]*300[.,]00.*AB-A\s*Abatimento\s*-[^+]*120[.,]00\s*\+[^0-9]*180[.,]00", pdf);
        Assert.DoesNotContain("NF-B", pdf);

        // Started on the consumption's day, the statement carries the earlier advance in.
        var desdeOConsumo = await Servico<ExtratoAdiantamentoCredorRelatorioQueryService>().ObterExtratoAsync(null, null, [credorPadrao], Dia.AddDays(1), null);
        // One row only, the consumption, whose running balance 180 already counts the earlier 300
        // advance.
        Assert.Equal(180m, Assert.Single(desdeOConsumo).SaldoAcumulado);
    }

    /// <summary>NF-A (300.00) of the seeded supplier and NF-B (700.00) of the other, paid on <see cref="ContasPagarCenario.Dia"/> when asked.</summary>
    private async Task<(int A, int B)> DoisTitulos(bool pagos = false)
    {
        var a = (await CriarTitulo("NF-A", 300m)).Single();
        var b = (await CriarTitulo("NF-B", 700m, credor: credorSecundario)).Single();
        // Each is paid with the defaults of Baixar: from cash, on Dia.
        if (pagos) { await Baixar(a); await Baixar(b); }
        return (a, b);
    }

    /// <summary>
    /// Id of the first financial plan with the given code.
    /// </summary>
    private int Planos(string codigo)
    {
        using var db = fabrica.CreateDbContext();
        return db.PlanosFinanceiros.First(p => p.Codigo == codigo).Id;
    }

    private (string[] Csv, string Pdf) Exportar<T>(IRenderedComponent<T> tela) where T : IComponent
    {
        // CSV before PDF; each read takes the latest download of its own extension, so the order
        // does not mix them.
        Clicar(tela, "Gerar CSV");
        var csv = Baixado(".csv");
        Clicar(tela, "Gerar PDF");
        // TrimEntries also strips the carriage return a "\r\n" line end would leave.
        return (csv.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries), Baixado(".pdf"));
    }

    /// <summary>The text of the last file of that kind handed to downloadFile.</summary>
    private string Baixado(string extensao)
    {
        string? base64 = null;
        // Retries through avisos' renders until at least one matching download has been recorded,
        // since the export may finish after the click returns.
        avisos.WaitForAssertion(() =>
        {
            // Argument 0 is the file name, matched on its ending; argument 2 is the base64
            // content.
            var chamadas = ctx.JSInterop.Invocations.Where(i => i.Identifier == "downloadFile" && ((string)i.Arguments[0]!).EndsWith(extensao)).ToList();
            Assert.NotEmpty(chamadas);
            // [^1] takes the latest call, so an earlier export of the same kind in the same test
            // is passed over.
            base64 = (string)chamadas[^1].Arguments[2]!;
        });
        var bytes = Convert.FromBase64String(base64!);
        // CSV is decoded as UTF-8; anything else is opened as PDF and its pages' text joined with
        // nothing between pages.
        if (extensao == ".csv") return Encoding.UTF8.GetString(bytes);
        using var pdf = PdfDocument.Open(bytes);
        return string.Concat(pdf.GetPages().Select(p => p.Text));
    }
}
