/*
 * Builds the side menu in code, not in markup: a home link, then one collapsible group for each
 * entry of the static Modulos table, then a theme group. Each group lists its links in the same
 * order as the table. Each theme link calls ThemeService.AlterarTema with its number when clicked.
 * The component keeps no state of its own beyond the injected service, so every render produces
 * the same tree.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Layout;

/// <summary>
/// Side menu rendered by MainLayout in its drawer: a link to every screen and report, grouped by
/// module, then the choice of theme (AppThemes 1-7), stored through ThemeService.
/// </summary>
public class NavMenu : ComponentBase
{
    /// <summary>
    /// Used only from the theme links' click handlers; the menu never reads the theme back.
    /// </summary>
    [Inject] private ThemeService ThemeService { get; set; } = default!;

    /// <summary>
    /// Eight modules, from Essenciais to Ajuda. The order of this array is the order of the groups
    /// on screen, and each inner array gives the order of that group's links. Because the field is
    /// static and readonly, all menu instances share the one table. Adding a screen means adding a
    /// (title, route) pair here; the route must match the page's Route attribute character for
    /// character.
    /// </summary>
    private static readonly (string Modulo, (string Titulo, string Href)[] Links)[] Modulos =
    [
        ("Essenciais",
        [
            ("Titularidades", "/titularidade"), ("Clientes", "/cliente"), ("Credores", "/credor"),
            ("Documentos", "/documento"), ("Planos Financeiros", "/planofinanceiro"), ("Centros de Custo", "/centrocusto"),
            ("Bancos", "/banco"), ("Contas Bancárias", "/contabanco"), ("Contas Caixa", "/contacaixa"),
            ("Relatório de Titularidades", "/relatoriotitularidades"), ("Relatório de Clientes", "/relatorioclientes"),
            ("Relatório de Credores", "/relatoriocredores"), ("Relatório de Documentos", "/relatoriodocumentos"),
            ("Relatório de Planos Financeiros", "/relatorioplanosfinanceiros"), ("Relatório de Bancos", "/relatoriobancos"),
            ("Relatório de Contas Bancárias", "/relatoriocontasbanco"), ("Relatório de Contas Caixa", "/relatoriocontascaixa"),
        ]),
        ("Contas a Pagar",
        [
            ("Contas a Pagar", "/contaspagar"), ("Consulta de Títulos", "/consultatitulopagar"),
            ("Baixa de Títulos", "/baixatitulopagar"), ("Abatimentos", "/abatimentocontaspagar"),
            ("Acréscimos e Descontos", "/acrescimos-descontos-pagar"), ("Formas de Pagamento", "/associacao-pagamento"),
            ("Relatório de Contas a Pagar", "/relatoriocontaspagar"), ("Relatório de Contas Pagas", "/relatoriocontaspagas"),
            ("Relatório de Baixas", "/relatoriobaixacontaspagas"), ("Relatório de Acréscimos e Descontos", "/relatorioacrescimodescontopagar"),
            ("Extrato de Adiantamentos", "/relatorioextratoadiantamentocredor"),
        ]),
        ("Contas a Receber",
        [
            ("Contas a Receber", "/contasreceber"), ("Consulta de Títulos", "/consultatituloreceber"),
            ("Baixa de Títulos", "/baixatituloreceber"), ("Abatimentos", "/abatimentocontasreceber"),
            ("Acréscimos e Descontos", "/acrescimos-descontos-Receber"), ("Formas de Recebimento", "/associacao-recebimento"),
            ("Relatório de Contas a Receber", "/relatoriocontasreceber"), ("Relatório de Contas Recebidas", "/relatoriocontasrecebidas"),
            ("Relatório de Baixas", "/relatoriobaixacontasrecebidas"), ("Relatório de Acréscimos e Descontos", "/relatorioacrescimodescontoreceber"),
            ("Extrato de Adiantamentos", "/relatorioextratoadiantamentocliente"),
        ]),
        ("Caixas e Bancos",
        [
            ("Movimentações Financeiras", "/movimentacoes"), ("Transferências", "/transferencias"),
            ("Conciliação", "/conciliacao"), ("Consulta de Saldos", "/consultasaldos"),
            ("Extrato de Conta", "/relatorioextratoconta"), ("Livro Caixa", "/relatoriolivrocaixa"),
        ]),
        ("Cartões de Crédito",
        [
            ("Cartões de Crédito", "/cartaocredito"), ("Lançamentos", "/lancamentoscartao"), ("Fechamento de Fatura", "/fechamentocartao"),
            ("Relatório de Cartões", "/relatoriocartoescredito"), ("Relatório de Lançamentos", "/relatoriolancamentoscartao"),
        ]),
        ("Fluxo de Caixa",
        [
            ("Dashboard", "/fluxocaixadashboard"), ("Matriz", "/relatoriofluxocaixamatriz"),
        ]),
        ("Projetos",
        [
            ("Projetos", "/projeto"), ("Estrutura do Projeto (EAP)", "/estruturaeap"), ("Planejamentos", "/planejamento"),
            ("Estrutura do Planejamento", "/estruturaplanejamento"), ("Unidades de Medida", "/unidademedida"),
            ("Associação Financeira", "/associacaofinanceira"), ("Análise de Desempenho", "/analisedesempenho"),
            ("Relatório de Projetos", "/relatorioprojetos"), ("Relatório de Planejamentos", "/relatorioplanejamentos"),
            ("Relatório de Tarefas do Projeto", "/relatoriotarefasprojeto"), ("Relatório de Tarefas Planejadas", "/relatoriotarefasplanejamento"),
            ("Relatório de Associação Financeira", "/relatorioassociacaofinanceira"), ("Relatório de Unidades de Medida", "/relatoriounidadesmedida"),
        ]),
        ("Ajuda",
        [
            ("Titularidades", "/ajudatitularidade"), ("Clientes", "/ajudacliente"), ("Credores", "/ajudacredor"),
            ("Documentos", "/ajudadocumento"), ("Planos Financeiros", "/ajudaplanofinanceiro"), ("Centros de Custo", "/ajudacentrocusto"),
            ("Bancos", "/ajudabanco"), ("Contas Bancárias", "/ajudacontabanco"), ("Contas Caixa", "/ajudacontacaixa"),
            ("Contas a Pagar", "/ajudacontaspagar"), ("Baixa de Títulos a Pagar", "/ajudabaixatitulopagar"),
            ("Abatimentos a Pagar", "/ajudaabatimentocontaspagar"), ("Operações de Parcelas a Pagar", "/ajudaoperacoesparcelaspagar"),
            ("Contas a Receber", "/ajudacontasreceber"), ("Baixa de Títulos a Receber", "/ajudabaixatituloreceber"),
            ("Abatimentos a Receber", "/ajudaabatimentocontasreceber"), ("Operações de Parcelas a Receber", "/ajudaoperacoesparcelasreceber"),
            ("Movimentações Financeiras", "/ajudamovimentacoesfinanceiras"), ("Transferências", "/ajudatransferencias"),
            ("Conciliação", "/ajudaconciliacao"), ("Cartões de Crédito", "/ajudacartoescredito"),
            ("Projetos", "/ajudaprojetos"), ("Tarefas do Projeto", "/ajudatarefasprojeto"), ("Planejamentos", "/ajudaplanejamento"),
            ("Tarefas Planejadas", "/ajudatarefasplanejamento"), ("Unidades de Medida", "/ajudaunidadesmedida"),
            ("Apoie o Projeto", "/ajudeoprojeto"),
        ]),
    ];

    /// <summary>
    /// The sequence numbers are fixed per source position, so a number used inside a loop repeats
    /// on every pass. That is how Blazor's diff expects loops to be written; giving a loop item a
    /// counter-based number instead would defeat the diff.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudNavMenu>(0);
        // The group's content is a RenderFragment with its own builder, so its sequence numbers
        // form a separate series from the outer builder's.
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(menu =>
        {
            menu.OpenComponent<MudNavLink>(2);
            menu.AddComponentParameter(3, "Href", "/");
            // NavLinkMatch.All makes Início active only on exactly "/". With prefix matching,
            // every route would start with "/", so the home link would look active on every page.
            menu.AddComponentParameter(4, "Match", NavLinkMatch.All);
            menu.AddComponentParameter(5, "Icon", Icons.Material.Filled.Home);
            menu.AddComponentParameter(6, "ChildContent", (RenderFragment)(texto => texto.AddContent(7, "Início")));
            menu.CloseComponent();

            // The tuple is deconstructed on each pass. The inner lambda captures that pass's own
            // links, so each group renders only its own routes.
            foreach (var (modulo, links) in Modulos)
            {
                menu.OpenComponent<MudNavGroup>(8);
                menu.AddComponentParameter(9, "Title", modulo);
                menu.AddComponentParameter(10, "ChildContent", (RenderFragment)(grupo =>
                {
                    foreach (var (titulo, href) in links)
                    {
                        grupo.OpenComponent<MudNavLink>(11);
                        grupo.AddComponentParameter(12, "Href", href);
                        // foreach gives every iteration a fresh titulo, so each link's text lambda
                        // keeps its own title. No id copy is needed here, unlike in the theme
                        // loop.
                        grupo.AddComponentParameter(13, "ChildContent", (RenderFragment)(texto => texto.AddContent(14, titulo)));
                        grupo.CloseComponent();
                    }
                }));
                menu.CloseComponent();
            }

            // The theme group comes after all the modules, at the bottom of the menu.
            menu.OpenComponent<MudNavGroup>(15);
            menu.AddComponentParameter(16, "Title", "Tema");
            menu.AddComponentParameter(17, "Icon", Icons.Material.Filled.Palette);
            menu.AddComponentParameter(18, "ChildContent", (RenderFragment)(grupo =>
            {
                // Numbers 1 to 7 match the seven AppThemes named in the class summary; adding a
                // theme there means raising the upper bound here.
                for (var tema = 1; tema <= 7; tema++)
                {
                    // The for-loop has a single tema variable for all passes, and the click
                    // lambdas run later. Without this copy, every link would call AlterarTema(8),
                    // the value tema holds once the loop ends.
                    var id = tema;
                    grupo.OpenComponent<MudNavLink>(19);
                    // Creating the callback with this as receiver makes NavMenu re-render after
                    // the click completes.
                    grupo.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ThemeService.AlterarTema(id)));
                    // The link text uses the same copied number, so the link labelled "Tema 3"
                    // sets theme 3.
                    grupo.AddComponentParameter(21, "ChildContent", (RenderFragment)(texto => texto.AddContent(22, $"Tema {id}")));
                    grupo.CloseComponent();
                }
            }));
            menu.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
