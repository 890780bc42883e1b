/*
 * Renders each register page in a bUnit context with the program's services and MudBlazor's
 * popover, dialog and snackbar hosts. Each page is then driven through CriarAlterarRemover. That
 * helper counts stored names through a fresh factory context, saves an empty form, then creates,
 * edits and removes one record. Rows are found through Linha and Ultima, text goes in through
 * Digitar, and select options are clicked in the popover host through Escolher. Every database
 * check opens its own context, so it reads what the page saved. The holder test ends at the
 * refused removal and then checks the cash accounts created with the holder.
 */
using AngleSharp.Dom;
using Bunit;
using Horizon.Blazor.Components.Pages.Essenciais;
using Horizon.Infra.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using MudBlazor;

namespace Horizon.Tests.Essenciais;

/// <summary>
/// The nine Essenciais registers used as a user would. Each test opens the screen, first
/// saves the form as it opens (a required field left empty: the page says so and saves nothing),
/// then fills it in, saves, changes the record from its row and removes it, checking the table,
/// the message and the database at each step.
/// </summary>
public class EssenciaisTelasTests : IAsyncLifetime
{
    private readonly BunitContext ctx = new();
    /// <summary>
    /// Every database check opens its own context from this factory.
    /// </summary>
    private readonly IDbContextFactory<AppDbContext> fabrica;
    /// <summary>
    /// Kept because select options render in this host rather than in the page markup.
    /// </summary>
    private readonly IRenderedComponent<MudPopoverProvider> popovers;
    /// <summary>
    /// Confirmation and refusal dialogs render here, so ClicarNoDialogo searches this host.
    /// </summary>
    private readonly IRenderedComponent<MudDialogProvider> dialogos;
    private readonly IRenderedComponent<MudSnackbarProvider> avisos;

    public EssenciaisTelasTests()
    {
        // Loose mode lets the pages' JS calls succeed without any setup.
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        HorizonTestServices.Registrar(ctx.Services);
        fabrica = ctx.Services.Fabrica();
        popovers = ctx.Render<MudPopoverProvider>();
        dialogos = ctx.Render<MudDialogProvider>();
        avisos = ctx.Render<MudSnackbarProvider>();
    }

    public Task InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services only dispose asynchronously.
    public Task DisposeAsync() => ctx.DisposeAsync().AsTask();

    /// <summary>
    /// A new holder gets its two cash accounts (ABT-id, CNC-id) with it, so it is in use from the
    /// start: the page refuses to remove it and keeps it.
    /// </summary>
    [Fact]
    public void Titularidade_e_criada_com_as_suas_contas_alterada_e_a_remocao_recusada()
    {
        // The extra step fills the CPF/CNPJ. Passing bloqueio makes the flow stop at the refusal
        // dialog instead of removing the holder.
        CriarAlterarRemover<TitularidadePage>("Nova Titularidade", "O campo Nome é obrigatório.",
            tela => Digitar(tela, "CPF / CNPJ", "123.456.789-01"),
            "Nome / Razão Social", "Ana Souza", "Ana Souza Lima",
            "Cadastro realizado com sucesso!", "Cadastro editado com sucesso!", "Cadastro excluído com sucesso!",
            db => db.Titularidades.Select(t => t.Nome),
            bloqueio: "A titularidade <strong>Ana Souza Lima</strong> não pode ser excluída");

        // After the refused removal, the holder is still stored under its edited name.
        using var db = fabrica.CreateDbContext();
        var titular = db.Titularidades.Single(t => t.Nome == "Ana Souza Lima");
        // The code 0002 follows the seeded holder, and the document is stored exactly as typed.
        Assert.Equal(("0002", "123.456.789-01"), (titular.Codigo, titular.CpfCnpj));
        // The two cash-account numbers carry the holder's Id. They are sorted before comparing, so
        // their insertion order does not matter.
        Assert.Equal(new[] { $"ABT-{titular.Id}", $"CNC-{titular.Id}" },
            db.ContasCaixas.Where(c => c.TitularidadeId == titular.Id).Select(c => c.NumeroConta).OrderBy(n => n).ToArray());
    }

    /// <summary>
    /// Code 999 is the only extra field. Rows are found by typing the name into the Nome do Banco
    /// filter.
    /// </summary>
    [Fact]
    public void Banco_e_criado_alterado_e_removido() =>
        CriarAlterarRemover<BancoPage>("Novo Banco", "O campo Código é obrigatório.",
            tela => Digitar(tela, "Código (Febraban)", "999"),
            "Nome do Banco (Ex: Banco do Brasil)", "Banco Teste", "Banco Teste Digital",
            "Banco cadastrado com sucesso!", "Banco editado com sucesso!", "Banco excluído com sucesso!",
            db => db.Bancos.Select(b => b.Nome), filtro: "Nome do Banco");

    /// <summary>
    /// Bank and holder come from selects. The name field here is the account number, and the row is
    /// checked for the balance instead.
    /// </summary>
    [Fact]
    public void Conta_banco_e_criada_alterada_e_removida() =>
        CriarAlterarRemover<ContaBancoPage>("Nova Conta Bancária", "O campo Agência é obrigatório.",
            tela =>
            {
                Escolher(tela, "Instituição Financeira (Banco)", "001 - Banco do Brasil S/A");
                Escolher(tela, "Titularidade Responsável", "0001 - Titular Padrão");
                Digitar(tela, "Nº Agência (Ex: 1234-5)", "1234");
                Digitar(tela, "Nome da Agência (Ex: Agência Centro)", "Centro");
                // This opening balance of 150 is what the row shows as R$ 150,00, both after
                // creating and after editing.
                Digitar(tela, "Saldo Inicial", "150");
            },
            "Nº Conta (Ex: 98765-4)", "55501", "55502",
            "Conta bancária cadastrada com sucesso!", "Conta bancária editada com sucesso!", "Conta bancária excluída com sucesso!",
            db => db.ContasBanco.Select(c => c.NumeroConta), saldo: "R$ 150,00");

    /// <summary>
    /// The account name is the field that gets edited, and the row is checked for the R$ 150,00
    /// balance.
    /// </summary>
    [Fact]
    public void Conta_caixa_e_criada_alterada_e_removida() =>
        CriarAlterarRemover<ContaCaixaPage>("Nova Conta", "O campo Conta é obrigatório.",
            tela =>
            {
                Digitar(tela, "Número da Conta", "0003");
                Escolher(tela, "Titularidade Responsável", "0001 - Titular Padrão");
                Digitar(tela, "Saldo Inicial", "150");
            },
            "Nome da Conta (Ex: Caixinha do Escritório)", "Caixinha", "Caixinha do Escritório",
            "Conta Caixa cadastrada com sucesso!", "Conta Caixa editada com sucesso!", "Conta Caixa excluída com sucesso!",
            db => db.ContasCaixas.Select(c => c.NomeConta), saldo: "R$ 150,00");

    /// <summary>
    /// The expected message has no final period, so Contains matches whether or not the page adds
    /// one.
    /// </summary>
    [Fact]
    public void Cliente_e_criado_alterado_e_removido() =>
        CriarAlterarRemover<ClientePage>("Novo Cliente", "O campo Nome é obrigatório",
            tela => Digitar(tela, "Cidade", "Belém"),
            "Nome / Razão Social", "Carlos Pereira", "Carlos Pereira Neto",
            "Cadastro realizado com sucesso!", "Cadastro editado com sucesso!", "Cadastro excluído com sucesso!",
            db => db.Clientes.Select(c => c.Nome));

    /// <summary>
    /// As with the client, the empty-form message is matched without a final period.
    /// </summary>
    [Fact]
    public void Credor_e_criado_alterado_e_removido() =>
        CriarAlterarRemover<CredorPage>("Novo Credor", "O campo Nome é obrigatório",
            tela => Digitar(tela, "Cidade", "Belém"),
            "Nome / Razão Social", "Papelaria Central", "Papelaria Central Ltda",
            "Cadastro realizado com sucesso!", "Cadastro editado com sucesso!", "Cadastro excluído com sucesso!",
            db => db.Credores.Select(c => c.Nome));

    [Fact]
    public void Documento_e_criado_alterado_e_removido() =>
        CriarAlterarRemover<DocumentoPage>("Novo Documento", "O campo Código é obrigatório.",
            tela => Digitar(tela, "Código (Sigla)", "TST"),
            "Nome do Documento (Ex: Nota Fiscal Eletrônica)", "Documento Teste", "Documento Teste Alterado",
            "Documento cadastrado com sucesso!", "Documento editado com sucesso!", "Documento excluído com sucesso!",
            db => db.Documentos.Select(d => d.Nome), filtro: "Nome do Documento");

    /// <summary>
    /// Code, level, type and parent account are set before the description. Rows are found through
    /// the Descrição filter.
    /// </summary>
    [Fact]
    public void Plano_financeiro_e_criado_alterado_e_removido() =>
        CriarAlterarRemover<PlanoFinanceiroPage>("Nova Conta", "O campo Código é obrigatório.",
            tela =>
            {
                Digitar(tela, "Código da Conta (Ex: 2.1.04)", "1.1.09");
                Digitar(tela, "Nível", "3");
                Escolher(tela, "Tipo", "Analítica (Lançamentos)");
                Escolher(tela, "Conta Pai (Hierarquia)", "1.1 - RECEITAS OPERACIONAIS");
            },
            "Descrição", "Venda Online", "Venda Online e Balcão",
            "Conta registrada com sucesso!", "Conta editada com sucesso!", "Conta excluída com sucesso!",
            db => db.PlanosFinanceiros.Select(p => p.Descricao), filtro: "Descrição");

    /// <summary>
    /// The name alone completes this form, so the extra step does nothing.
    /// </summary>
    [Fact]
    public void Centro_de_custo_e_criado_alterado_e_removido() =>
        CriarAlterarRemover<CentroCustoPage>("Novo Centro de Custo", "O campo Nome é obrigatório.",
            _ => { },
            "Nome do Centro de Custo (Ex: Despesas Administrativas)", "Obra Norte", "Obra Norte e Sul",
            "Centro de custo cadastrado com sucesso!", "Centro de custo editado com sucesso!", "Centro de custo excluído com sucesso!",
            db => db.CentroCustos.Select(c => c.Nome));

    /// <summary>
    /// The whole job of one register screen, as the user goes through it. <paramref name="filtro"/>
    /// names the list's filter field the user types the name into where the seeded rows fill more
    /// than one page; <paramref name="bloqueio"/>, the message of a removal the page refuses;
    /// <paramref name="saldo"/>, the current balance an account's row shows: its opening balance,
    /// kept when the account is changed.
    /// </summary>
    private void CriarAlterarRemover<T>(string botaoNovo, string erroFormularioVazio, Action<IRenderedComponent<T>> preencher,
        string campoNome, string nome, string novoNome, string criado, string editado, string excluido,
        Func<AppDbContext, IQueryable<string>> nomesGravados, string? filtro = null, string? bloqueio = null, string? saldo = null) where T : IComponent
    {
        // Waits until the New button has rendered before counting records and clicking it.
        var tela = ctx.Render<T>();
        tela.WaitForAssertion(() => Assert.Contains(tela.FindAll("button"), b => b.TextContent.Trim() == botaoNovo));
        int antes;
        // This starting count is compared after the empty save and again after the removal.
        using (var db = fabrica.CreateDbContext()) antes = nomesGravados(db).Count();

        Clicar(tela, botaoNovo);
        Clicar(tela, "Salvar");
        // The error may appear in the form or in a snackbar, so both markups are searched.
        tela.WaitForAssertion(() => Assert.Contains(erroFormularioVazio, tela.Markup + avisos.Markup));
        // An unchanged count shows the empty form stored nothing.
        using (var db = fabrica.CreateDbContext()) Assert.Equal(antes, nomesGravados(db).Count());

        preencher(tela);
        Digitar(tela, campoNome, nome);
        Clicar(tela, "Salvar");
        Aviso(criado);
        // Account rows are checked for the balance, and the other registers for the name.
        Assert.Contains(saldo ?? nome, Linha(tela, nome, filtro).TextContent);
        using (var db = fabrica.CreateDbContext()) Assert.Contains(nome, nomesGravados(db).ToList());

        // Reapplies the filter, if any, and waits for the row before its Editar button is clicked.
        Linha(tela, nome, filtro);
        // Ultima takes the last row containing the text, so an earlier row whose text also
        // contains it is passed over.
        tela.Agir(() => Botao(Ultima(tela, nome), "Editar").Click());
        Digitar(tela, campoNome, novoNome);
        Clicar(tela, "Salvar");
        Aviso(editado);
        Assert.Contains(saldo ?? novoNome, Linha(tela, novoNome, filtro).TextContent);
        using (var db = fabrica.CreateDbContext())
        {
            var nomes = nomesGravados(db).ToList();
            Assert.Contains(novoNome, nomes);
            // The old name must be gone from the list (exact match), so the edit changed the
            // record instead of adding one.
            Assert.DoesNotContain(nome, nomes);
        }

        Linha(tela, novoNome, filtro);
        tela.Agir(() => Botao(Ultima(tela, novoNome), "Excluir").Click());
        // A refused removal shows its dialog, is closed with Entendi and leaves the record stored.
        // The rest of the flow is then skipped.
        if (bloqueio != null)
        {
            dialogos.WaitForAssertion(() => Assert.Contains(bloqueio, dialogos.Markup));
            ClicarNoDialogo("Entendi");
            using var db = fabrica.CreateDbContext();
            Assert.Contains(novoNome, nomesGravados(db).ToList());
            return;
        }
        ClicarNoDialogo("Sim, Excluir");
        Aviso(excluido);
        // The name must be gone from the whole table body, not just from one row.
        tela.WaitForAssertion(() => Assert.DoesNotContain(novoNome, tela.Find("tbody").TextContent));
        using (var db = fabrica.CreateDbContext())
        {
            Assert.DoesNotContain(novoNome, nomesGravados(db).ToList());
            // The count is back where it started: the create added one record and the removal took
            // it away.
            Assert.Equal(antes, nomesGravados(db).Count());
        }
    }

    /// <summary>The table row holding <paramref name="texto"/>, looked up with the list's filter where given.</summary>
    private IElement Linha<T>(IRenderedComponent<T> tela, string texto, string? filtro) where T : IComponent
    {
        // With a filter, the text is typed into it and Consultar is clicked before the row is
        // looked for.
        if (filtro != null)
        {
            Digitar(tela, filtro, texto);
            Clicar(tela, "Consultar");
        }
        // Waits for a row containing the text, then returns the last such row.
        tela.WaitForAssertion(() => Assert.Contains(tela.FindAll("tbody tr"), r => r.TextContent.Contains(texto)));
        return Ultima(tela, texto);
    }

    /// <summary>
    /// Contains is a substring match, so when names overlap the last matching row wins. Last throws
    /// if no row matches.
    /// </summary>
    private static IElement Ultima<T>(IRenderedComponent<T> tela, string texto) where T : IComponent =>
        tela.FindAll("tbody tr").Last(r => r.TextContent.Contains(texto));

    /// <summary>
    /// Only the buttons inside the given row are searched.
    /// </summary>
    private static IElement Botao(IElement linha, string texto) =>
        linha.QuerySelectorAll("button").First(b => b.TextContent.Trim() == texto);

    /// <summary>
    /// The label's trimmed text must equal rotulo exactly, and the first matching control wins.
    /// </summary>
    private static IElement Campo<T>(IRenderedComponent<T> tela, string rotulo) where T : IComponent =>
        tela.FindAll(".mud-input-control").First(c => c.QuerySelector("label")?.TextContent.Trim() == rotulo);

    private static void Digitar<T>(IRenderedComponent<T> tela, string rotulo, string valor) where T : IComponent
    {
        tela.Agir(() =>
        {
            // Textareas are included so multi-line fields are typed into the same way.
            var entrada = Campo(tela, rotulo).QuerySelector("input, textarea")!;
            // A masked field (MudMask) takes what is typed through oninput.
            if (entrada.HasAttribute("blazor:oninput") && !entrada.HasAttribute("blazor:onchange")) entrada.Input(valor);
            else entrada.Change(valor);
        });
        // The blur runs as a second step and finds the field again, since the first step's render
        // can replace the element.
        tela.Agir(() => Campo(tela, rotulo).QuerySelector("input, textarea")!.Blur());
    }

    /// <summary>Opens the select and clicks the option shown with <paramref name="opcao"/>.</summary>
    private void Escolher<T>(IRenderedComponent<T> tela, string rotulo, string opcao) where T : IComponent
    {
        // MouseDown on the select's input opens its option list in the popover host.
        tela.Agir(() => Campo(tela, rotulo).QuerySelector(".mud-select-input, .mud-input-slot")!.MouseDown());
        // Waits for the option to render in the popover before clicking it.
        popovers.WaitForAssertion(() => Assert.Contains(popovers.FindAll(".mud-list-item"), i => i.TextContent.Trim() == opcao));
        popovers.Agir(() => popovers.FindAll(".mud-list-item").First(i => i.TextContent.Trim() == opcao).Click());
    }

    private static void Clicar<T>(IRenderedComponent<T> tela, string texto) where T : IComponent =>
        tela.Agir(() => tela.FindAll("button").First(b => b.TextContent.Trim() == texto).Click());

    private void ClicarNoDialogo(string texto)
    {
        // The dialog markup is the failure message, so a failed wait shows which buttons were
        // there.
        dialogos.WaitForAssertion(() => Assert.True(dialogos.FindAll("button").Any(b => b.TextContent.Trim() == texto), dialogos.Markup));
        dialogos.Agir(() => dialogos.FindAll("button").First(b => b.TextContent.Trim() == texto).Click());
    }

    /// <summary>
    /// Waits, retrying on each render, until the snackbar markup holds the message.
    /// </summary>
    private void Aviso(string mensagem) => avisos.WaitForAssertion(() => Assert.Contains(mensagem, avisos.Markup));
}
