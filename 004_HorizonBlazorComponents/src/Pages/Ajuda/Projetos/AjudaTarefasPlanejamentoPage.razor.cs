/*
 * Renders a static help page, in Portuguese, that explains how to turn a planning's task list into
 * a schedule. The page has a title, a divider, a card holding an introduction and four expandable
 * sections, and a row of two navigation buttons. The whole tree is built by hand in
 * BuildRenderTree through RenderTreeBuilder calls, and child content is nested through
 * RenderFragment lambdas. The class has no state, parameters or event handlers, so every render
 * produces the same output. The string constants are SVG fragments handed to MudBlazor components
 * as icon markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.Projetos;

/// <summary>
/// Maps the component to the /ajudatarefasplanejamento URL so the router renders it as a page; the
/// buttons at the bottom link on to /planejamento and /estruturaplanejamento.
/// </summary>
[Route("/ajudatarefasplanejamento")]
public class AjudaTarefasPlanejamentoPage : ComponentBase
{
    /// <summary>
    /// Inner SVG markup with no enclosing svg element, in the same form as MudBlazor's built-in
    /// icon strings; it is passed as the Icon of the first expansion panel, and the sibling
    /// constants are used the same way.
    /// </summary>
    private const string IconeLista = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 5v14H5V5h14m1.1-2H3.9c-.5 0-.9.4-.9.9v16.2c0 .4.4.9.9.9h16.2c.4 0 .9-.5.9-.9V3.9c0-.5-.5-.9-.9-.9zM11 7h6v2h-6V7zm0 4h6v2h-6v-2zm0 4h6v2h-6zM7 7h2v2H7zm0 4h2v2H7zm0 4h2v2H7z\"/>";

    /// <summary>
    /// Icon for the second panel, about setting a task's dates.
    /// </summary>
    private const string IconeCalendario = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 11H7v2h2v-2zm4 0h-2v2h2v-2zm4 0h-2v2h2v-2zm2-7h-1V2h-2v2H8V2H6v2H5c-1.11 0-1.99.9-1.99 2L3 20c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2zm0 16H5V9h14v11z\"/>";

    /// <summary>
    /// Icon for the third panel, about computed dates of grouping tasks; its content is wrapped in
    /// g groups, which is still valid inner SVG markup.
    /// </summary>
    private const string IconeCalculo = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M19,3H5C3.9,3,3,3.9,3,5v14c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.1,3,19,3z M13.03,7.06L14.09,6l1.41,1.41 L16.91,6l1.06,1.06l-1.41,1.41l1.41,1.41l-1.06,1.06L15.5,9.54l-1.41,1.41l-1.06-1.06l1.41-1.41L13.03,7.06z M6.25,7.72h5v1.5h-5 V7.72z M11.5,16h-2v2H8v-2H6v-1.5h2v-2h1.5v2h2V16z M18,17.25h-5v-1.5h5V17.25z M18,14.75h-5v-1.5h5V14.75z\"/></g>";

    /// <summary>
    /// Icon for the fourth panel, about rules and validations.
    /// </summary>
    private const string IconeRegras = "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><path d=\"M12,2L4,5v6.09c0,5.05,3.41,9.76,8,10.91c4.59-1.15,8-5.86,8-10.91V5L12,2z M13,16h-2v-2h2V16z M13,12h-2V7h2V12z\"/></g>";

    /// <summary>
    /// Start icon of the button that leads back to the planning list.
    /// </summary>
    private const string IconeVoltar = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>";

    /// <summary>
    /// End icon of the button that leads to the structure editor.
    /// </summary>
    private const string IconeEstrutura = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M22 11V3h-7v3H9V3H2v8h7V8h2v10h4v3h7v-8h-7v3h-2V8h2v3z\"/>";

    /// <summary>
    /// Each integer is a sequence number that Blazor's diff uses to match frames between renders,
    /// so each call site keeps a fixed, unique number, and the numbers rise in source order. Every
    /// Open call must be matched by a Close call before the next sibling starts, or the frame tree
    /// is malformed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Title heading in h4 typography and the primary color. Plain parameters go through
        // AddComponentParameter, while ChildContent is passed with AddAttribute and a
        // RenderFragment cast so the lambda has the delegate type MudText expects.
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "Color", Color.Primary);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(titulo =>
        {
            // AddContent inserts the title as text, which Blazor HTML-encodes, unlike the
            // AddMarkupContent calls below that carry raw tags such as strong, ol and li.
            titulo.AddContent(5, "Manual de Uso: EAP do Planejamento (Cronograma)");
        }));
        builder.CloseComponent();
        // Whitespace-only markup between siblings; browsers collapse it, so it only mirrors the
        // line breaks of the page layout.
        builder.AddMarkupContent(6, "\n");

        builder.OpenComponent<MudDivider>(7);
        builder.AddComponentParameter(8, "Class", "mb-6");
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\n\n");

        // Elevated card holding the introduction and the panels. Its ChildContent lambda gets its
        // own builder, named papel, yet keeps counting sequence numbers on from the outer builder.
        builder.OpenComponent<MudPaper>(10);
        builder.AddComponentParameter(11, "Class", "pa-6 mb-6");
        builder.AddComponentParameter(12, "Elevation", 3);
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(papel =>
        {
            papel.OpenComponent<MudText>(14);
            papel.AddComponentParameter(15, "Typo", Typo.body1);
            papel.AddComponentParameter(16, "Class", "mb-4");
            papel.AddAttribute(17, "ChildContent", (RenderFragment)(intro =>
            {
                // The introduction is split into three markup chunks so the bold phrases can be
                // inline HTML. Each chunk is inserted unescaped, so a literal < or & in the text
                // would be parsed as markup.
                intro.AddMarkupContent(18, "\n        O tela ");
                intro.AddMarkupContent(19, "<strong>EAP do Planejamento</strong> é onde transforma a lista de tarefas num ");
                intro.AddMarkupContent(20, "<strong>Cronograma</strong> executável. Aqui vai definir o período de execução de cada tarefa (quando começa e quando acaba) para que possa posteriormente acompanhar a evolução física da obra e comparar com o que foi executado.\n    ");
            }));
            papel.CloseComponent();
            papel.AddMarkupContent(21, "\n\n    ");

            // With MultiExpansion set to true, readers can keep several sections open at once
            // instead of having the others collapse when one opens.
            papel.OpenComponent<MudExpansionPanels>(22);
            papel.AddComponentParameter(23, "MultiExpansion", true);
            papel.AddAttribute(24, "ChildContent", (RenderFragment)(paineis =>
            {
                // All four panels share one shape: Text holds the numbered heading, Icon holds one
                // of the constants, and ChildContent holds a body2 paragraph followed by a raw
                // HTML list.
                paineis.OpenComponent<MudExpansionPanel>(25);
                paineis.AddComponentParameter(26, "Text", "1. Aceder ao Cronograma de um Planejamento");
                paineis.AddComponentParameter(27, "Icon", IconeLista);
                paineis.AddAttribute(28, "ChildContent", (RenderFragment)(painel =>
                {
                    painel.OpenComponent<MudText>(29);
                    painel.AddComponentParameter(30, "Typo", Typo.body2);
                    painel.AddComponentParameter(31, "Class", "mb-2");
                    painel.AddAttribute(32, "ChildContent", (RenderFragment)(texto =>
                    {
                        texto.AddMarkupContent(33, "\n                O tela inicial apresenta todos os Planejamentos registados no sistema.\n            ");
                    }));
                    painel.CloseComponent();
                    painel.AddMarkupContent(34, "\n            ");
                    painel.AddMarkupContent(35, "<ol><li>Localize o Planejamento desejado na lista.</li>\n                <li>Clique no botão <strong>Montar Cronograma</strong>. O sistema abrirá o painel de edição dividido em duas partes (Formulário à esquerda, Cronograma à direita).</li></ol>\n            ");

                    // Info alert under the steps that describes the synchronize button, which
                    // pulls newly added tasks of the project's structure into the schedule; this
                    // page only describes that action and does not perform it.
                    painel.OpenComponent<MudAlert>(36);
                    painel.AddComponentParameter(37, "Severity", Severity.Info);
                    painel.AddComponentParameter(38, "Class", "mt-2");
                    painel.AddAttribute(39, "ChildContent", (RenderFragment)(alerta =>
                    {
                        alerta.AddMarkupContent(40, "\n                Pode usar o botão ");
                        alerta.AddMarkupContent(41, "<strong>Sincronizar EAP do Projeto</strong> (no topo do tela) para garantir que todas as tarefas da EAP original estão presentes no cronograma. Se a engenharia adicionou um item novo ao orçamento, este botão puxa essa tarefa para aqui.\n            ");
                    }));
                    painel.CloseComponent();
                }));
                paineis.CloseComponent();
                paineis.AddMarkupContent(42, "\n\n        ");

                paineis.OpenComponent<MudExpansionPanel>(43);
                paineis.AddComponentParameter(44, "Text", "2. Como Agendar uma Tarefa (Definir Datas)");
                paineis.AddComponentParameter(45, "Icon", IconeCalendario);
                paineis.AddAttribute(46, "ChildContent", (RenderFragment)(painel =>
                {
                    painel.OpenComponent<MudText>(47);
                    painel.AddComponentParameter(48, "Typo", Typo.body2);
                    painel.AddComponentParameter(49, "Class", "mb-2");
                    painel.AddAttribute(50, "ChildContent", (RenderFragment)(texto =>
                    {
                        // States that only analytic (leaf) tasks receive dates, which prepares the
                        // next panel's account of how parent dates are derived.
                        texto.AddMarkupContent(51, "\n                O agendamento é feito ");
                        texto.AddMarkupContent(52, "<strong>apenas nas Tarefas Analíticas</strong> (as tarefas executáveis, no nível mais baixo da árvore).\n            ");
                    }));
                    painel.CloseComponent();
                    painel.AddMarkupContent(53, "\n            ");
                    // Ordered steps for editing a leaf task. The text says the form derives a
                    // duration in days from the two dates, but that calculation is not done by
                    // this page.
                    painel.AddMarkupContent(54, "<ol><li>Na tabela do \"Cronograma do Projeto\" (lado direito), localize a Tarefa Analítica que pretende agendar.</li>\n                <li>Clique no botão amarelo <strong>Editar</strong> (com o ícone de lápis) correspondente a essa linha. O formulário à esquerda será preenchido com os dados dessa tarefa.</li>\n                <li>No formulário, escolha a <strong>Data de Início</strong> e a <strong>Data de Término</strong> previstas.</li>\n                <li>O sistema calculará automaticamente a <strong>Duração Estimada</strong> em dias para o ajudar.</li>\n                <li>Clique em <strong>Salvar Datas</strong>.</li></ol>");
                }));
                paineis.CloseComponent();
                paineis.AddMarkupContent(55, "\n\n        ");

                paineis.OpenComponent<MudExpansionPanel>(56);
                paineis.AddComponentParameter(57, "Text", "3. O Cálculo Automático das Tarefas Sintéticas");
                paineis.AddComponentParameter(58, "Icon", IconeCalculo);
                paineis.AddAttribute(59, "ChildContent", (RenderFragment)(painel =>
                {
                    painel.OpenComponent<MudText>(60);
                    painel.AddComponentParameter(61, "Typo", Typo.body2);
                    painel.AddComponentParameter(62, "Class", "mb-2");
                    painel.AddAttribute(63, "ChildContent", (RenderFragment)(texto =>
                    {
                        texto.AddMarkupContent(64, "\n                Tal como no Orçamento a máscara soma os valores, no Cronograma ");
                        texto.AddMarkupContent(65, "<strong>a máscara calcula as datas</strong>. Não precisa de (nem consegue) editar as datas de uma Tarefa Sintética (os agrupadores, como \"1. Fundações\" ou \"2. Estrutura\").\n            ");
                    }));
                    painel.CloseComponent();
                    painel.AddMarkupContent(66, "\n            ");
                    // Describes the bottom-up roll-up. For example, by the text's rule, children
                    // spanning days 3–10 and 5–20 give a parent spanning days 3–20: the earliest
                    // child start and the latest child end.
                    painel.AddMarkupContent(67, "<ul><li><strong>Como Funciona:</strong> Quando clica em \"Salvar Datas\" numa tarefa Analítica, o sistema recalcula automaticamente a árvore \"de baixo para cima\".</li>\n                <li>A data de <strong>Início</strong> da Tarefa Sintética será a data mais antiga (o início mais cedo) de todas as suas tarefas filhas.</li>\n                <li>A data de <strong>Término</strong> da Tarefa Sintética será a data mais recente (o fim mais tardio) de todas as suas tarefas filhas.</li></ul>");
                }));
                paineis.CloseComponent();
                paineis.AddMarkupContent(68, "\n\n        ");

                paineis.OpenComponent<MudExpansionPanel>(69);
                paineis.AddComponentParameter(70, "Text", "4. Regras e Validações");
                paineis.AddComponentParameter(71, "Icon", IconeRegras);
                paineis.AddAttribute(72, "ChildContent", (RenderFragment)(painel =>
                {
                    painel.OpenComponent<MudText>(73);
                    painel.AddComponentParameter(74, "Typo", Typo.body2);
                    painel.AddComponentParameter(75, "Class", "mb-2");
                    painel.AddAttribute(76, "ChildContent", (RenderFragment)(texto =>
                    {
                        texto.AddMarkupContent(77, "\n                O sistema possui validações automáticas para evitar erros no cronograma:\n            ");
                    }));
                    painel.CloseComponent();
                    painel.AddMarkupContent(78, "\n            ");
                    // Lists a single validation, that the end date may not precede the start date,
                    // and quotes the red alert message; the quoted text is fixed copy here and is
                    // not read from the form.
                    painel.AddMarkupContent(79, "<ul><li><strong>Cronologia:</strong> O sistema impede o registo se tentar colocar uma \"Data de Término\" que seja anterior à \"Data de Início\". Nesse caso, emitirá um alerta a vermelho (\"A data de término não pode ser anterior à data de início.\").</li></ul>");
                }));
                paineis.CloseComponent();
            }));
            papel.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(80, "\n\n");

        // A plain div, opened with OpenElement rather than as a component, lays out the two
        // buttons in a flex row with a gap; its class goes through AddAttribute because it is an
        // HTML attribute, not a component parameter.
        builder.OpenElement(81, "div");
        builder.AddAttribute(82, "class", "d-flex justify-content-end gap-2");

        // Text-variant button back to the planning list. Href makes MudButton render as a link, so
        // navigation needs no click handler.
        builder.OpenComponent<MudButton>(83);
        builder.AddComponentParameter(84, "Variant", Variant.Text);
        builder.AddComponentParameter(85, "Color", Color.Primary);
        builder.AddComponentParameter(86, "Href", "/planejamento");
        builder.AddComponentParameter(87, "StartIcon", IconeVoltar);
        builder.AddAttribute(88, "ChildContent", (RenderFragment)(botao =>
        {
            // The label carries surrounding newlines and spaces, which HTML collapses when
            // displayed.
            botao.AddMarkupContent(89, "\n        Ir para Planejamentos\n    ");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(90, "\n    ");

        // Filled, success-colored button leading to the structure editor, with its icon placed
        // after the label through EndIcon.
        builder.OpenComponent<MudButton>(91);
        builder.AddComponentParameter(92, "Variant", Variant.Filled);
        builder.AddComponentParameter(93, "Color", Color.Success);
        builder.AddComponentParameter(94, "Href", "/estruturaplanejamento");
        builder.AddComponentParameter(95, "EndIcon", IconeEstrutura);
        builder.AddAttribute(96, "ChildContent", (RenderFragment)(botao =>
        {
            botao.AddMarkupContent(97, "\n        Ir para EAP do Planejamento\n    ");
        }));
        builder.CloseComponent();

        // Closes the div opened above; it has to follow both buttons' CloseComponent calls so the
        // buttons stay nested inside it.
        builder.CloseElement();
    }
}
