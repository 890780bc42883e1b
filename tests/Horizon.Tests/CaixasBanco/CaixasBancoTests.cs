/*
 * Drives the reconciliation, balance-query, account-statement and cash-book pages through bUnit,
 * and checks what they show and export against a fixed set of movements. The base class TelaTestes
 * creates one BunitContext per test instance and registers the program's services. It adds the
 * bank account with an opening balance of 1,000 and renders MudBlazor's popover, dialog and
 * snackbar providers, which the gesture helpers later search for dialogs, options and messages.
 * The derived constructor runs after the base constructor, so the account already exists when
 * Movimento looks it up. Reports are taken from the downloadFile JS interop calls, decoded from
 * base64, and read as CSV lines or as PDF page text.
 */
using System.Globalization;
using System.Text;
using AngleSharp.Dom;
using Bunit;
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Application.Services.CaixasBanco;
using Horizon.Blazor.Components.Pages.CaixasBanco;
using Horizon.Blazor.Components.Pages.CaixasBanco.Relatorios;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Infra.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using UglyToad.PdfPig;

namespace Horizon.Tests.CaixasBanco;

/// <summary>
/// The screens /conciliacao, /consultasaldos and the /relatorioextratoconta and /relatoriolivrocaixa
/// reports, used as a user would, and the balance rule they rest on. Each test has, on the bank
/// account 55501 (opening 1,000.00): +50 on 20/02/2026, +300 on 05/03, -100 on 10/03 and +1,000 on
/// 10/04/2026; on the cash account 0001: -40 on 06/03/2026.
/// </summary>
public class CaixasBancoTests : TelaTestes
{
    /// <summary>
    /// Marco and Abril bound the period from 01/03 to 01/04. BCO-ANT (20/02) therefore falls before
    /// it and BCO-ABR (10/04) after it.
    /// </summary>
    private static readonly DateTime Marco = new(2026, 3, 1);
    private static readonly DateTime Abril = new(2026, 4, 1);

    /// <summary>
    /// The base constructor has already added the bank account, so ContasBanco.Single() finds
    /// exactly one. BCO-300 carries an observation with a semicolon and a line break, which the
    /// statement test uses to check CSV field quoting.
    /// </summary>
    public CaixasBancoTests()
    {
        Movimento("BCO-ANT", new(2026, 2, 20), "Entrada", 50m, banco: true);
        Movimento("BCO-300", new(2026, 3, 5), "Entrada", 300m, banco: true, "Aporte; sócio\nmarço");
        Movimento("BCO-100", new(2026, 3, 10), "Saída", 100m, banco: true);
        Movimento("BCO-ABR", new(2026, 4, 10), "Entrada", 1000m, banco: true);
        Movimento("CX-40", new(2026, 3, 6), "Saída", 40m, banco: false);
    }

    [Fact]
    public void Movimento_e_conciliado_e_desconciliado_e_sem_conta_e_recusado()
    {
        // The first click, made before any account is chosen, must only produce the warning.
        var tela = ctx.Render<ConciliacaoPage>();
        Clicar(tela, "Consultar Extrato");
        Aviso("Selecione uma Conta Banco ou Conta Caixa para conciliar.");

        Pesquisar(tela, "Titularidade", Titular);
        Pesquisar(tela, "Banco", "Centro");
        Data(tela, "Data (Início)", Marco);
        Data(tela, "Data (Fim)", Abril);
        Clicar(tela, "Consultar Extrato");

        // Only BCO-300 and BCO-100 fall inside 01/03–01/04 on the bank account. CX-40 belongs to
        // the cash account, which is not chosen.
        tela.WaitForAssertion(() => Assert.Equal(2, tela.FindAll("tbody tr").Count));
        Assert.Contains(Real(1050m), tela.Markup); // saldo anterior: 1,000 + 50
        Assert.Contains(Real(1250m), tela.Markup); // saldo final
        var linhas = tela.FindAll("tbody tr");
        // Running balance: 1,050 + 300 = 1,350 after 05/03, then 1,350 − 100 = 1,250 after 10/03.
        // The second figure is also the final balance.
        Assert.Contains(Real(1350m), linhas[0].TextContent);
        Assert.Contains(Real(1250m), linhas[1].TextContent);

        // Row 0 is BCO-300, the earlier movement. The stored record is then checked for its value
        // of 300 and its date of 05/03.
        tela.Agir(() => tela.FindAll("tbody tr")[0].QuerySelector("input[type=checkbox]")!.Change(true));
        Clicar(tela, "Confirmar Selecionados");
        Aviso("1 lançamento(s) conciliado(s) com sucesso!");
        var conciliado = Ler(db => db.LancamentosConciliados.Single());
        Assert.Equal((300m, new DateTime(2026, 3, 5)), (conciliado.Valor, conciliado.DataMovimentacao));

        // Row 0 is queried afresh after the render and ticked again, so the desconciliar action
        // receives the movement that was just reconciled, and the table of reconciled records ends
        // empty.
        tela.Agir(() => tela.FindAll("tbody tr")[0].QuerySelector("input[type=checkbox]")!.Change(true));
        Clicar(tela, "Desconciliar Selecionados");
        Aviso("1 lançamento(s) desconciliado(s).");
        Assert.Empty(Ler(db => db.LancamentosConciliados.ToList()));
    }

    [Fact]
    public async Task Saldos_sao_consultados_por_conta_na_data()
    {
        // Reconciling BCO-300 first makes the reconciled column differ from the unreconciled one.
        await ConciliarAsync("BCO-300");
        var tela = ctx.Render<ConsultaSaldosPage>();
        Pesquisar(tela, "Titularidade", Titular);
        Data(tela, "Data Referência", new DateTime(2026, 3, 31));
        Clicar(tela, "Consultar");

        // Three rows come back for the holder. The test picks two of them by the account number in
        // the first cell.
        tela.WaitForAssertion(() => Assert.Equal(3, tela.FindAll("tbody tr").Count));
        var banco = tela.FindAll("tbody tr").Single(r => r.Children[0].TextContent == NumeroContaBanco).Children;
        Assert.Equal("Conta Banco", banco[2].TextContent);
        Assert.Equal((1250m).ToString("C2"), banco[3].TextContent);  // não conciliado
        Assert.Equal((1300m).ToString("C2"), banco[4].TextContent);  // conciliado: 1,000 + 300
        // Deviation: 1,250 − 1,300 = −50. The cell's surrounding whitespace is trimmed before
        // comparing.
        Assert.Equal((-50m).ToString("C2"), banco[5].TextContent.Trim());
        var caixa = tela.FindAll("tbody tr").Single(r => r.Children[0].TextContent == "0001").Children;
        // The only cash movement is the 40 paid out on 06/03. With the balance rule, that means
        // the cash account is at −40 on 31/03.
        Assert.Equal((-40m).ToString("C2"), caixa[3].TextContent);
        // The cash account has no bank, so its second column shows "-".
        Assert.Equal("-", caixa[1].TextContent);
    }

    [Fact]
    public async Task Extrato_da_conta_traz_so_os_seus_movimentos_do_periodo_ou_so_os_conciliados()
    {
        await ConciliarAsync("BCO-300");
        var tela = ctx.Render<RelatorioExtratoContaPage>();
        // The bank account is found in the search dialog by its agency name, "Centro".
        Pesquisar(tela, "Conta Banco", "Centro");
        Data(tela, "Data Inicial", Marco);
        Data(tela, "Data Final", Abril);
        var (csv, pdf) = GerarCsvEPdf(tela);
        // The observation's semicolon and line break stay inside its own field.
        Assert.Equal(9, csv.Single(l => l.Contains("BCO-300")).Split(';').Length);
        // BCO-100 is unreconciled yet listed, so without the filter every movement of the period
        // appears.
        Assert.Contains(csv, l => l.Contains("BCO-100"));
        Assert.Contains("BCO-100", pdf);
        // Movements outside the period, or on another account, appear in neither the CSV nor the
        // PDF.
        foreach (var numero in new[] { "BCO-ANT", "BCO-ABR", "CX-40" })
            Assert.DoesNotContain(numero, string.Join("\n", csv) + pdf);

        // With "Somente Conciliados" ticked, only BCO-300, reconciled before rendering, remains.
        tela.Agir(() => Campo(tela, "Somente Conciliados").QuerySelector("input")!.Change(true));
        (csv, pdf) = GerarCsvEPdf(tela);
        Assert.Contains(csv, l => l.Contains("BCO-300"));
        Assert.Contains("BCO-300", pdf);
        Assert.DoesNotContain("BCO-100", string.Join("\n", csv) + pdf);
    }

    [Fact]
    public void Livro_caixa_traz_so_a_conta_escolhida_e_sem_conta_e_recusado()
    {
        var tela = ctx.Render<RelatorioLivroCaixa>();
        Clicar(tela, "Gerar PDF");
        Aviso("Selecione uma Conta Banco ou Conta Caixa.");

        // The cash account is picked by its description "Conta Caixa". Its only movement in the
        // period is CX-40.
        Pesquisar(tela, "Conta Caixa", "Conta Caixa");
        Data(tela, "Data Início", Marco);
        Data(tela, "Data Fim", Abril);
        var (csv, pdf) = GerarCsvEPdf(tela);
        Assert.Contains(csv, l => l.Contains("CX-40"));
        Assert.Contains("CX-40", pdf);
        // No bank document number appears in either file, so the bank's movements stay out of the
        // cash book.
        Assert.DoesNotContain("BCO-", string.Join("\n", csv) + pdf);
    }

    [Fact]
    public async Task Saldo_e_o_inicial_mais_entradas_menos_saidas_ate_a_data()
    {
        var saldos = ctx.Services.GetRequiredService<ConsultaSaldosService>();
        // Queries the single bank account on the given date and returns its one row.
        async Task<ItemConsultaSaldosDto> Banco(DateTime data) =>
            (await saldos.ConsultarAsync(new FiltroConsultaSaldosDto { ContaBancoId = Ler(db => db.ContasBanco.Single().Id), DataReferencia = data })).Contas.Single();

        // Nothing before the first entry; each date adds what came in and takes what went out up to it.
        Assert.Equal(1000m, (await Banco(new DateTime(2026, 2, 1))).SaldoNaoConciliado);
        // 1,000 + 50 from 20/02.
        Assert.Equal(1050m, (await Banco(new DateTime(2026, 3, 4))).SaldoNaoConciliado);
        // The reference date is inclusive: the +300 of 05/03 counts on 05/03 itself, giving 1,350.
        Assert.Equal(1350m, (await Banco(new DateTime(2026, 3, 5))).SaldoNaoConciliado);
        // The −100 of 10/03 gives 1,250.
        Assert.Equal(1250m, (await Banco(new DateTime(2026, 4, 9))).SaldoNaoConciliado);
        // The +1,000 of 10/04 gives 2,250.
        Assert.Equal(2250m, (await Banco(new DateTime(2026, 4, 10))).SaldoNaoConciliado);

        // A transfer out of the bank into the cash account moves both.
        var transferencias = ctx.Services.GetRequiredService<TransferenciaContaService>();
        int titular = Ler(db => db.Titularidades.First(t => t.Nome == Titular).Id), documento = Ler(db => db.Documentos.First(d => d.Nome == "Recibo").Id);
        int plano = Ler(db => db.PlanosFinanceiros.First(p => p.Descricao == "Taxas Federais").Id), centro = Ler(db => db.CentroCustos.First().Id);
        // The arguments come as the origin side (holder, document, plan, centre, cash 0, bank id)
        // followed by the destination side (same holder, document, plan and centre, the cash
        // account, bank 0). This is the same cash-then-bank order that Movimento uses.
        await transferencias.SalvarAsync(new SalvarTransferenciaCommand(0, new DateTime(2026, 3, 20), 200m, "Reforço",
            titular, documento, plano, centro, 0, Ler(db => db.ContasBanco.Single().Id), titular, documento, plano, centro, Caixa(), 0));
        // On 31/03 the bank holds 1,250 − 200 = 1,050.
        Assert.Equal(1050m, (await Banco(new DateTime(2026, 3, 31))).SaldoNaoConciliado);
        var caixa = (await saldos.ConsultarAsync(new FiltroConsultaSaldosDto { ContaCaixaId = Caixa(), DataReferencia = new DateTime(2026, 3, 31) })).Contas.Single();
        // On 31/03 the cash account holds −40 + 200 = 160.
        Assert.Equal(160m, caixa.SaldoNaoConciliado);

        // The reconciled balance counts only what was reconciled; the gap is the deviation.
        await ConciliarAsync("BCO-100");
        var conciliado = await Banco(new DateTime(2026, 3, 31));
        // This test reconciles only BCO-100, so the reconciled balance is 1,000 − 100 = 900. The
        // deviation is 1,050 − 900 = 150.
        Assert.Equal((900m, 150m), (conciliado.SaldoConciliado, conciliado.Desvio));
    }

    /// <summary>
    /// Saves one movement through MovimentacaoFinanceiraService. Entries use the "Receita de
    /// Aplicação" plan and exits use "Taxas Federais". The whole value is given to one cost centre
    /// and one plan at 100%. A bank movement passes 0 as the cash id, and a cash movement passes 0
    /// as the bank id. The save is awaited synchronously because the constructor cannot await.
    /// </summary>
    private void Movimento(string numero, DateTime data, string tipo, decimal valor, bool banco, string? observacao = null)
    {
        int titular = Ler(db => db.Titularidades.First(t => t.Nome == Titular).Id);
        int plano = Ler(db => db.PlanosFinanceiros.First(p => p.Descricao == (tipo == "Entrada" ? "Receita de Aplicação" : "Taxas Federais")).Id);
        int centro = Ler(db => db.CentroCustos.First().Id);
        ctx.Services.GetRequiredService<MovimentacaoFinanceiraService>().SalvarAsync(new(
            0, 0, titular, Ler(db => db.Documentos.First(d => d.Nome == "Recibo").Id), numero, data, tipo, valor,
            banco ? 0 : Caixa(), banco ? Ler(db => db.ContasBanco.Single().Id) : 0, observacao,
            [new(0, 0, centro, 100m, valor)], [new(0, 0, plano, 100m, valor)])).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Id of the cash account numbered 0001.
    /// </summary>
    private int Caixa() => Ler(db => db.ContasCaixas.First(c => c.NumeroConta == "0001").Id);

    /// <summary>
    /// Builds the March statement of the bank account, keeps only the items whose OrigemId is the
    /// movement with that document number, and reconciles them dated 02/04/2026.
    /// </summary>
    private async Task ConciliarAsync(string numero)
    {
        var servico = ctx.Services.GetRequiredService<ConciliacaoService>();
        var filtro = new FiltroConciliacao { ContaBancoId = Ler(db => db.ContasBanco.Single().Id), DataInicio = Marco, DataFim = Abril };
        var movimento = Ler(db => db.MovimentacoesFinanceiras.Single(m => m.NumeroDocumento == numero).Id);
        var itens = (await servico.ObterExtratoAsync(filtro)).Itens.Where(i => i.OrigemId == movimento).ToList();
        await servico.ConciliarAsync(itens, new DateTime(2026, 4, 2), filtro);
    }

    /// <summary>
    /// Formats in the pt-BR currency the screens display, whatever the culture of the machine
    /// running the tests.
    /// </summary>
    private static string Real(decimal valor) => valor.ToString("C2", new CultureInfo("pt-BR"));
}

/// <summary>
/// Shared setup of the caixas/cartões/fluxo screen tests: the seeded services, one bank
/// account of the seeded holder (opening balance 1,000.00) and MudBlazor's providers, with the
/// gestures a user makes on those screens.
/// </summary>
public abstract class TelaTestes : IAsyncLifetime
{
    protected const string Titular = "Titular Padrão";
    protected const string NumeroContaBanco = "55501";

    /// <summary>
    /// Each test instance gets its own bUnit context, services and database.
    /// </summary>
    protected readonly BunitContext ctx = new();
    protected readonly IDbContextFactory<AppDbContext> fabrica;
    /// <summary>
    /// The dialog, snackbar and popover providers are rendered outside the page, so dialogs,
    /// messages and options are searched for in these providers.
    /// </summary>
    private readonly IRenderedComponent<MudDialogProvider> dialogos;
    private readonly IRenderedComponent<MudSnackbarProvider> avisos;
    private readonly IRenderedComponent<MudPopoverProvider> popovers;

    protected TelaTestes()
    {
        // Loose mode answers unplanned JS calls with defaults and records them, and Downloads
        // reads those records.
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        HorizonTestServices.Registrar(ctx.Services);
        fabrica = ctx.Services.Fabrica();
        using (var db = fabrica.CreateDbContext())
        {
            // The only bank account in these tests: bank code 001, the seeded holder, and a
            // current balance equal to the opening 1,000.
            db.ContasBanco.Add(new ContaBanco
            {
                BancoId = db.Bancos.First(b => b.Codigo == "001").Id,
                TitularidadeId = db.Titularidades.First(t => t.Nome == Titular).Id,
                Agencia = "1234", NomeAgencia = "Centro", NumeroConta = NumeroContaBanco,
                SaldoInicial = 1000m, SaldoAtual = 1000m, Ativo = true
            });
            db.SaveChanges();
        }
        // The providers are rendered before any page, so dialogs and messages opened by a page
        // have a provider to appear in.
        popovers = ctx.Render<MudPopoverProvider>();
        dialogos = ctx.Render<MudDialogProvider>();
        avisos = ctx.Render<MudSnackbarProvider>();
    }

    /// <summary>
    /// Nothing to prepare asynchronously; the constructor does all the setup.
    /// </summary>
    public Task InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services only dispose asynchronously.
    public Task DisposeAsync() => ctx.DisposeAsync().AsTask();

    /// <summary>
    /// Each query uses a new context, so it sees what the services saved rather than entities
    /// already tracked by another context.
    /// </summary>
    protected T Ler<T>(Func<AppDbContext, T> consulta)
    {
        using var db = fabrica.CreateDbContext();
        return consulta(db);
    }

    /// <summary>
    /// A field without a label yields "", so it never matches a non-empty label.
    /// </summary>
    private static string Rotulo(IElement campo) => campo.QuerySelector("label")?.TextContent.Trim() ?? "";

    /// <summary>
    /// Returns the first input control whose label text equals rotulo, and throws if none matches.
    /// </summary>
    protected static IElement Campo<T>(IRenderedComponent<T> tela, string rotulo) where T : IComponent =>
        tela.FindAll(".mud-input-control").First(c => Rotulo(c) == rotulo);

    protected static void Digitar<T>(IRenderedComponent<T> tela, string rotulo, string valor) where T : IComponent
    {
        // The field is looked up again for the blur, because the change re-renders the page.
        tela.Agir(() => Campo(tela, rotulo).QuerySelector("input, textarea")!.Change(valor));
        tela.Agir(() => Campo(tela, rotulo).QuerySelector("input, textarea")!.Blur());
    }

    /// <summary>
    /// Clicks the first button whose trimmed text equals texto exactly.
    /// </summary>
    protected static void Clicar<T>(IRenderedComponent<T> tela, string texto) where T : IComponent =>
        tela.Agir(() => tela.FindAll("button").First(b => b.TextContent.Trim() == texto).Click());

    /// <summary>Clicks a form's submit button: bunit submits the form it belongs to.</summary>
    protected static void Enviar<T>(IRenderedComponent<T> tela, string texto) where T : IComponent =>
        tela.Agir(() => tela.FindAll("button").First(b => b.TextContent.Trim() == texto).Closest("form")!.Submit());

    /// <summary>Opens the field's search (its magnifier) and picks the row with that description.</summary>
    protected void Pesquisar<T>(IRenderedComponent<T> tela, string rotulo, string descricao) where T : IComponent
    {
        // Opens the search dialog through the button in the field's adornment. A row matches when
        // its second cell holds the description. The method waits until the dialog lists that row,
        // then clicks the row's first button.
        tela.Agir(() => Campo(tela, rotulo).QuerySelector(".mud-input-adornment button")!.Click());
        static bool Linha(IElement r, string d) => r.Children.Length > 1 && r.Children[1].TextContent.Trim() == d;
        dialogos.WaitForAssertion(() => Assert.Contains(dialogos.FindAll("tbody tr"), r => Linha(r, descricao)));
        dialogos.Agir(() => dialogos.FindAll("tbody tr").First(r => Linha(r, descricao)).QuerySelector("button")!.Click());
    }

    /// <summary>Opens a MudSelect and clicks the option.</summary>
    protected void Escolher<T>(IRenderedComponent<T> tela, string rotulo, string opcao) where T : IComponent
    {
        // MouseDown opens the select, and its options appear in the popover provider rather than
        // in the page.
        tela.Agir(() => Campo(tela, rotulo).QuerySelector(".mud-select-input, .mud-input-slot")!.MouseDown());
        popovers.WaitForAssertion(() => Assert.Contains(popovers.FindAll(".mud-list-item"), i => i.TextContent.Trim() == opcao));
        popovers.Agir(() => popovers.FindAll(".mud-list-item").First(i => i.TextContent.Trim() == opcao).Click());
    }

    /// <summary>Sets a date picker's date as its calendar does when a day is clicked.</summary>
    protected static void Data(IRenderedComponent<IComponent> tela, string rotulo, DateTime data)
    {
        // Finds the picker by its label and runs GoToDate on the renderer's dispatcher, blocking
        // until it completes.
        var picker = tela.FindComponents<MudDatePicker>().First(p => p.Instance.Label == rotulo);
        picker.InvokeAsync(() => picker.Instance.GoToDate(data)).GetAwaiter().GetResult();
    }

    protected void ClicarNoDialogo(string texto)
    {
        dialogos.WaitForAssertion(() => Assert.Contains(dialogos.FindAll("button"), b => b.TextContent.Trim() == texto));
        dialogos.Agir(() => dialogos.FindAll("button").First(b => b.TextContent.Trim() == texto).Click());
    }

    /// <summary>
    /// On failure, the text of the snackbar's first div is reported.
    /// </summary>
    protected void Aviso(string mensagem) =>
        avisos.WaitForAssertion(() => Assert.True(avisos.Markup.Contains(mensagem), avisos.Find("div").TextContent));

    /// <summary>The files handed to downloadFile(fileName, mimeType, base64), decoded.</summary>
    protected List<(string Nome, byte[] Conteudo)> Downloads() =>
        ctx.JSInterop.Invocations.Where(i => i.Identifier == "downloadFile")
            .Select(i => ((string)i.Arguments[0]!, Convert.FromBase64String((string)i.Arguments[2]!))).ToList();

    /// <summary>Clicks the CSV and PDF buttons and returns the CSV's lines and the PDF's text.</summary>
    protected (string[] Csv, string Pdf) GerarCsvEPdf<T>(IRenderedComponent<T> tela, string botaoCsv = "Gerar CSV") where T : IComponent
    {
        // Downloads from earlier clicks are counted first, so only the two new files are read.
        var antes = Downloads().Count;
        Clicar(tela, botaoCsv);
        tela.WaitForAssertion(() => Assert.Equal(antes + 1, Downloads().Count));
        Clicar(tela, "Gerar PDF");
        tela.WaitForAssertion(() => Assert.Equal(antes + 2, Downloads().Count));
        var novos = Downloads().Skip(antes).ToList();
        // Split on '\n' with trimming, so a trailing '\r' and empty lines are dropped.
        var csv = Encoding.UTF8.GetString(novos.Single(d => d.Nome.EndsWith(".csv")).Conteudo)
            .Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        // PdfPig opens the PDF bytes, and the text of all pages is joined with line breaks.
        using var pdf = PdfDocument.Open(novos.Single(d => d.Nome.EndsWith(".pdf")).Conteudo);
        return (csv, string.Join("\n", pdf.GetPages().Select(p => p.Text)));
    }
}
