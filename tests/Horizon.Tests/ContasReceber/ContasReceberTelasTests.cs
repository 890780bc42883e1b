/*
 * Drives the contas a receber Blazor pages through bUnit the way a user would. Each test renders
 * one page, fills fields found by their label, and clicks buttons found by their text. It waits
 * for MudBlazor snackbar notices, then opens a fresh context from the factory to check the stored
 * values. The base class ReceberPaginaTeste gives each test instance its own BunitContext with the
 * program's services and a seeded scenario. It also renders the popover, dialog and snackbar
 * providers, because search dialogs, select lists and notices appear there and not in the page's
 * own markup.
 */
using AngleSharp.Dom;
using Bunit;
using Horizon.Application.Services.ContasReceber;
using Horizon.Blazor.Components.Pages.ContasReceber;
using Horizon.Domain.Enuns;
using Horizon.Infra.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace Horizon.Tests.ContasReceber;

/// <summary>
/// Contas a receber: each screen used as a user would.
/// </summary>
public class ContasReceberTelasTests : ReceberPaginaTeste
{
    /// <summary>
    /// Creates a title worth 300, takes a general discount of 50 off it, and splits the rest into 2
    /// instalments, checking both the screen and the stored rows.
    /// </summary>
    [Fact]
    public void Titulo_com_desconto_e_rateios_e_lancado_em_duas_parcelas()
    {
        var tela = ctx.Render<ContasReceberPage>();
        Clicar(tela, "Novo Título");
        // Submitting the empty form first checks the notice listing the required searches before
        // any field is filled.
        tela.Agir(() => tela.Find("form").Submit());
        Aviso("Selecione o Documento, Cliente e Titularidade obrigatórios.");

        Pesquisar(tela, "Documento", "Recibo");
        Digitar(tela, "Nº Documento", "NF-777");
        Pesquisar(tela, "Cliente", "Cliente Padrão");
        Pesquisar(tela, "Titularidade", "Titular Padrão");
        Digitar(tela, "Valor Bruto", "300");
        Digitar(tela, "Nº de Parcelas", "2");
        // Adding the retention row brings in a second "Plano Financeiro" and "Valor (R$)" field,
        // which is why the later rateio fields use indexes 1 and 2.
        Clicar(tela, "Adicionar Retenção");
        Escolher(tela, "Tipo", "Desconto Geral");
        Pesquisar(tela, "Plano Financeiro", "Descontos");
        Digitar(tela, "Valor (R$)", "50");
        // Two buttons share this text; index 0 and index 1 are separate rateio sections, here the
        // financial-plan one and the cost-centre one.
        Clicar(tela, "Adicionar Rateio", 0);
        Pesquisar(tela, "Plano Financeiro", "Venda de Produtos", indice: 1);
        Digitar(tela, "Valor (R$)", "300", indice: 1);
        Clicar(tela, "Adicionar Rateio", 1);
        Pesquisar(tela, "Centro de Custo", "Centro de Custo Padrão");
        Digitar(tela, "Valor (R$)", "300", indice: 2);
        // Net amount shown: 300 gross minus the 50 discount gives 250, formatted with the test
        // culture's currency pattern like the page.
        Assert.Contains($"- {50m:C2}", tela.Markup);
        Assert.Contains(250m.ToString("C2"), tela.Markup);
        tela.Agir(() => tela.Find("form").Submit());

        Aviso("Título criado e parcelas geradas!");
        // The new document number appearing in the list shows that the page reloaded after saving.
        tela.WaitForAssertion(() => Assert.Contains("NF-777", tela.Find("tbody").TextContent));
        Clicar(tela, "Parcelas");
        tela.WaitForAssertion(() => Assert.Contains("Gerenciador de Parcelas - Título 000001", tela.Markup));
        // 250 net split into 2 gives 2 rows of 125 each, checked against the database below.
        Assert.Equal(2, tela.FindAll("tbody tr").Count);
        Assert.Contains("(OK)", tela.Markup);

        using var db = fabrica.CreateDbContext();
        // Single holds because the seeded scenario starts with no receivable titles.
        var titulo = db.TitulosReceber.Include(t => t.Parcelas).Include(t => t.Retencoes).Single();
        Assert.Equal((300m, 50m, 250m, "NF-777"), (titulo.ValorBruto, titulo.ValorDescontos, titulo.ValorLiquido, titulo.NumeroDocumento));
        Assert.Equal(new[] { 125m, 125m }, titulo.Parcelas.OrderBy(p => p.NumeroParcela).Select(p => p.ValorParcela));
        Assert.Equal("Desconto", Assert.Single(titulo.Retencoes).Tipo);
    }

    [Fact]
    public async Task Parcela_escolhida_e_recebida_na_conta_caixa_e_a_outra_fica_em_aberto()
    {
        // The title is created through the scenario helper, so this test exercises only the baixa
        // page: 250 split into 2 instalments of 125.
        await ReceberCenario.CriarTituloAsync(ctx.Services, dados, 250m, parcelas: 2);
        var tela = ctx.Render<BaixaTituloReceberPage>();
        Clicar(tela, "Consultar Parcelas");
        tela.WaitForAssertion(() => Assert.Equal(2, tela.FindAll("tbody tr").Count));
        // Ticks the checkbox of the first instalment only, so the heading counts 1 selected.
        tela.Agir(() => tela.FindAll("tbody tr")[0].QuerySelector("input[type=checkbox]")!.Change(true));
        tela.WaitForAssertion(() => Assert.Contains("3. Efetuar Baixa (1 selecionadas)", tela.Markup));

        // The first confirmation has no source account chosen, which must give the account notice
        // and record nothing.
        Clicar(tela, "Confirmar Baixa");
        Aviso("Para efetuar um Recebimento, selecione a Conta de Origem (Caixa ou Banco).");
        Escolher(tela, "Conta Origem", "Caixa: Conta Caixa");
        Clicar(tela, "Confirmar Baixa");

        Aviso("Baixa(s) processada(s) com sucesso!");
        // After the baixa only the still-open instalment 2 of 2 stays listed.
        tela.WaitForAssertion(() => Assert.Single(tela.FindAll("tbody tr")));
        Assert.Contains("2 / 2", tela.Find("tbody tr").TextContent);
        // The cash account gains only the 125 received, half of the 250 title.
        Assert.Equal(125m, ReceberCenario.Saldo(ctx.Services, dados.Caixa));
        using var db = fabrica.CreateDbContext();
        Assert.Equal(("Recebimento", 125m), (db.BaixasTitulosReceber.Single().TipoBaixa, db.BaixasTitulosReceber.Single().ValorLiquido));
    }

    [Fact]
    public async Task Consulta_encontra_as_parcelas_do_cliente_e_a_baixa_excluida_reabre_a_parcela()
    {
        var titulo = await ReceberCenario.CriarTituloAsync(ctx.Services, dados, 250m, parcelas: 2);
        // Takes the first instalment from the service's list and settles it directly, so the
        // consultation page opens with one settled and one open instalment.
        var parcela = (await ctx.Services.GetRequiredService<ContasReceberService>().ObterParcelasPorTituloAsync(titulo.Id))[0];
        await ctx.Services.GetRequiredService<BaixaTituloReceberService>()
            .EfetuarBaixaAsync(new([parcela.Id], TipoBaixaReceber.Recebimento, ReceberCenario.Emissao, dados.Caixa, null, ""));

        var tela = ctx.Render<ConsultaTituloReceberPage>();
        // A title number that matches nothing must show the empty-result message.
        Digitar(tela, "Número do Título", "999");
        Clicar(tela, "Realizar Consulta");
        tela.WaitForAssertion(() => Assert.Contains("Nenhum registo atende aos critérios informados.", tela.Markup));

        // Clearing the number leaves the client as the only filter, which finds both instalments
        // of the title.
        Digitar(tela, "Número do Título", "");
        Pesquisar(tela, "Cliente", "Cliente Padrão");
        Clicar(tela, "Realizar Consulta");
        tela.WaitForAssertion(() => Assert.Equal(2, tela.FindAll("tbody tr").Count));
        // Finds a row by its third cell, which shows the instalment as "n / total".
        IElement Parcela(string numero) => tela.FindAll("tbody tr").Single(r => r.Children[2].TextContent.Trim() == numero);
        Assert.Contains("Quitada", Parcela("1 / 2").TextContent);
        Assert.Contains("Aberto", Parcela("2 / 2").TextContent);

        // The "Baixas" button of the settled row opens a dialog listing its settlements.
        tela.Agir(() => Parcela("1 / 2").QuerySelectorAll("button").First(b => b.TextContent.Trim() == "Baixas").Click());
        // The currency text can contain non-breaking spaces, so they are replaced before matching
        // the plain-space amount.
        dialogos.WaitForAssertion(() => Assert.Contains("R$ 125,00", dialogos.Markup.Replace('\u00a0', ' ')));
        // The icon button in the settlement row asks for deletion, which the dialog then confirms.
        dialogos.Agir(() => dialogos.Find("tbody tr button.mud-icon-button").Click());
        ClicarNoDialogo("Sim, Excluir");

        Aviso("Baixa excluída e valores estornados com sucesso!");
        // Deleting the only settlement reopens its instalment, so every row reads Aberto again.
        tela.WaitForAssertion(() => Assert.All(tela.FindAll("tbody tr"), r => Assert.Contains("Aberto", r.TextContent)));
        // The 125 is taken back out of the cash account, leaving it at 0.
        Assert.Equal(0m, ReceberCenario.Saldo(ctx.Services, dados.Caixa));
        using var db = fabrica.CreateDbContext();
        Assert.Empty(db.BaixasTitulosReceber);

        // The chosen client is cleared through the field's adornment.
        tela.Agir(() => Campo(tela, "Cliente").QuerySelector(".mud-input-adornment button")!.Click());
        // An input without a value attribute counts as empty here.
        tela.WaitForAssertion(() => Assert.Equal("", Campo(tela, "Cliente").QuerySelector("input")!.GetAttribute("value") ?? ""));
    }

    [Fact]
    public async Task Credito_de_adiantamento_e_abatido_num_titulo_novo_e_o_saldo_baixa()
    {
        // A 200 title with one instalment is settled as Adiantamento, which leaves the client with
        // a credit of 200 to consume.
        var titulo = await ReceberCenario.CriarTituloAsync(ctx.Services, dados, 200m);
        var parcela = (await ctx.Services.GetRequiredService<ContasReceberService>().ObterParcelasPorTituloAsync(titulo.Id)).Single();
        await ctx.Services.GetRequiredService<BaixaTituloReceberService>()
            .EfetuarBaixaAsync(new([parcela.Id], TipoBaixaReceber.Adiantamento, ReceberCenario.Emissao, dados.Caixa, null, ""));

        var tela = ctx.Render<AbatimentoContasReceberPage>();
        Pesquisar(tela, "Cliente (Origem do Adiantamento)", "Cliente Padrão");
        Clicar(tela, "Consultar Créditos");
        // Texto normalises non-breaking spaces so the formatted amount matches.
        tela.WaitForAssertion(() => Assert.Contains("R$ 200,00", Texto(tela.Find("tbody tr"))));
        Clicar(tela, "Utilizar Crédito");
        tela.WaitForAssertion(() => Assert.Contains("Lançar Título a Receber (Consumo de Adiantamento)", tela.Markup));

        Digitar(tela, "Nº Doc", "NF-ABT");
        // Submitting without a destination client must give the destination notice.
        tela.Agir(() => tela.Find("form").Submit());
        Aviso("Selecione o Cliente de Destino para este abatimento.");
        Pesquisar(tela, "Cliente (Destino do Abatimento)", "Cliente Padrão");
        Pesquisar(tela, "Documento (Tipo)", "Recibo");
        // Consumes 80 of the 200 credit for the new title.
        Digitar(tela, "Valor a Abater (R$)", "80");
        tela.Agir(() => tela.Find("form").Submit());

        Aviso("Título gerado e crédito consumido com sucesso!");
        // The credit row now shows 200 minus 80, which is 120.
        tela.WaitForAssertion(() => Assert.Contains("R$ 120,00", Texto(tela.Find("tbody tr"))));
        using var db = fabrica.CreateDbContext();
        var gerado = db.TitulosReceber.Include(t => t.Parcelas).Single(t => t.NumeroDocumento == "NF-ABT");
        // The generated title is worth the 80 consumed, and its single instalment is already
        // settled by the credit.
        Assert.Equal((80m, true), (gerado.ValorLiquido, gerado.Parcelas.Single().Quitada));
        Assert.Equal(120m, db.ClientesAdiantados.Single().ValorCredito);
    }

    [Fact]
    public async Task Acrescimo_e_desconto_lancados_na_parcela_mudam_o_liquido_atual()
    {
        // One instalment of 100 is the base that the increase and the discount change.
        await ReceberCenario.CriarTituloAsync(ctx.Services, dados, 100m);
        var tela = ctx.Render<AcrescimosDescontosReceberPage>();
        Clicar(tela, "Consultar");
        tela.WaitForAssertion(() => Assert.Contains("000001", tela.Find("tbody tr").TextContent));
        Clicar(tela, "Editar");
        tela.WaitForAssertion(() => Assert.Contains("Registrar Lançamento", tela.Markup));

        // Registering with neither amount filled must be refused with a notice.
        Clicar(tela, "Registrar Lançamento");
        Aviso("Informe um valor de acréscimo ou de desconto.");
        // An increase of 10 raises the instalment's current net from 100 to 110.
        Pesquisar(tela, "Plano Financeiro do Acréscimo", "Juros Mora");
        Digitar(tela, "Valor do Acréscimo (R$)", "10");
        Clicar(tela, "Registrar Lançamento");
        Aviso("Lançamento registrado com sucesso!");
        // A discount of 30 then lowers it from 110 to 80.
        Pesquisar(tela, "Plano Financeiro do Desconto", "Descontos");
        Digitar(tela, "Valor do Desconto (R$)", "30");
        Clicar(tela, "Registrar Lançamento");

        // Each entry is one history row, with the current net after it in the sixth cell: row 0
        // shows 110 and row 1 shows 80.
        tela.WaitForAssertion(() => Assert.Equal(2, tela.FindAll("tbody tr").Count));
        Assert.EndsWith("110,00", Texto(tela.FindAll("tbody tr")[0].Children[5]));
        Assert.EndsWith("80,00", Texto(tela.FindAll("tbody tr")[1].Children[5]));
        Clicar(tela, "Voltar");
        // Back on the list, the instalment shows the new net of 80.
        tela.WaitForAssertion(() => Assert.Contains("80,00", tela.Find("tbody tr").TextContent));
        using var db = fabrica.CreateDbContext();
        var parcela = db.ParcelasTitulosReceber.Single();
        // The increase and the discount are stored apart from the current net: 100 plus 10 minus
        // 30 gives 80.
        Assert.Equal((10m, 30m, 80m), (parcela.ValorAcrescimoIncremental, parcela.ValorDescontoIncremental, parcela.ValorLiquidoAtual));
    }

    [Fact]
    public async Task Forma_de_recebimento_associada_a_parcela_deixa_a_de_pendente()
    {
        // One instalment of 150, which starts with no way of receipt and so reads Pendente.
        await ReceberCenario.CriarTituloAsync(ctx.Services, dados, 150m);
        var tela = ctx.Render<AssociacaoFormaRecebimentoPage>();
        Clicar(tela, "Consultar");
        tela.WaitForAssertion(() => Assert.Contains("Pendente", tela.Find("tbody tr").TextContent));
        Clicar(tela, "Associar");
        tela.WaitForAssertion(() => Assert.Contains("Salvar Forma de Recebimento", tela.Markup));

        // PIX is offered first, and the client has no key to fill in.
        Clicar(tela, "Salvar Forma de Recebimento");
        Aviso("Informe a chave PIX.");
        // Switching to cash needs no extra field, so the second save goes through.
        Escolher(tela, "Forma de Recebimento", "Dinheiro");
        Clicar(tela, "Salvar Forma de Recebimento");

        Aviso("Forma de recebimento salva com sucesso!");
        tela.WaitForAssertion(() => Assert.Contains("Associada", tela.Find("tbody tr").TextContent));
        Assert.Contains("Dinheiro", tela.Find("tbody tr").TextContent);
        using var db = fabrica.CreateDbContext();
        var forma = db.FormasRecebimentoParcelasReceber.Single();
        // One cash form covers the whole instalment: 150 at 100 percent.
        Assert.Equal((TipoForma.Dinheiro, 150m, 100m), (forma.Tipo, forma.Valor, forma.Percentual));
    }
}

/// <summary>
/// What the contas a receber screen and report tests share: the program's services on a seeded
/// database with the holder's ABT-/CNC- accounts, MudBlazor's providers, and how a user fills a page.
/// </summary>
public abstract class ReceberPaginaTeste : IAsyncLifetime
{
    /// <summary>
    /// One bUnit context per test instance; it holds the services, the JS interop and every
    /// rendered component.
    /// </summary>
    protected readonly BunitContext ctx = new();
    protected readonly IDbContextFactory<AppDbContext> fabrica;
    protected readonly ReceberCenario.Dados dados;
    protected readonly IRenderedComponent<MudPopoverProvider> popovers;
    protected readonly IRenderedComponent<MudDialogProvider> dialogos;
    protected readonly IRenderedComponent<MudSnackbarProvider> avisos;

    /// <summary>
    /// The order matters: services are registered before anything is rendered, because bUnit locks
    /// the service collection at the first render. The factory and the seeded scenario read those
    /// services, and the providers come last.
    /// </summary>
    protected ReceberPaginaTeste()
    {
        // Loose mode answers JS calls that have no setup with default results instead of failing
        // the render, and it records them for Downloads.
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        HorizonTestServices.Registrar(ctx.Services);
        fabrica = ctx.Services.Fabrica();
        dados = ReceberCenario.Preparar(ctx.Services);
        popovers = ctx.Render<MudPopoverProvider>();
        dialogos = ctx.Render<MudDialogProvider>();
        avisos = ctx.Render<MudSnackbarProvider>();
    }

    /// <summary>
    /// No async setup is needed; the constructor already prepared everything.
    /// </summary>
    public Task InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services only dispose asynchronously.
    public Task DisposeAsync() => ctx.DisposeAsync().AsTask();

    /// <summary>
    /// A field without a label gets an empty string, so it never matches a label being searched
    /// for.
    /// </summary>
    private static string Rotulo(IElement campo) => campo.QuerySelector("label")?.TextContent.Trim() ?? "";

    /// <summary>
    /// Fields are matched by their exact trimmed label; indice picks among repeated labels, and
    /// ElementAt throws when there are fewer fields than that.
    /// </summary>
    protected static IElement Campo<T>(IRenderedComponent<T> tela, string rotulo, int indice = 0) where T : IComponent =>
        tela.FindAll(".mud-input-control").Where(c => Rotulo(c) == rotulo).ElementAt(indice);

    /// <summary>
    /// The value is changed and the field is then blurred, so components that react to either event
    /// see the typed value.
    /// </summary>
    protected static void Digitar<T>(IRenderedComponent<T> tela, string rotulo, string valor, int indice = 0) where T : IComponent
    {
        // The field is looked up again in each action, because a re-render can replace the element
        // found before.
        tela.Agir(() => Campo(tela, rotulo, indice).QuerySelector("input, textarea")!.Change(valor));
        tela.Agir(() => Campo(tela, rotulo, indice).QuerySelector("input, textarea")!.Blur());
    }

    /// <summary>
    /// Buttons are matched on exact trimmed text; indice picks among buttons with the same text.
    /// </summary>
    protected static void Clicar<T>(IRenderedComponent<T> tela, string texto, int indice = 0) where T : IComponent =>
        tela.Agir(() => tela.FindAll("button").Where(b => b.TextContent.Trim() == texto).ElementAt(indice).Click());

    /// <summary>Opens the field's search (its magnifier) and picks the row whose description is given.</summary>
    protected void Pesquisar<T>(IRenderedComponent<T> tela, string rotulo, string descricao, int indice = 0) where T : IComponent
    {
        // The adornment button inside the field opens the search dialog, which renders in the
        // dialog provider.
        tela.Agir(() => Campo(tela, rotulo, indice).QuerySelector(".mud-input-adornment button")!.Click());
        // Rows with fewer than two cells, such as an empty-table message row, never match.
        bool Linha(IElement r) => r.Children.Length > 1 && r.Children[1].TextContent.Trim() == descricao;
        // Waits for the row to load, clicks its pick button, then waits until that row is gone,
        // which shows the dialog has closed.
        dialogos.WaitForAssertion(() => Assert.Contains(dialogos.FindAll("tbody tr"), Linha));
        dialogos.Agir(() => dialogos.FindAll("tbody tr").First(Linha).QuerySelector("button")!.Click());
        dialogos.WaitForAssertion(() => Assert.DoesNotContain(dialogos.FindAll("tbody tr"), Linha));
    }

    /// <summary>Opens a MudSelect and clicks the option with the given text.</summary>
    protected void Escolher<T>(IRenderedComponent<T> tela, string rotulo, string opcao) where T : IComponent
    {
        // A MudSelect opens on mouse down over its slot or input; its options render in the
        // popover provider.
        tela.Agir(() => Campo(tela, rotulo).QuerySelector(".mud-input-slot, input")!.MouseDown());
        popovers.WaitForAssertion(() => Assert.Contains(popovers.FindAll(".mud-list-item"), i => i.TextContent.Trim() == opcao));
        popovers.Agir(() => popovers.FindAll(".mud-list-item").First(i => i.TextContent.Trim() == opcao).Click());
    }

    protected void ClicarNoDialogo(string texto)
    {
        // Waits for the dialog button to render before clicking it, since dialogs open
        // asynchronously.
        dialogos.WaitForAssertion(() => Assert.Contains(dialogos.FindAll("button"), b => b.TextContent.Trim() == texto));
        dialogos.Agir(() => dialogos.FindAll("button").First(b => b.TextContent.Trim() == texto).Click());
    }

    /// <summary>
    /// Replaces non-breaking spaces, which currency formatting can insert, with plain ones and
    /// trims the result.
    /// </summary>
    protected static string Texto(IElement elemento) => elemento.TextContent.Replace('\u00a0', ' ').Trim();

    /// <summary>
    /// Passes once the snackbar provider's markup contains the message; otherwise it fails after
    /// bUnit's wait timeout.
    /// </summary>
    protected void Aviso(string mensagem) => avisos.WaitForAssertion(() => Assert.Contains(mensagem, avisos.Markup));

    /// <summary>The files handed to downloadFile(fileName, mimeType, base64), decoded.</summary>
    protected List<(string Nome, byte[] Conteudo)> Downloads() =>
        ctx.JSInterop.Invocations.Where(i => i.Identifier == "downloadFile")
            .Select(i => ((string)i.Arguments[0]!, Convert.FromBase64String((string)i.Arguments[2]!))).ToList();
}
