using System.Text;
using AngleSharp.Dom;
using Bunit;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Infra.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using UglyToad.PdfPig;

namespace Horizon.Tests.CaixasBanco;

/// <summary>
/// Shared setup of the caixas/cartões/fluxo screen tests (issue #8): the seeded services, one bank
/// account of the seeded holder (opening balance 1,000.00) and MudBlazor's providers, with the
/// gestures a user makes on those screens.
/// </summary>
public abstract class TelaTestes : IAsyncLifetime
{
    protected const string Titular = "Titular Padrão";
    protected const string NumeroContaBanco = "55501";

    protected readonly BunitContext ctx = new();
    protected readonly IDbContextFactory<AppDbContext> fabrica;
    private readonly IRenderedComponent<MudDialogProvider> dialogos;
    private readonly IRenderedComponent<MudSnackbarProvider> avisos;
    private readonly IRenderedComponent<MudPopoverProvider> popovers;

    protected TelaTestes()
    {
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        HorizonTestServices.Registrar(ctx.Services);
        fabrica = ctx.Services.Fabrica();
        using (var db = fabrica.CreateDbContext())
        {
            db.ContasBanco.Add(new ContaBanco
            {
                BancoId = db.Bancos.First(b => b.Codigo == "001").Id,
                TitularidadeId = db.Titularidades.First(t => t.Nome == Titular).Id,
                Agencia = "1234", NomeAgencia = "Centro", NumeroConta = NumeroContaBanco,
                SaldoInicial = 1000m, SaldoAtual = 1000m, Ativo = true
            });
            db.SaveChanges();
        }
        popovers = ctx.Render<MudPopoverProvider>();
        dialogos = ctx.Render<MudDialogProvider>();
        avisos = ctx.Render<MudSnackbarProvider>();
    }

    public Task InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services only dispose asynchronously.
    public Task DisposeAsync() => ctx.DisposeAsync().AsTask();

    protected T Ler<T>(Func<AppDbContext, T> consulta)
    {
        using var db = fabrica.CreateDbContext();
        return consulta(db);
    }

    private static string Rotulo(IElement campo) => campo.QuerySelector("label")?.TextContent.Trim() ?? "";

    protected static IElement Campo<T>(IRenderedComponent<T> tela, string rotulo) where T : IComponent =>
        tela.FindAll(".mud-input-control").First(c => Rotulo(c) == rotulo);

    protected static void Digitar<T>(IRenderedComponent<T> tela, string rotulo, string valor) where T : IComponent
    {
        Campo(tela, rotulo).QuerySelector("input, textarea")!.Change(valor);
        Campo(tela, rotulo).QuerySelector("input, textarea")!.Blur();
    }

    protected static void Clicar<T>(IRenderedComponent<T> tela, string texto) where T : IComponent =>
        tela.FindAll("button").First(b => b.TextContent.Trim() == texto).Click();

    /// <summary>Clicks a form's submit button: bunit submits the form it belongs to.</summary>
    protected static void Enviar<T>(IRenderedComponent<T> tela, string texto) where T : IComponent =>
        tela.FindAll("button").First(b => b.TextContent.Trim() == texto).Closest("form")!.Submit();

    /// <summary>Opens the field's search (its magnifier) and picks the row with that description.</summary>
    protected void Pesquisar<T>(IRenderedComponent<T> tela, string rotulo, string descricao) where T : IComponent
    {
        Campo(tela, rotulo).QuerySelector(".mud-input-adornment button")!.Click();
        static bool Linha(IElement r, string d) => r.Children.Length > 1 && r.Children[1].TextContent.Trim() == d;
        dialogos.WaitForAssertion(() => Assert.Contains(dialogos.FindAll("tbody tr"), r => Linha(r, descricao)));
        dialogos.FindAll("tbody tr").First(r => Linha(r, descricao)).QuerySelector("button")!.Click();
    }

    /// <summary>Opens a MudSelect and clicks the option.</summary>
    protected void Escolher<T>(IRenderedComponent<T> tela, string rotulo, string opcao) where T : IComponent
    {
        Campo(tela, rotulo).QuerySelector(".mud-select-input, .mud-input-slot")!.MouseDown();
        popovers.WaitForAssertion(() => Assert.Contains(popovers.FindAll(".mud-list-item"), i => i.TextContent.Trim() == opcao));
        popovers.FindAll(".mud-list-item").First(i => i.TextContent.Trim() == opcao).Click();
    }

    /// <summary>Sets a date picker's date as its calendar does when a day is clicked.</summary>
    protected static void Data(IRenderedComponent<IComponent> tela, string rotulo, DateTime data)
    {
        var picker = tela.FindComponents<MudDatePicker>().First(p => p.Instance.Label == rotulo);
        picker.InvokeAsync(() => picker.Instance.GoToDate(data)).GetAwaiter().GetResult();
    }

    protected void ClicarNoDialogo(string texto)
    {
        dialogos.WaitForAssertion(() => Assert.Contains(dialogos.FindAll("button"), b => b.TextContent.Trim() == texto));
        dialogos.FindAll("button").First(b => b.TextContent.Trim() == texto).Click();
    }

    protected void Aviso(string mensagem) =>
        avisos.WaitForAssertion(() => Assert.True(avisos.Markup.Contains(mensagem), avisos.Find("div").TextContent), TimeSpan.FromSeconds(2));

    /// <summary>The files handed to downloadFile(fileName, mimeType, base64), decoded.</summary>
    protected List<(string Nome, byte[] Conteudo)> Downloads() =>
        ctx.JSInterop.Invocations.Where(i => i.Identifier == "downloadFile")
            .Select(i => ((string)i.Arguments[0]!, Convert.FromBase64String((string)i.Arguments[2]!))).ToList();

    /// <summary>Clicks the CSV and PDF buttons and returns the CSV's lines and the PDF's text.</summary>
    protected (string[] Csv, string Pdf) GerarCsvEPdf<T>(IRenderedComponent<T> tela, string botaoCsv = "Gerar CSV") where T : IComponent
    {
        var antes = Downloads().Count;
        Clicar(tela, botaoCsv);
        tela.WaitForAssertion(() => Assert.Equal(antes + 1, Downloads().Count));
        Clicar(tela, "Gerar PDF");
        tela.WaitForAssertion(() => Assert.Equal(antes + 2, Downloads().Count));
        var novos = Downloads().Skip(antes).ToList();
        var csv = Encoding.UTF8.GetString(novos.Single(d => d.Nome.EndsWith(".csv")).Conteudo)
            .Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        using var pdf = PdfDocument.Open(novos.Single(d => d.Nome.EndsWith(".pdf")).Conteudo);
        return (csv, string.Join("\n", pdf.GetPages().Select(p => p.Text)));
    }
}
