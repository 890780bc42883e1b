/*
 * Sets up a bUnit context with loose JS interop and the program's services. It then adds records
 * through a factory context and renders MudBlazor's popover and snackbar hosts, so page messages
 * show up in the snackbar markup. Each fact renders one report page through Relatorio. That helper
 * types into a labelled field, clicks the export buttons, waits for each message and reads the
 * recorded downloadFile calls back as bytes. The CSV is split into lines and the PDF text is
 * extracted with PdfPig, so both exports face the same expected and excluded strings.
 */
using System.Text;
using Bunit;
using Horizon.Blazor.Components.Pages.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using UglyToad.PdfPig;

namespace Horizon.Tests.Essenciais;

/// <summary>
/// The eight Essenciais reports. Each test types a filter that matches nothing (the page
/// warns and hands no file over), then the filter for one record, clicks Gerar CSV and Gerar PDF
/// and reads the files handed to downloadFile: the rows filtered for are there, the others not.
/// Beside the seeded records the database holds a second holder, client and supplier, and two bank
/// accounts, one per holder.
/// </summary>
public class EssenciaisRelatoriosTests : IAsyncLifetime
{
    private readonly BunitContext ctx = new();
    private readonly IRenderedComponent<MudSnackbarProvider> avisos;

    public EssenciaisRelatoriosTests()
    {
        // Loose mode returns defaults for JS calls with no setup and still records them in
        // Invocations, which Arquivos reads.
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        HorizonTestServices.Registrar(ctx.Services);
        using (var db = ctx.Services.Fabrica().CreateDbContext())
        {
            // The holder is created as an entity so the second bank account can reference it by
            // navigation before it has an Id.
            var bruno = new Titularidade { Codigo = "0002", Nome = "Bruno Lima Ltda", CpfCnpj = "12.345.678/0001-90", Tipo = "J" };
            db.Titularidades.Add(bruno);
            db.Clientes.Add(new Cliente { Codigo = "0002", Nome = "Carla Dias", CpfCnpj = "111.222.333-44" });
            db.Credores.Add(new Credor { Codigo = "0002", Nome = "Fornecedora Alfa", CpfCnpj = "22.333.444/0001-55", Tipo = "J" });
            // This Banco do Brasil account of the seeded holder is the one the bank-account report
            // must leave out.
            db.ContasBanco.Add(new ContaBanco
            {
                BancoId = db.Bancos.First(b => b.Codigo == "001").Id, TitularidadeId = db.Titularidades.First(t => t.Nome == "Titular Padrão").Id,
                Agencia = "1234", NomeAgencia = "Agência Centro", NumeroConta = "11111"
            });
            // The account is linked to bruno through the navigation, and both get their Ids on the
            // SaveChanges below.
            db.ContasBanco.Add(new ContaBanco
            {
                BancoId = db.Bancos.First(b => b.Codigo == "033").Id, Titularidade = bruno,
                Agencia = "5678", NomeAgencia = "Agência Norte", NumeroConta = "22222"
            });
            db.SaveChanges();
        }
        // The popover host is rendered but not kept. The snackbar host is kept so Aviso can search
        // its markup.
        ctx.Render<MudPopoverProvider>();
        avisos = ctx.Render<MudSnackbarProvider>();
    }

    /// <summary>
    /// Nothing is set up asynchronously, since the constructor does all of it.
    /// </summary>
    public Task InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services only dispose asynchronously.
    public Task DisposeAsync() => ctx.DisposeAsync().AsTask();

    [Fact]
    public void Relatorio_de_bancos_traz_so_os_bancos_filtrados() =>
        Relatorio<RelatorioBancos>("Nome", "Santander", ["Banco Santander (Brasil) S.A"], ["Banco do Brasil S/A", "Bradesco"]);

    [Fact]
    public void Relatorio_de_clientes_traz_so_os_clientes_filtrados() =>
        Relatorio<RelatorioClientes>("Nome/Razão Social", "carla", ["Carla Dias", "111.222.333-44"], ["Cliente Padrão"]);

    [Fact]
    public void Relatorio_de_contas_banco_traz_so_as_contas_filtradas() =>
        Relatorio<RelatorioContasBanco>("Banco", "Santander", ["22222", "Agência Norte", "Bruno Lima Ltda"], ["11111", "Agência Centro", "Titular Padrão"]);

    [Fact]
    public void Relatorio_de_contas_caixa_traz_so_as_contas_filtradas() =>
        Relatorio<RelatorioContasCaixa>("Nº da Conta", "0002", ["Conta Abatimento"], ["0001"]);

    [Fact]
    public void Relatorio_de_credores_traz_so_os_credores_filtrados() =>
        Relatorio<RelatorioCredores>("Nome/Razão Social", "Alfa", ["Fornecedora Alfa", "22.333.444/0001-55"], ["Credor Padrão"]);

    [Fact]
    public void Relatorio_de_documentos_traz_so_os_documentos_filtrados() =>
        Relatorio<RelatorioDocumentos>("Nome", "Boleto", ["Boleto"], ["Contrato", "Recibo"]);

    [Fact]
    public void Relatorio_de_planos_financeiros_traz_so_os_planos_filtrados() =>
        Relatorio<RelatorioPlanosFinanceiros>("Descrição", "Venda", ["1.1.01", "Venda de Produtos"], ["Prestação de Serviços", "RECEITAS OPERACIONAIS"]);

    [Fact]
    public void Relatorio_de_titularidades_traz_so_os_titulares_filtrados() =>
        Relatorio<RelatorioTitularidades>("Nome", "Bruno", ["Bruno Lima Ltda", "12.345.678/0001-90"], ["Titular Padrão"]);

    private void Relatorio<T>(string campo, string filtro, string[] dentro, string[] fora) where T : IComponent
    {
        var tela = ctx.Render<T>();

        // A filter that matches nothing must give the "no records" message and no download.
        Digitar(tela, campo, "Nada com este nome");
        Clicar(tela, "Gerar CSV");
        Aviso("Nenhum registro encontrado.");
        // Arquivos reads every downloadFile call made so far, so an empty list proves nothing was
        // downloaded before the matching filter.
        Assert.Empty(Arquivos());

        // The same field is retyped with the real filter, replacing the earlier text.
        Digitar(tela, campo, filtro);
        Clicar(tela, "Gerar CSV");
        Aviso("CSV gerado com sucesso para sua pasta de Downloads.");
        Clicar(tela, "Gerar PDF");
        Aviso("PDF gerado com sucesso para sua pasta de Downloads.");

        var arquivos = Arquivos();
        // Exactly two files exist, in click order, so index 0 is the CSV and index 1 the PDF.
        Assert.Equal(2, arquivos.Count);
        var (nomeCsv, tipoCsv, csv) = arquivos[0];
        var (nomePdf, tipoPdf, pdf) = arquivos[1];
        Assert.Equal(("text/csv", "application/pdf"), (tipoCsv, tipoPdf));
        Assert.EndsWith(".csv", nomeCsv);
        Assert.EndsWith(".pdf", nomePdf);

        // Splitting on line feeds with empty entries dropped and entries trimmed also strips a
        // trailing \r. Two lines means a header and one record.
        var linhas = Encoding.UTF8.GetString(csv).Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        Assert.Equal(2, linhas.Length);
        string texto;
        // The page texts are joined with no separator, which is enough for the Contains checks.
        using (var documento = PdfDocument.Open(pdf)) texto = string.Concat(documento.GetPages().Select(p => p.Text));
        // Expected values are looked for in the record line only, not the header.
        Assert.All(dentro, d => Assert.Contains(d, linhas[1]));
        Assert.All(dentro, d => Assert.Contains(d, texto));
        // Excluded values must appear in neither CSV line, header included.
        Assert.All(fora, f => Assert.DoesNotContain(f, string.Join("\n", linhas)));
        Assert.All(fora, f => Assert.DoesNotContain(f, texto));
    }

    /// <summary>The files handed to downloadFile(fileName, mimeType, base64Content), in order.</summary>
    private List<(string Nome, string Tipo, byte[] Conteudo)> Arquivos() =>
        ctx.JSInterop.Invocations.Where(i => i.Identifier == "downloadFile")
            .Select(i => ((string)i.Arguments[0]!, (string)i.Arguments[1]!, Convert.FromBase64String((string)i.Arguments[2]!)))
            .ToList();

    private static void Digitar<T>(IRenderedComponent<T> tela, string rotulo, string valor) where T : IComponent
    {
        // The field is the first MudBlazor input control whose label text, trimmed, equals the
        // label exactly. First throws if none does, and the change event fires on its input.
        tela.Agir(() => tela.FindAll(".mud-input-control").First(c => c.QuerySelector("label")?.TextContent.Trim() == rotulo)
            .QuerySelector("input")!.Change(valor));
    }

    /// <summary>
    /// The button is matched by its trimmed text, and First throws if no button has it.
    /// </summary>
    private static void Clicar<T>(IRenderedComponent<T> tela, string texto) where T : IComponent =>
        tela.Agir(() => tela.FindAll("button").First(b => b.TextContent.Trim() == texto).Click());

    /// <summary>
    /// The check is retried on each render until the snackbar markup holds the message or the wait
    /// times out.
    /// </summary>
    private void Aviso(string mensagem) => avisos.WaitForAssertion(() => Assert.Contains(mensagem, avisos.Markup));
}
