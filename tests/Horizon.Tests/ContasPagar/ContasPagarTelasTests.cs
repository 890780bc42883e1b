/*
 * Exercises the contas a pagar pages through bUnit as a user would, and holds ContasPagarCenario,
 * the base each of the three contas a pagar test classes inherits. The base, built anew for each
 * test, registers the test services, adds a second supplier and an ABT-1 cash account, keeps the
 * ids of seeded records, and renders MudBlazor's popover, dialog and snackbar providers so
 * selects, dialogs and messages have a host. Tests fill fields by label with Digitar, Pesquisar
 * and Escolher, press buttons by text with Clicar, wait for messages with Aviso, then check rows
 * through a new context from fabrica. CriarTitulo, Baixar and Saldo let a test start from existing
 * titles and baixas without a screen.
 */
using AngleSharp.Dom;
using Bunit;
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Services.ContasPagar;
using Horizon.Blazor.Components.Pages.ContasPagar;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Enuns;
using Horizon.Infra.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace Horizon.Tests.ContasPagar;

/// <summary>
/// The contas a pagar screens, used as a user would. Each test starts from a seeded
/// database with a second supplier and the holder's "ABT-" cash account beside the seeded ones.
/// </summary>
public class ContasPagarTelasTests : ContasPagarCenario
{
    [Fact]
    public void Titulo_e_lancado_com_rateios_e_gera_as_parcelas()
    {
        var tela = ctx.Render<ContasPagarPage>();
        Clicar(tela, "Novo Título");
        Digitar(tela, "Nº Documento", "NF-300");
        Digitar(tela, "Valor Bruto", "300");
        Digitar(tela, "Nº de Parcelas", "3");
        // Saving before choosing document, supplier and holder only warns; the later Single over
        // titles shows nothing was stored.
        Clicar(tela, "Salvar e Gerar Parcelas");
        Aviso("Selecione o Documento, Credor e Titularidade obrigatórios.");

        Pesquisar(tela, "Documento", "Recibo");
        Pesquisar(tela, "Credor", CredorPadrao);
        Pesquisar(tela, "Titularidade", Titular);
        // Two "Adicionar Rateio" buttons exist; in markup order index 0 opens the plan split and
        // index 1 the cost-centre split, as the fields filled after each show.
        tela.Agir(() => tela.FindAll("button").Where(b => b.TextContent.Trim() == "Adicionar Rateio").ElementAt(0).Click());
        Pesquisar(tela, "Plano Financeiro", "Aluguel");
        // Both splits have a "Valor (R$)" field; indice picks the plan one (0) or the cost-centre
        // one (1), each carrying the whole 300.
        Digitar(tela, "Valor (R$)", "300", indice: 0);
        tela.Agir(() => tela.FindAll("button").Where(b => b.TextContent.Trim() == "Adicionar Rateio").ElementAt(1).Click());
        Pesquisar(tela, "Centro de Custo", "Centro de Custo Padrão");
        Digitar(tela, "Valor (R$)", "300", indice: 1);
        Clicar(tela, "Salvar e Gerar Parcelas");

        Aviso("Título criado e parcelas geradas!");
        // The list reloads after saving; its first row must show number, supplier and the gross
        // value in Brazilian format.
        tela.WaitForAssertion(() => Assert.Contains("NF-300", tela.Find("tbody").TextContent));
        Assert.Contains(CredorPadrao, tela.Find("tbody tr").TextContent);
        Assert.Contains("R$ 300,00", tela.Find("tbody tr").TextContent);

        Clicar(tela, "Parcelas");
        // The parcel view must list three open parcels.
        tela.WaitForAssertion(() => Assert.Equal(3, tela.FindAll("tbody tr").Count(r => r.TextContent.Contains("Em Aberto"))));
        using var db = fabrica.CreateDbContext();
        var titulo = db.TitulosPagar.Include(t => t.Parcelas).Include(t => t.RateiosPlanos).Include(t => t.RateiosCentrosCusto).Single();
        // 300 over 3 parcels gives 100 each, checked in parcel-number order.
        Assert.Equal(new[] { 100m, 100m, 100m }, titulo.Parcelas.OrderBy(p => p.NumeroParcela).Select(p => p.ValorParcela));
        Assert.Equal(300m, Assert.Single(titulo.RateiosPlanos).Valor);
        Assert.Equal(300m, Assert.Single(titulo.RateiosCentrosCusto).Valor);
    }

    [Fact]
    public async Task Parcela_selecionada_e_paga_pela_conta_escolhida()
    {
        // Two parcels of 100 each.
        var parcelas = await CriarTitulo("NF-200", 200m, parcelas: 2);
        var tela = ctx.Render<BaixaTituloPagarPage>();
        Clicar(tela, "Consultar Parcelas");
        tela.WaitForAssertion(() => Assert.Equal(2, tela.FindAll("tbody tr").Count));
        // Ticking the first row's checkbox selects one parcel; the header count and the total
        // follow.
        tela.Agir(() => tela.FindAll("tbody tr")[0].QuerySelector("input[type=checkbox]")!.Change(true));
        tela.WaitForAssertion(() => Assert.Contains("3. Efetuar Baixa (1 selecionadas)", tela.Markup));
        // Texto joins the text of every node, so the total is found wherever the page places it.
        Assert.Contains("Total Selecionado: R$ 100,00", Texto(tela));

        // A payment without an origin account is refused on the page.
        Clicar(tela, "Confirmar Baixa");
        Aviso("Para efetuar um Pagamento, selecione a Conta de Origem (Caixa ou Banco).");

        // The option text starts with the account kind and name; Escolher matches on that start.
        Escolher(tela, "Conta Origem", "Caixa: Conta Caixa");
        Clicar(tela, "Confirmar Baixa");
        Aviso("Baixa(s) processada(s) com sucesso!");
        // The grid reloads with only the second parcel, whose row reads 2 / 2.
        tela.WaitForAssertion(() => Assert.Single(tela.FindAll("tbody tr")));
        Assert.Contains("2 / 2", tela.Find("tbody tr").TextContent);

        using var db = fabrica.CreateDbContext();
        Assert.True(db.ParcelasTitulosPagar.Single(p => p.Id == parcelas[0]).Quitada);
        Assert.False(db.ParcelasTitulosPagar.Single(p => p.Id == parcelas[1]).Quitada);
        var baixa = db.BaixasTitulosPagar.Single();
        // The stored baixa is a Pagamento of 100 from the chosen cash account, and that account
        // drops to -100.
        Assert.Equal(("Pagamento", 100m, caixa), (baixa.TipoBaixa, baixa.ValorLiquido, baixa.ContaCaixaId!.Value));
        Assert.Equal(-100m, Saldo("0001"));
    }

    [Fact]
    public async Task Consulta_mostra_as_baixas_e_a_exclusao_reabre_a_parcela()
    {
        var parcelas = await CriarTitulo("NF-150", 150m);
        await Baixar(parcelas[0]);
        var tela = ctx.Render<ConsultaTituloPagarPage>();
        // The first title created gets code 000001, so the search by title number finds it.
        Digitar(tela, "Número do Título", "000001");
        Clicar(tela, "Realizar Consulta");
        tela.WaitForAssertion(() => Assert.Contains("Quitada", tela.Find("tbody tr").TextContent));
        Assert.Contains("R$ 150,00", tela.Find("tbody tr").TextContent);

        // A baixa already reconciled is refused with the repository's message.
        int baixa;
        // A reconciliation pointing at the baixa, by origin kind and id, is written straight to
        // the database so the deletion meets an already reconciled baixa.
        using (var db = fabrica.CreateDbContext())
        {
            baixa = db.BaixasTitulosPagar.Single().Id;
            db.LancamentosConciliados.Add(new Horizon.Domain.Entities.CaixasBanco.LancamentoConciliado { Origem = OrigemLancamento.BaixaTituloPagar, OrigemId = baixa, DataMovimentacao = Dia, ContaCaixaId = caixa });
            db.SaveChanges();
        }
        // Opens the audit dialog of the title's baixas; the account shows as CAIXA followed by its
        // name.
        Clicar(tela, "Baixas");
        dialogos.WaitForAssertion(() => Assert.Contains("Auditoria de Baixas - Título 000001", dialogos.Markup));
        Assert.Contains("CAIXA: Conta Caixa", dialogos.Markup);
        // The icon button in the baixa row asks for confirmation before deleting.
        dialogos.Agir(() => dialogos.Find("tbody tr button.mud-icon-button").Click());
        ClicarNoDialogo("Sim, Excluir");
        Aviso("Não é possível excluir esta baixa porque ela já possui uma conciliação bancária/caixa registrada.");

        // Clearing the reconciliations lets the same deletion go through; the dialog is still
        // open, so its row button is clicked again.
        using (var db = fabrica.CreateDbContext()) { db.LancamentosConciliados.RemoveRange(db.LancamentosConciliados); db.SaveChanges(); }
        dialogos.Agir(() => dialogos.Find("tbody tr button.mud-icon-button").Click());
        ClicarNoDialogo("Sim, Excluir");
        Aviso("Baixa excluída e valores estornados com sucesso!");
        // The parcel is open again, no baixa is left and the 150 returns to cash, which ends at
        // zero.
        tela.WaitForAssertion(() => Assert.Contains("Aberto", tela.Find("tbody tr").TextContent));
        using (var db = fabrica.CreateDbContext())
        {
            Assert.Empty(db.BaixasTitulosPagar);
            Assert.False(db.ParcelasTitulosPagar.Single().Quitada);
        }
        Assert.Equal(0m, Saldo("0001"));
    }

    [Fact]
    public async Task Credito_de_adiantamento_e_abatido_num_titulo_novo()
    {
        var parcelas = await CriarTitulo("ADI-1", 500m);
        await Baixar(parcelas[0], TipoBaixaPagar.Adiantamento);
        var tela = ctx.Render<AbatimentoContasPagarPage>();
        // The credit list opens with the 500 advance in its first row.
        tela.WaitForAssertion(() => Assert.Contains("R$ 500,00", tela.Find("tbody tr").TextContent));
        Clicar(tela, "Utilizar Crédito");
        Digitar(tela, "Nº Doc", "AB-1");
        Digitar(tela, "Valor a Abater (R$)", "200");
        Clicar(tela, "Gerar Título e Abater");
        // Without a destination supplier the page refuses and nothing is generated.
        Aviso("Selecione o Credor de Destino para este abatimento.");

        Pesquisar(tela, "Credor (Destino do Abatimento)", CredorPadrao);
        Pesquisar(tela, "Documento (Tipo)", "Recibo");
        Clicar(tela, "Gerar Título e Abater");
        Aviso("Título gerado e crédito consumido com sucesso!");
        // The remaining 300 of credit shows in the list.
        tela.WaitForAssertion(() => Assert.Contains("R$ 300,00", tela.Find("tbody tr").TextContent));

        using var db = fabrica.CreateDbContext();
        Assert.Equal(300m, db.CredoresAdiantados.Single().ValorCredito);
        var gerado = db.TitulosPagar.Include(t => t.Parcelas).ThenInclude(p => p.Baixas).Single(t => t.NumeroDocumento == "AB-1");
        var baixa = Assert.Single(Assert.Single(gerado.Parcelas).Baixas);
        Assert.Equal(("Abatimento", 200m), (baixa.TipoBaixa, baixa.ValorLiquido));
        // The abatement draws its 200 from ABT-1, which held the 500 advance.
        Assert.Equal(300m, Saldo("ABT-1"));
    }

    [Fact]
    public async Task Acrescimo_e_desconto_mudam_o_liquido_da_parcela()
    {
        await CriarTitulo("NF-1000", 1000m);
        var tela = ctx.Render<AcrescimosDescontosPagarPage>();
        // Before any entry the grid shows the parcel's 1000.
        tela.WaitForAssertion(() => Assert.Contains("1.000,00", tela.Find("tbody tr").TextContent));
        Clicar(tela, "Editar");
        Digitar(tela, "Valor do Acréscimo (R$)", "50");
        Clicar(tela, "Registrar Lançamento");
        // An addition without its financial plan is refused.
        Aviso("Informe o plano financeiro do acréscimo.");

        // Both plans are set before the discount is typed, so one entry carries the addition of 50
        // and the discount of 20.
        Pesquisar(tela, "Plano Financeiro do Acréscimo", "Juros Mora");
        Pesquisar(tela, "Plano Financeiro do Desconto", "Descontos Obtidos");
        Digitar(tela, "Valor do Desconto (R$)", "20");
        Clicar(tela, "Registrar Lançamento");
        Aviso("Lançamento registrado com sucesso!");
        // The net after the entry is 1000 + 50 - 20 = 1030.
        tela.WaitForAssertion(() => Assert.Contains("R$ 1.030,00", tela.Markup));
        Assert.Contains("1.030,00", tela.Find("tbody tr").TextContent);

        Clicar(tela, "Voltar");
        // Back on the list, the parcel row shows the new net.
        tela.WaitForAssertion(() => Assert.Contains("1.030,00", tela.Find("tbody tr").TextContent));
        using var db = fabrica.CreateDbContext();
        var parcela = db.ParcelasTitulosPagar.Single();
        // The parcel stores the cumulative addition, the cumulative discount and the resulting
        // net.
        Assert.Equal((50m, 20m, 1030m), (parcela.ValorAcrescimoIncremental, parcela.ValorDescontoIncremental, parcela.ValorLiquidoIncremental));
    }
    [Fact]
    public async Task Forma_de_pagamento_e_associada_e_depois_rateada_no_dialogo()
    {
        var parcela = (await CriarTitulo("NF-1000", 1000m))[0];
        var tela = ctx.Render<AssociacaoFormaPagamentoPage>();
        // A parcel with no payment form is listed as Pendente.
        tela.WaitForAssertion(() => Assert.Contains("Pendente", tela.Find("tbody tr").TextContent));
        Clicar(tela, "Associar");
        Clicar(tela, "Salvar Forma de Pagamento");
        // Saving at once asks for a PIX key, so the form starts on PIX.
        Aviso("Informe a chave PIX.");

        Escolher(tela, "Forma de Pagamento", "Dinheiro");
        // Choosing Dinheiro hides the PIX key field.
        tela.WaitForAssertion(() => Assert.DoesNotContain("Chave PIX", tela.Markup));
        Clicar(tela, "Salvar Forma de Pagamento");
        Aviso("Forma de pagamento salva com sucesso!");
        tela.WaitForAssertion(() => Assert.Contains("Associada", tela.Find("tbody tr").TextContent));
        Assert.Contains("Dinheiro", tela.Find("tbody tr").TextContent);

        // The split dialog loads the stored form; it is replaced by two PIX parts that close the value.
        await dialogos.InvokeAsync(() => ctx.Services.GetRequiredService<IDialogService>().ShowAsync<Horizon.Blazor.Components.FormaRateioDialog>("Rateio",
            new DialogParameters { ["ParcelaId"] = parcela, ["ValorTotalParcela"] = 1000m, ["ChavePixPadrao"] = "pix@credor.com" }));
        // It loads the stored Dinheiro form as its first row.
        dialogos.WaitForAssertion(() => Assert.Contains("Dinheiro", dialogos.Find("tbody tr").TextContent));
        // The row's second icon button is taken as the one that drops the stored form, since only
        // PIX parts are saved at the end.
        dialogos.Agir(() => dialogos.FindAll("tbody tr button.mud-icon-button")[1].Click());
        // 1200 exceeds the parcel's 1000, and the dialog refuses it.
        Digitar(dialogos, "Valor (R$)", "1200");
        Clicar(dialogos, "Adicionar ao Rateio");
        dialogos.WaitForAssertion(() => Assert.Contains("Valor informado excede o saldo restante da parcela.", dialogos.Markup));
        Digitar(dialogos, "Valor (R$)", "600");
        Clicar(dialogos, "Adicionar ao Rateio");
        // The second add, with no new value typed, becomes the remaining 400, as the stored forms
        // show.
        Clicar(dialogos, "Adicionar ao Rateio");
        Clicar(dialogos, "Salvar Definitivo");
        // Salvar Definitivo leaving the markup shows the dialog closed after saving.
        dialogos.WaitForAssertion(() => Assert.DoesNotContain("Salvar Definitivo", dialogos.Markup));

        using var db = fabrica.CreateDbContext();
        // Ordered by value: 400 then 600, both PIX with the dialog's default key.
        var formas = db.FormasPagamentoParcelasPagar.Where(f => f.ParcelaTituloPagarId == parcela).OrderBy(f => f.Valor).ToList();
        Assert.Equal(new[] { (TipoForma.Pix, 400m, "pix@credor.com"), (TipoForma.Pix, 600m, "pix@credor.com") },
            formas.Select(f => (f.Tipo, f.Valor, f.ChavePix!)));
    }
}

/// <summary>
/// What the contas a pagar tests share: the services as the starts build them, MudBlazor's
/// providers, the seeded records they pick and the ways a user fills the screens.
/// </summary>
public abstract class ContasPagarCenario : IAsyncLifetime
{
    /// <summary>
    /// Names of seeded records that tests look up and type into search dialogs.
    /// </summary>
    protected const string Titular = "Titular Padrão";
    protected const string CredorPadrao = "Credor Padrão";
    protected const string CredorSecundario = "Credor Secundário";
    /// <summary>
    /// The one day used for emission, due dates, baixas and entries, so the dates in reports and
    /// messages match what the tests expect.
    /// </summary>
    protected static readonly DateTime Dia = new(2030, 3, 10);

    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own bUnit context and
    /// services.
    /// </summary>
    protected readonly BunitContext ctx = new();
    protected readonly IDbContextFactory<AppDbContext> fabrica;
    protected readonly IRenderedComponent<MudDialogProvider> dialogos;
    protected readonly IRenderedComponent<MudSnackbarProvider> avisos;
    protected readonly IRenderedComponent<MudPopoverProvider> popovers;
    /// <summary>
    /// Ids read once in the constructor; credorSecundario and the ABT-1 account are created there,
    /// the rest were seeded.
    /// </summary>
    protected readonly int titular, documento, plano, centro, caixa, credorPadrao, credorSecundario;

    protected ContasPagarCenario()
    {
        // Loose mode answers unplanned JS calls with defaults, so downloadFile and MudBlazor's
        // interop need no setup, while each call is still recorded for Baixado.
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        HorizonTestServices.Registrar(ctx.Services);
        fabrica = ctx.Services.Fabrica();
        using (var db = fabrica.CreateDbContext())
        {
            titular = db.Titularidades.First(t => t.Nome == Titular).Id;
            // AsNoTracking yields a detached copy of the seeded supplier; resetting Id to 0 makes
            // Add insert it as a new row with its own code, names and tax id.
            var modelo = db.Credores.AsNoTracking().First(c => c.Nome == CredorPadrao);
            modelo.Id = 0; modelo.Codigo = "0002"; modelo.Nome = modelo.NomeFantasia = CredorSecundario; modelo.CpfCnpj = "11.111.111/0001-11";
            db.Credores.Add(modelo);
            // The holder's ABT-1 account, active from Dia, where the tests expect advances to
            // land.
            db.ContasCaixas.Add(new ContaCaixa { TitularidadeId = titular, NumeroConta = "ABT-1", NomeConta = "Adiantamentos", DataInicializacao = Dia, Ativo = true });
            // After SaveChanges, modelo.Id holds the generated key read below.
            db.SaveChanges();
            credorPadrao = db.Credores.First(c => c.Nome == CredorPadrao).Id;
            credorSecundario = modelo.Id;
            documento = db.Documentos.First(d => d.Nome == "Recibo").Id;
            plano = db.PlanosFinanceiros.First(p => p.Codigo == "2.2.03").Id;
            centro = db.CentroCustos.First().Id;
            caixa = db.ContasCaixas.First(c => c.NumeroConta == "0001").Id;
        }
        // The providers are rendered once, so dialogs, select lists and snackbars opened by the
        // pages have a host the helpers can search.
        popovers = ctx.Render<MudPopoverProvider>();
        dialogos = ctx.Render<MudDialogProvider>();
        avisos = ctx.Render<MudSnackbarProvider>();
    }

    /// <summary>
    /// Nothing async to prepare; the constructor does all the setup.
    /// </summary>
    public Task InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services only dispose asynchronously.
    public Task DisposeAsync() => ctx.DisposeAsync().AsTask();

    /// <summary>
    /// Resolves from the container on each call.
    /// </summary>
    protected T Servico<T>() where T : notnull => ctx.Services.GetRequiredService<T>();

    /// <summary>A title of the seeded holder and document, all on one plan and cost centre; returns its parcels' ids.</summary>
    protected async Task<List<int>> CriarTitulo(string numeroDocumento, decimal valor, int parcelas = 1, int? credor = null)
    {
        // The code comes from GerarProximoCodigoAsync, so consecutive titles get consecutive
        // codes, starting at 000001.
        var titulo = new TituloPagar
        {
            Codigo = await Servico<ContasPagarService>().GerarProximoCodigoAsync(),
            CredorId = credor ?? credorPadrao, TitularidadeId = titular, DocumentoId = documento,
            NumeroDocumento = numeroDocumento, DataEmissao = Dia, DataPrimeiroVencimento = Dia,
            ValorBruto = valor, NumeroParcelas = parcelas, Observacoes = "",
            RateiosPlanos = { new RateioPlanoPagar { PlanoFinanceiroId = plano, Percentual = 100m, Valor = valor } },
            RateiosCentrosCusto = { new RateioCentroCustoPagar { CentroCustoId = centro, Percentual = 100m, Valor = valor } }
        };
        // Saving generates the parcels and sets titulo.Id, which is then used to read their ids
        // back.
        await Servico<ContasPagarService>().SalvarComParcelasAsync(titulo);
        return (await Servico<ContasPagarService>().ObterParcelasPorTituloAsync(titulo.Id)).Select(p => p.Id).ToList();
    }

    /// <summary>
    /// Pays from the seeded cash account 0001 on Dia unless told otherwise; the kind chooses
    /// payment, advance or another baixa type.
    /// </summary>
    protected Task Baixar(int parcela, TipoBaixaPagar tipo = TipoBaixaPagar.Pagamento, DateTime? data = null) =>
        Servico<BaixaTituloPagarService>().EfetuarBaixaAsync(new EfetuarBaixaPagarCommand([parcela], tipo, data ?? Dia, caixa, null, "Teste"));

    /// <summary>
    /// Reads the stored balance through a new context, so it reflects what the services saved.
    /// </summary>
    protected decimal Saldo(string numeroConta)
    {
        using var db = fabrica.CreateDbContext();
        return db.ContasCaixas.Single(c => c.NumeroConta == numeroConta).SaldoAtual;
    }

    // ------------------------------------------------------------------
    // Como o utilizador preenche os ecrãs
    // ------------------------------------------------------------------

    private static string Rotulo(IElement campo) => campo.QuerySelector("label")?.TextContent.Trim() ?? "";

    /// <summary>
    /// MudBlazor wraps each field in .mud-input-control with its label inside; fields sharing a
    /// label are told apart by indice in markup order.
    /// </summary>
    protected static IElement Campo<T>(IRenderedComponent<T> tela, string rotulo, int indice = 0) where T : IComponent =>
        tela.FindAll(".mud-input-control").Where(c => Rotulo(c) == rotulo).ElementAt(indice);

    protected static void Digitar<T>(IRenderedComponent<T> tela, string rotulo, string valor, int indice = 0) where T : IComponent
    {
        // Change sets the value and Blur commits it; the field is looked up again for the blur
        // because the change can re-render the markup.
        tela.Agir(() => Campo(tela, rotulo, indice).QuerySelector("input, textarea")!.Change(valor));
        tela.Agir(() => Campo(tela, rotulo, indice).QuerySelector("input, textarea")!.Blur());
    }

    /// <summary>
    /// The first button whose trimmed text is exactly the given one; First throws if none matches.
    /// </summary>
    protected static void Clicar<T>(IRenderedComponent<T> tela, string texto) where T : IComponent =>
        tela.Agir(() => tela.FindAll("button").First(b => b.TextContent.Trim() == texto).Click());

    /// <summary>Opens the field's search (its magnifier) and picks the row whose description is given.</summary>
    protected void Pesquisar<T>(IRenderedComponent<T> tela, string rotulo, string descricao) where T : IComponent
    {
        // Clicks the button in the field's adornment, which opens a search dialog.
        tela.Agir(() => Campo(tela, rotulo).QuerySelector(".mud-input-adornment button")!.Click());
        // Waits for a row whose second cell is the description, then clicks the first button in
        // that row.
        dialogos.WaitForAssertion(() => Assert.Contains(dialogos.FindAll("tbody tr"), r => r.Children.Length > 1 && r.Children[1].TextContent.Trim() == descricao));
        dialogos.Agir(() => dialogos.FindAll("tbody tr").First(r => r.Children.Length > 1 && r.Children[1].TextContent.Trim() == descricao)
            .QuerySelector("button")!.Click());
    }

    /// <summary>Opens the select and clicks the option whose text starts with the given one.</summary>
    protected void Escolher<T>(IRenderedComponent<T> tela, string rotulo, string opcao) where T : IComponent
    {
        // The select opens on mouse down rather than click, and its options appear in the popover
        // provider.
        tela.Agir(() => Campo(tela, rotulo).QuerySelector(".mud-select-input, .mud-input-slot")!.MouseDown());
        popovers.WaitForAssertion(() => Assert.Contains(popovers.FindAll(".mud-list-item"), i => i.TextContent.Trim().StartsWith(opcao)));
        popovers.Agir(() => popovers.FindAll(".mud-list-item").First(i => i.TextContent.Trim().StartsWith(opcao)).Click());
    }

    protected void ClicarNoDialogo(string texto)
    {
        // Waits for the dialog's button to render before clicking it.
        dialogos.WaitForAssertion(() => Assert.Contains(dialogos.FindAll("button"), b => b.TextContent.Trim() == texto));
        dialogos.Agir(() => dialogos.FindAll("button").First(b => b.TextContent.Trim() == texto).Click());
    }

    /// <summary>
    /// The text of every top-level node, joined with nothing between them.
    /// </summary>
    protected static string Texto<T>(IRenderedComponent<T> tela) where T : IComponent => string.Concat(tela.Nodes.Select(n => n.TextContent));

    /// <summary>
    /// Waits until the snackbar provider's markup contains the message.
    /// </summary>
    protected void Aviso(string mensagem) => avisos.WaitForAssertion(() => Assert.Contains(mensagem, avisos.Markup));
}
