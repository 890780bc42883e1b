/*
 * Renders a fixed help page, in Portuguese, about building a project's work breakdown structure.
 * The page has a title and divider, then a raised paper with an intro paragraph and four expansion
 * panels of help text, then a row of two link buttons. All of it is built by hand in
 * BuildRenderTree. Each nested RenderFragment lambda becomes the child content of the component
 * opened just before it. The component has no parameters, injected services or state, so every
 * render produces the same tree.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.Projetos
{
    /// <summary>
    /// The router serves this component at this one path, with no route parameters. Its only
    /// outgoing navigation is through the two buttons at the bottom.
    /// </summary>
    [Route("/ajudatarefasprojeto")]
    public class AjudaTarefasProjetoPage : ComponentBase
    {
        /// <summary>
        /// The integer passed to each builder call is a sequence number that the renderer's diff
        /// uses to match frames between renders. Here the numbers are literals running from 0 to
        /// 112 in source order, continuing through the nested lambdas. New content should get its
        /// own unused literal rather than reusing one. Component parameter names such as "Typo" or
        /// "Class" are plain strings, so a misspelled name is only rejected when the component
        /// receives its parameters at render time, not at compile time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The title opens a component frame; its parameters and child content must be added
            // before the matching CloseComponent, and opens and closes nest like tags.
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "Color", Color.Primary);
            // ChildContent is a RenderFragment, so it is passed with AddAttribute. The lambda
            // receives its own builder, which the MudText invokes when it renders its content.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(title =>
            {
                title.AddMarkupContent(5, "Manual de Uso: Estrutura Analítica do Projeto (EAP)");
            }));
            builder.CloseComponent();
            // Whitespace-only markup keeps the spacing between elements; removing it changes only
            // text nodes, not layout components.
            builder.AddMarkupContent(6, "\n");
            // The divider takes no child content, so it is closed right after its class parameter.
            builder.OpenComponent<MudDivider>(7);
            builder.AddComponentParameter(8, "Class", "mb-6");
            builder.CloseComponent();
            builder.AddMarkupContent(9, "\n\n");

            // The paper wraps both the intro text and the expansion panels; its padding and margin
            // come from the class string and its shadow from Elevation 3.
            builder.OpenComponent<MudPaper>(10);
            builder.AddComponentParameter(11, "Class", "pa-6 mb-6");
            builder.AddComponentParameter(12, "Elevation", 3);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudText>(14);
                paper.AddComponentParameter(15, "Typo", Typo.body1);
                paper.AddComponentParameter(16, "Class", "mb-4");
                paper.AddAttribute(17, "ChildContent", (RenderFragment)(intro =>
                {
                    intro.AddMarkupContent(18, "\n        A ");
                    // AddMarkupContent inserts its string as raw HTML without encoding. The strong
                    // tag therefore renders as an element, and any edit to this text must stay
                    // well-formed markup.
                    intro.AddMarkupContent(19, "<strong>Estrutura Analítica do Projeto (EAP)</strong>, também conhecida por WBS (Work Breakdown Structure), é onde o projeto ganha forma. Permite desdobrar o orçamento global de um projeto em pequenas tarefas hierárquicas, facilitando o acompanhamento físico e financeiro passo a passo.\n    ");
                }));
                paper.CloseComponent();
                paper.AddMarkupContent(20, "\n\n    ");

                paper.OpenComponent<MudExpansionPanels>(21);
                // With MultiExpansion on, any number of panels can be open at once; without it,
                // opening one panel collapses the others.
                paper.AddComponentParameter(22, "MultiExpansion", true);
                paper.AddAttribute(23, "ChildContent", (RenderFragment)(panels =>
                {
                    panels.OpenComponent<MudExpansionPanel>(24);
                    // Text is the panel header label. The panels are numbered only by this text,
                    // so reordering them means renumbering the labels by hand.
                    panels.AddComponentParameter(25, "Text", "1. Aceder à EAP do Projeto");
                    // Icon takes SVG inner markup that is drawn in the panel header; this string
                    // is identical to the EndIcon of the last button.
                    panels.AddComponentParameter(26, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M22 11V3h-7v3H9V3H2v8h7V8h2v10h4v3h7v-8h-7v3h-2V8h2v3z\"/>");
                    panels.AddAttribute(27, "ChildContent", (RenderFragment)(panel =>
                    {
                        panel.OpenComponent<MudText>(28);
                        panel.AddComponentParameter(29, "Typo", Typo.body2);
                        panel.AddComponentParameter(30, "Class", "mb-2");
                        panel.AddAttribute(31, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddMarkupContent(32, "\n                O tela inicial apresenta uma lista de todos os projetos ativos da empresa.\n            ");
                        }));
                        panel.CloseComponent();
                        panel.AddMarkupContent(33, "\n            ");
                        // The whole bullet list is one raw-HTML frame, so adding or changing an
                        // item means editing this string rather than adding builder calls.
                        panel.AddMarkupContent(34, "<ul><li>Localize o projeto que pretende detalhar e clique em <strong>Montar EAP</strong>.</li>\n                <li>O tela irá transformar-se num painel duplo: à esquerda, o formulário de tarefas, e à direita, a árvore com a estrutura já montada.</li></ul>");
                    }));
                    panels.CloseComponent();
                    panels.AddMarkupContent(35, "\n\n        ");

                    panels.OpenComponent<MudExpansionPanel>(36);
                    panels.AddComponentParameter(37, "Text", "2. Entender a Matemática da Máscara");
                    panels.AddComponentParameter(38, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M2 17h2v.5H3v1h1v.5H2v1h3v-4H2v1zm1-9h1V4H2v1h1v3zm-1 3h1.8L2 13.1v.9h3v-1H3.2L5 10.9V10H2v1zm5-6v2h14V5H7zm0 14h14v-2H7v2zm0-6h14v-2H7v2z\"/>");
                    panels.AddAttribute(39, "ChildContent", (RenderFragment)(panel =>
                    {
                        panel.OpenComponent<MudText>(40);
                        panel.AddComponentParameter(41, "Typo", Typo.body2);
                        panel.AddComponentParameter(42, "Class", "mb-2");
                        panel.AddAttribute(43, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddMarkupContent(44, "\n                O segredo da EAP está no campo ");
                            text.AddMarkupContent(45, "<strong>Máscara</strong>. É este código que diz ao sistema quem é pai e quem é filho.\n            ");
                        }));
                        panel.CloseComponent();
                        panel.AddMarkupContent(46, "\n            ");
                        // Code tags render the example mask values in monospace; this list and the
                        // alert below share the same panel fragment.
                        panel.AddMarkupContent(47, "<ul><li><strong>O Nível Pai (Apenas um número):</strong> Ex: <code>1</code> (Infraestrutura), <code>2</code> (Superestrutura).</li>\n                <li><strong>O Nível Filho (Separado por pontos):</strong> Ex: <code>1.1</code> (Fundações), <code>1.2</code> (Alvenaria de Embasamento).</li>\n                <li><strong>O Nível Neto:</strong> Ex: <code>1.1.1</code> (Escavação manual).</li></ul>\n            ");
                        // The info alert is nested in the panel after the list and must be closed
                        // inside this lambda, before the panel fragment ends.
                        panel.OpenComponent<MudAlert>(48);
                        panel.AddComponentParameter(49, "Severity", Severity.Info);
                        panel.AddComponentParameter(50, "Class", "mt-3");
                        panel.AddAttribute(51, "ChildContent", (RenderFragment)(alert =>
                        {
                            alert.AddMarkupContent(52, "<strong>Ordem Automática:</strong> O sistema organiza a árvore no tela e nos relatórios baseando-se unicamente na numeração destas máscaras.\n            ");
                        }));
                        panel.CloseComponent();
                    }));
                    panels.CloseComponent();
                    panels.AddMarkupContent(53, "\n\n        ");

                    panels.OpenComponent<MudExpansionPanel>(54);
                    panels.AddComponentParameter(55, "Text", "3. Sintética vs Analítica");
                    panels.AddComponentParameter(56, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\" x=\"0\"/></g><g><g><g><path d=\"M9.01,14H2v2h7.01v3L13,15l-3.99-4V14z M14.99,13v-3H22V8h-7.01V5L11,9L14.99,13z\"/></g></g></g>");
                    panels.AddAttribute(57, "ChildContent", (RenderFragment)(panel =>
                    {
                        panel.OpenComponent<MudText>(58);
                        panel.AddComponentParameter(59, "Typo", Typo.body2);
                        panel.AddComponentParameter(60, "Class", "mb-2");
                        panel.AddAttribute(61, "ChildContent", (RenderFragment)(text =>
                        {
                            // The escaped quotes are C# string escapes and render as ordinary
                            // double quotes in the page.
                            text.AddMarkupContent(62, "\n                Ao criar uma tarefa, é obrigatório definir o seu \"Tipo\":\n            ");
                        }));
                        panel.CloseComponent();
                        panel.AddMarkupContent(63, "\n            \n            ");
                        // The two subtitle2 headings split this panel into grouping and execution
                        // sections; mt-3 mb-1 gives each one space above and a small gap below.
                        panel.OpenComponent<MudText>(64);
                        panel.AddComponentParameter(65, "Typo", Typo.subtitle2);
                        panel.AddComponentParameter(66, "Class", "mt-3 mb-1");
                        panel.AddAttribute(67, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddMarkupContent(68, "Tarefas Sintéticas (Os Agrupadores)");
                        }));
                        panel.CloseComponent();
                        panel.AddMarkupContent(69, "\n            ");
                        // This list describes grouping tasks; the help text is only displayed
                        // here, and nothing in this component enforces what it says.
                        panel.AddMarkupContent(70, "<ul><li>Servem apenas para criar as \"pastas\" da árvore (ex: <code>1</code> ou <code>1.1</code>).</li>\n                <li><strong>Não recebem valores diretamente.</strong> Não pode inserir quantidades nem valores unitários numa tarefa Sintética.</li>\n                <li>Na grelha, aparecem destacadas com fundo cinzento e letra a negrito.</li></ul>\n\n            ");
                        panel.OpenComponent<MudText>(71);
                        panel.AddComponentParameter(72, "Typo", Typo.subtitle2);
                        panel.AddComponentParameter(73, "Class", "mt-3 mb-1");
                        panel.AddAttribute(74, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddMarkupContent(75, "Tarefas Analíticas (A Execução)");
                        }));
                        panel.CloseComponent();
                        panel.AddMarkupContent(76, "\n            ");
                        // The product of quantity and unit value is described in text only; this
                        // page performs no calculation and reads no task data.
                        panel.AddMarkupContent(77, "<ul><li>São a \"ponta\" da árvore (ex: <code>1.1.1</code>).</li>\n                <li>São as únicas tarefas onde vai inserir uma <strong>Unidade de Medida</strong> (ex: M2, KG, UN), a <strong>Quantidade</strong> necessária e o <strong>Valor Unitário</strong> previsto.</li>\n                <li>O sistema multiplicará a Quantidade pelo Valor Unitário para gerar o \"Subtotal Previsto\" dessa linha.</li></ul>");
                    }));
                    panels.CloseComponent();
                    panels.AddMarkupContent(78, "\n\n        ");

                    panels.OpenComponent<MudExpansionPanel>(79);
                    panels.AddComponentParameter(80, "Text", "4. O Recálculo Automático (Magia da EAP)");
                    panels.AddComponentParameter(81, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M19.03,3.56c-1.67-1.39-3.74-2.3-6.03-2.51v2.01c1.73,0.19,3.31,0.88,4.61,1.92L19.03,3.56z\"/><path d=\"M11,3.06V1.05C8.71,1.25,6.64,2.17,4.97,3.56l1.42,1.42C7.69,3.94,9.27,3.25,11,3.06z\"/><path d=\"M4.98,6.39L3.56,4.97C2.17,6.64,1.26,8.71,1.05,11h2.01C3.25,9.27,3.94,7.69,4.98,6.39z\"/><path d=\"M20.94,11h2.01c-0.21-2.29-1.12-4.36-2.51-6.03l-1.42,1.42C20.06,7.69,20.75,9.27,20.94,11z\"/><polygon points=\"7,12 10.44,13.56 12,17 13.56,13.56 17,12 13.56,10.44 12,7 10.44,10.44\"/><path d=\"M12,21c-3.11,0-5.85-1.59-7.46-4H7v-2H1v6h2v-2.7c1.99,2.84,5.27,4.7,9,4.7c4.87,0,9-3.17,10.44-7.56l-1.96-0.45 C19.25,18.48,15.92,21,12,21z\"/></g></g>");
                    panels.AddAttribute(82, "ChildContent", (RenderFragment)(panel =>
                    {
                        panel.OpenComponent<MudText>(83);
                        panel.AddComponentParameter(84, "Typo", Typo.body2);
                        panel.AddComponentParameter(85, "Class", "mb-2");
                        panel.AddAttribute(86, "ChildContent", (RenderFragment)(text =>
                        {
                            // The panel's intro sentence comes before the ordered list, with
                            // whitespace markup between them to keep the line break.
                            text.AddMarkupContent(87, "\n                Não precisa de usar a calculadora. Sempre que Salva ou Exclui uma tarefa, o sistema atualiza o projeto inteiro em tempo real:\n            ");
                        }));
                        panel.CloseComponent();
                        panel.AddMarkupContent(88, "\n            ");
                        // The ol element numbers the three steps automatically in the browser, so
                        // the items carry no numbers of their own.
                        panel.AddMarkupContent(89, "<ol><li>Calcula o total das tarefas Analíticas novas.</li>\n                <li>Procura a tarefa Sintética \"pai\" dessa analítica e atualiza o saldo do pai.</li>\n                <li>Soma todas as tarefas da obra e vai ao cadastro principal do projeto atualizar o <strong>Valor Estimado Total</strong> que configurou no tela de Gestão de Projetos!</li></ol>\n            ");
                        panel.OpenComponent<MudText>(90);
                        panel.AddComponentParameter(91, "Typo", Typo.body2);
                        // text-muted is added beside mt-2 to show this closing note in a lighter
                        // color below the list.
                        panel.AddComponentParameter(92, "Class", "mt-2 text-muted");
                        panel.AddAttribute(93, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddMarkupContent(94, "\n                Por isso, se vir uma tarefa Sintética com o valor R$ 10.000, significa que a soma de todas as Analíticas \"debaixo\" dessa máscara perfaz esse montante.\n            ");
                        }));
                        panel.CloseComponent();
                    }));
                    // Closing the fourth panel ends the ExpansionPanels child content; the
                    // following closes unwind the paper.
                    panels.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            // The paper closes here, so the button row below sits outside it at the top level of
            // the page.
            builder.CloseComponent();
            builder.AddMarkupContent(95, "\n\n");

            // The container is a plain HTML element, so it is opened with OpenElement and must end
            // with CloseElement. Its class attribute has to be added before any child frame,
            // because the builder accepts attributes only directly after the open.
            builder.OpenElement(96, "div");
            builder.AddAttribute(97, "class", "d-flex justify-content-end gap-2");
            // A MudButton with Href navigates to that path when clicked instead of raising a click
            // handler; the text variant renders it without a filled background.
            builder.OpenComponent<MudButton>(98);
            builder.AddComponentParameter(99, "Variant", Variant.Text);
            builder.AddComponentParameter(100, "Color", Color.Primary);
            builder.AddComponentParameter(101, "Href", "/projeto");
            // StartIcon places the SVG markup before the label.
            builder.AddComponentParameter(102, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>");
            builder.AddAttribute(103, "ChildContent", (RenderFragment)(label =>
            {
                label.AddMarkupContent(104, "\n        Ir para Projetos\n    ");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(105, "\n    ");
            // The second button is filled with the Success color so it stands out from the plain
            // link beside it; EndIcon places its icon after the label.
            builder.OpenComponent<MudButton>(106);
            builder.AddComponentParameter(107, "Variant", Variant.Filled);
            builder.AddComponentParameter(108, "Color", Color.Success);
            builder.AddComponentParameter(109, "Href", "/estruturaeap");
            builder.AddComponentParameter(110, "EndIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M22 11V3h-7v3H9V3H2v8h7V8h2v10h4v3h7v-8h-7v3h-2V8h2v3z\"/>");
            builder.AddAttribute(111, "ChildContent", (RenderFragment)(label =>
            {
                label.AddMarkupContent(112, "\n        Ir para Montagem EAP\n    ");
            }));
            builder.CloseComponent();
            // This closes the flex container and is the last frame of the render tree.
            builder.CloseElement();
        }
    }
}
