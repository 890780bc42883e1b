/*
 * Renders a fixed help page for the projects module at /ajudaprojetos, building the MudBlazor tree
 * in code rather than Razor markup. BuildRenderTree lays out a heading, a divider, a paper card
 * and a link button. The card's body comes from RenderContent, which adds an intro paragraph and
 * an expansion-panel group whose panels come from RenderPanels. AddPanel and AddText wrap each
 * call in a region so their own sequence numbers can start at zero, and Markup turns literal HTML
 * strings into child content. The page holds no state, so every render produces the same tree.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
namespace Horizon.Blazor.Components.Pages.Ajuda.Projetos;
/// <summary>
/// The route attribute makes the router serve this component at /ajudaprojetos even though it has
/// no .razor markup.
/// </summary>
[Route("/ajudaprojetos")]
public class AjudaProjetosPage : ComponentBase
{
    /// <summary>
    /// The icon constants hold inline SVG markup, which MudBlazor accepts in its Icon and StartIcon
    /// parameters in place of a named icon constant.
    /// </summary>
    private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

    private const string NewProjectIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M12,7V3H2v18h14v-2h-4v-2h2v-2h-2v-2h2v-2h-2V9h8v6h2V7H12z M6,19H4v-2h2V19z M6,15H4v-2h2V15z M6,11H4V9h2V11z M6,7H4V5h2 V7z M10,19H8v-2h2V19z M10,15H8v-2h2V15z M10,11H8V9h2V11z M10,7H8V5h2V7z M24,19v2h-2v2h-2v-2h-2v-2h2v-2h2v2H24z M18,11h-2v2h2 V11z M18,15h-2v2h2V15z\"/></g>";

    private const string TreeIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M22 11V3h-7v3H9V3H2v8h7V8h2v10h4v3h7v-8h-7v3h-2V8h2v3z\"/>";

    private const string SecurityIcon = "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><path d=\"M12,2L4,5v6.09c0,5.05,3.41,9.76,8,10.91c4.59-1.15,8-5.86,8-10.91V5L12,2z M13,16h-2v-2h2V16z M13,12h-2V7h2V12z\"/></g>";

    private const string ArrowForwardIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4l-1.41 1.41L16.17 11H4v2h12.17l-5.58 5.59L12 20l8-8z\"/>";

    /// <summary>
    /// Sequence numbers here are literal and rise in source order, because Blazor's diffing matches
    /// frames by sequence. Computing them at runtime or reusing one for a different call position
    /// would make updates mismatch frames. Parameters are passed by name, so each string must match
    /// a parameter of that MudBlazor component, or setting parameters fails when the page renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "Color", Color.Primary);
        builder.AddComponentParameter(4, "ChildContent", Markup("Manual de Uso: Gestão de Projetos"));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(5);
        builder.AddComponentParameter(6, "Class", "mb-6");
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(7);
        builder.AddComponentParameter(8, "Class", "pa-6 mb-6");
        builder.AddComponentParameter(9, "Elevation", 3);
        // The cast turns the static method group into a RenderFragment, since
        // AddComponentParameter takes an object and cannot infer the delegate type. RenderContent
        // then renders inside the card with its own sequence numbering.
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment)RenderContent);
        builder.CloseComponent();

        // A plain div with flex classes pushes the single button to the right edge below the card.
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-flex justify-content-end gap-2");
        builder.OpenComponent<MudButton>(13);
        builder.AddComponentParameter(14, "Variant", Variant.Text);
        builder.AddComponentParameter(15, "Color", Color.Primary);
        // Href makes the MudButton render as a link, so clicking navigates to /projeto instead of
        // raising a click handler.
        builder.AddComponentParameter(16, "Href", "/projeto");
        builder.AddComponentParameter(17, "StartIcon", ArrowForwardIcon);
        builder.AddComponentParameter(18, "ChildContent", Markup("Ir para Projetos"));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// This is the card's body. The intro paragraph is passed as HTML, so the &lt;strong&gt; tag
    /// and escaped quotes display as formatting, not as literal text.
    /// </summary>
    private static void RenderContent(RenderTreeBuilder builder)
    {
        AddText(builder, 0, Typo.body1, "mb-4",
            "O módulo de <strong>Projetos</strong> é o coração do planeamento a longo prazo do sistema. É aqui que define os \"guardas-chuvas\" das grandes empreitadas da empresa (ex: \"Construção do Edifício A\", \"Expansão da Matriz\"), permitindo posteriormente alocar orçamentos, cronogramas e centro de custos de forma estruturada.");

        builder.OpenComponent<MudExpansionPanels>(1);
        // MultiExpansion lets the reader keep several panels open at once instead of closing the
        // others when one opens.
        builder.AddComponentParameter(2, "MultiExpansion", true);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderPanels);
        builder.CloseComponent();
    }

    /// <summary>
    /// Each panel body is a lambda RenderFragment with its own sequence space, so numbering inside
    /// each lambda restarts at 0. The outer sequences 0 to 3 only have to differ from one another
    /// within this method.
    /// </summary>
    private static void RenderPanels(RenderTreeBuilder builder)
    {
        AddPanel(builder, 0, "1. Consultar Projetos", SearchIcon, panel =>
        {
            AddText(panel, 0, Typo.body2, "mb-2", "O tela inicial lista todos os projetos da empresa.");
            panel.AddMarkupContent(1,
                "<ul><li><strong>Grelha de Resumo:</strong> Permite ver imediatamente o Código, Nome, período de execução (Início e Término) e o Valor Estimado global do projeto.</li>" +
                "<li><strong>Filtros:</strong> Utilize a barra de pesquisa para localizar projetos por <em>Nome</em>, <em>Código</em> ou <em>Status</em> (Ativos/Inativos).</li></ul>");
        });

        AddPanel(builder, 1, "2. Cadastrar um Novo Projeto", NewProjectIcon, panel =>
        {
            AddText(panel, 0, Typo.body2, "mb-2",
                "Ao clicar em <strong>Novo Projeto</strong>, o sistema automatiza algumas tarefas para facilitar o registo:");
            panel.AddMarkupContent(1,
                "<ul><li><strong>Código Automático:</strong> O sistema analisa o último projeto registado e sugere o próximo número (ex: 001, 002). Não precisa de se preocupar com a sequenciação.</li>" +
                "<li><strong>Nome do Projeto:</strong> Título descritivo da obra ou empreitada.</li>" +
                "<li><strong>Cronograma Global:</strong> Defina a <em>Data de Início</em> e a <em>Data de Término</em> prevista. (Por padrão, o sistema sugere um prazo inicial de 6 meses).</li>" +
                "<li><strong>Valor Estimado:</strong> O orçamento global previsional para todo o projeto.</li></ul>");
            // The alert is written inline rather than through a helper, so its component and
            // parameters use sequences 2 to 5, after the text at 0 and the list at 1.
            panel.OpenComponent<MudAlert>(2);
            panel.AddComponentParameter(3, "Severity", Severity.Info);
            panel.AddComponentParameter(4, "Class", "mt-3");
            panel.AddComponentParameter(5, "ChildContent", Markup(
                "<strong>Dica:</strong> Projetos com o botão \"Ativo\" desligado não aparecerão nas listagens de seleção noutros módulos do sistema (como compras ou orçamentos)."));
            panel.CloseComponent();
        });

        AddPanel(builder, 2, "3. Gestão de Tarefas (A Estrutura Analítica - EAP)", TreeIcon, panel =>
        {
            AddText(panel, 0, Typo.body2, "mb-2",
                "Na visão de Gestão Avançada de Projetos, o sistema suporta a quebra do projeto em \"Tarefas\" (ou Work Breakdown Structure - WBS).");
            AddText(panel, 1, Typo.body2, "mb-2 text-muted",
                "<em>*Nota Técnica: O tela principal regista o \"Cabeçalho\" do Projeto. A quebra em tarefas é processada internamente pela API de forma estruturada:</em>");
            panel.AddMarkupContent(2,
                "<ul><li><strong>Máscara:</strong> Define a hierarquia. Ex: <code>1.</code> (Sintética), <code>1.1</code> (Analítica).</li>" +
                "<li><strong>Tipo:</strong> <em>Sintética</em> (agrupadora, não recebe valores diretos) ou <em>Analítica</em> (a ponta da árvore, onde as execuções e compras ocorrem).</li>" +
                "<li><strong>Quantidades e Valores:</strong> As tarefas analíticas guardam a Unidade de Medida, Quantidade, Valor Unitário e o Valor Total orçado para aquele micro-passo.</li></ul>");
        });

        AddPanel(builder, 3, "4. Regras de Exclusão e Segurança", SecurityIcon, panel =>
        {
            AddText(panel, 0, Typo.body2, "mb-2",
                "Devido ao impacto de um Projeto em todo o ERP, existem regras de segurança na eliminação:");
            panel.AddMarkupContent(1,
                "<ul><li><strong>Bloqueio de Exclusão:</strong> Não é possível apagar o projeto se o gestor de obra já tiver criado um <strong>Planeamento</strong> associado a ele. O sistema emitirá um aviso e sugerirá que \"Inative\" o projeto em vez de o apagar.</li>" +
                "<li><strong>Exclusão Segura (Em Cascata):</strong> Se o projeto estiver vazio de planeamentos e for excluído, o sistema limpa automaticamente a árvore de \"Tarefas\" associadas a ele para não deixar lixo na base de dados.</li></ul>");
        });
    }

    /// <summary>
    /// OpenRegion gives this call its own sequence scope. That way the inner 0 to 3 never collide
    /// with frames at the caller's level, and the caller supplies only one sequence per panel. The
    /// text string is MudExpansionPanel's header. The content fragment becomes the body.
    /// </summary>
    private static void AddPanel(RenderTreeBuilder builder, int sequence, string text, string icon, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudExpansionPanel>(0);
        builder.AddComponentParameter(1, "Text", text);
        builder.AddComponentParameter(2, "Icon", icon);
        builder.AddComponentParameter(3, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Like AddPanel, this scopes the MudText frames in a region, so repeated calls in one fragment
    /// need distinct outer sequences only, such as 0 and 1 in the third panel. The markup string
    /// goes through Markup, so any HTML in it is inserted as-is rather than encoded.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string cssClass, string markup)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", typo);
        builder.AddComponentParameter(2, "Class", cssClass);
        builder.AddComponentParameter(3, "ChildContent", Markup(markup));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Each call returns a new fragment that emits the string as raw markup frame 0. Blazor does
    /// not HTML-encode it, which is why tags like &lt;ul&gt; and &lt;strong&gt; in the help text
    /// render as elements.
    /// </summary>
    private static RenderFragment Markup(string html) => builder => builder.AddMarkupContent(0, html);
}
