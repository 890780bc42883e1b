/*
 * Renders a fixed help page at the route /ajudacentrocusto about the cost-center register
 * (searching, creating or editing, and deletion rules), ending with a link to that register at
 * /centrocusto. BuildRenderTree holds all the logic and emits, in order, a heading, a divider, a
 * paper card with an intro paragraph and three expandable panels, and a right-aligned navigation
 * button. The component has no state, parameters or event handlers, so every render produces the
 * same frames. Nested content reaches each MudBlazor component as a RenderFragment lambda with its
 * own builder variable, which that component invokes when it renders its body.
 */
#nullable disable
#pragma warning disable 1591

namespace Horizon.Blazor.Components.Pages.Ajuda.Essenciais
{
    #line hidden
    using Microsoft.AspNetCore.Components;
    #nullable restore
    [Microsoft.AspNetCore.Components.RouteAttribute("/ajudacentrocusto")]
    public partial class AjudaCentrosCustoPage : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Blazor calls this on each render to describe the UI as a flat sequence of frames. Every
        /// call takes a sequence number that is a literal, rising in source order; the renderer
        /// uses these numbers to match frames between renders, so they must stay unique constants,
        /// never computed, when content is added or moved.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // OpenComponent starts a component frame. All of its parameters must be added before
            // any nested frame, and every Open must be matched by a Close in the same builder, or
            // the tree is malformed.
            __builder.OpenComponent<global::MudBlazor.MudText>(0);
            // Typo.h4 picks the heading typography. Class "mb-4" is a spacing utility class that
            // adds bottom margin, and Color.Primary takes the theme's primary color.
            __builder.AddComponentParameter(1, "Typo", (object)(global::MudBlazor.Typo.h4));
            __builder.AddComponentParameter(2, "Class", (object)("mb-4"));
            __builder.AddComponentParameter(3, "Color", (object)(global::MudBlazor.Color.Primary));
            // Child content goes through AddAttribute with a RenderFragment cast. The lambda gets
            // its own builder (__builder2) and runs only when MudText renders its body, not at
            // this point in the method.
            __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // AddContent emits HTML-encoded text. The later AddMarkupContent calls insert raw
                // markup instead.
                __builder2.AddContent(5, "Manual de Uso: Cadastro de Centros de Custo");
            }
            ));
            __builder.CloseComponent();
            // Whitespace between siblings takes a sequence number of its own. Removing it changes
            // nothing else, because the later numbers are literals.
            __builder.AddMarkupContent(6, "\n");
            __builder.OpenComponent<global::MudBlazor.MudDivider>(7);
            __builder.AddComponentParameter(8, "Class", (object)("mb-6"));
            __builder.CloseComponent();
            __builder.AddMarkupContent(9, "\n\n");
            // MudPaper is the card that holds the whole body. "pa-6" pads every side, and
            // Elevation 3 sets its shadow depth.
            __builder.OpenComponent<global::MudBlazor.MudPaper>(10);
            __builder.AddComponentParameter(11, "Class", (object)("pa-6 mb-6"));
            __builder.AddComponentParameter(12, "Elevation", (object)(3));
            __builder.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::MudBlazor.MudText>(14);
                __builder2.AddComponentParameter(15, "Typo", (object)(global::MudBlazor.Typo.body1));
                __builder2.AddComponentParameter(16, "Class", (object)("mb-4"));
                __builder2.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(18, "\n        A tela de ");
                    // AddMarkupContent inserts this string as raw HTML, so the strong tags render
                    // as bold. Any text placed here must already be valid, escaped markup, because
                    // it is not encoded.
                    __builder3.AddMarkupContent(19, "<strong>Centros de Custo</strong> é utilizada para classificar e agrupar receitas e despesas por departamentos, projetos ou setores operacionais da empresa. Esta organização permite um controle financeiro mais refinado e é essencial para a elaboração de relatórios gerenciais e acompanhamento de orçamentos.\n    ");
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(20, "\n\n    ");
                __builder2.OpenComponent<global::MudBlazor.MudExpansionPanels>(21);
                // MultiExpansion set to true lets several panels stay open at once. Otherwise,
                // opening one panel would close the others.
                __builder2.AddComponentParameter(22, "MultiExpansion", (object)(true));
                __builder2.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(24);
                    // Text is the panel header. The numbering lives inside the strings, so
                    // reordering the panels means renumbering the texts by hand.
                    __builder3.AddComponentParameter(25, "Text", (object)("1. Como Consultar Centros de Custo"));
                    // Icon takes a string of SVG path markup rather than an icon name, and the
                    // panel draws it beside the header.
                    __builder3.AddComponentParameter(26, "Icon", (object)("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>"));
                    __builder3.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudText>(28);
                        __builder4.AddComponentParameter(29, "Typo", (object)(global::MudBlazor.Typo.body2));
                        __builder4.AddComponentParameter(30, "Class", (object)("mb-2"));
                        __builder4.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(32, "\n                Na área superior da tela, você encontra o quadro de filtros para localizar centros de custo já registrados:\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(33, "\n            ");
                        // The whole bullet list is a single markup frame, not separate frames per
                        // item. Editing a bullet is just a string edit, with no sequence numbers
                        // to adjust.
                        __builder4.AddMarkupContent(34, "<ul><li><strong>Código:</strong> Permite buscar pelo número identificador sequencial (ex: 001).</li>\n                <li><strong>Nome do Centro de Custo:</strong> Busca parcial ou completa pela nomenclatura utilizada (ex: \"Administrativo\").</li></ul>\n            ");
                        __builder4.OpenComponent<global::MudBlazor.MudText>(35);
                        __builder4.AddComponentParameter(36, "Typo", (object)(global::MudBlazor.Typo.body2));
                        __builder4.AddComponentParameter(37, "Class", (object)("mt-2"));
                        __builder4.AddAttribute(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(39, "\n                Após preencher os dados, clique em ");
                            // Describes the columns and buttons of the cost-center table. This
                            // page has no binding to that screen, so the wording must be kept in
                            // step with it by hand.
                            __builder5.AddMarkupContent(40, "<strong>Consultar</strong>. A tabela exibirá os resultados com o Código destacado em um selo escuro, o Nome e o Status atual (Ativo ou Inativo). O botão ");
                            __builder5.AddMarkupContent(41, "<strong>Limpar</strong> redefine a pesquisa.\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(42, "\n\n        ");
                    __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(43);
                    __builder3.AddComponentParameter(44, "Text", (object)("2. Como Cadastrar ou Editar"));
                    // Like every icon in this method, the edit icon is passed as literal SVG path
                    // markup.
                    __builder3.AddComponentParameter(45, "Icon", (object)("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>"));
                    __builder3.AddAttribute(46, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudText>(47);
                        __builder4.AddComponentParameter(48, "Typo", (object)(global::MudBlazor.Typo.body2));
                        __builder4.AddComponentParameter(49, "Class", (object)("mb-2"));
                        __builder4.AddAttribute(50, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(51, "\n                Para incluir um novo departamento ou projeto, clique no botão verde ");
                            __builder5.AddMarkupContent(52, "<strong>Novo Centro de Custo</strong>. Para alterar as informações de um que já existe, clique no botão amarelo ");
                            __builder5.AddMarkupContent(53, "<strong>Editar</strong> na linha correspondente da tabela.\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(54, "\n            ");
                        __builder4.OpenComponent<global::MudBlazor.MudText>(55);
                        // subtitle2 gives a smaller, bolder heading that separates the field list
                        // from the paragraph above. "mt-3 mb-1" sets the spacing above and below
                        // it.
                        __builder4.AddComponentParameter(56, "Typo", (object)(global::MudBlazor.Typo.subtitle2));
                        __builder4.AddComponentParameter(57, "Class", (object)("mt-3 mb-1"));
                        __builder4.AddAttribute(58, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(59, "Campos do Formulário:");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(60, "\n            ");
                        // The limits stated here (three numeric characters for the code, 150 for
                        // the name, three lines of notes) are text only. Nothing in this component
                        // reads or enforces them, so they must be updated when the form changes.
                        __builder4.AddMarkupContent(61, "<ul><li><strong>Código:</strong> Identificador interno preenchido automaticamente pelo sistema (limitado a 3 caracteres numéricos). Não é permitida a edição manual deste campo.</li>\n                <li><strong>Nome:</strong> Título do departamento ou projeto (obrigatório, limite de 150 caracteres).</li>\n                <li><strong>Observações:</strong> Espaço livre com até 3 linhas para detalhar o propósito, as regras ou os responsáveis daquele centro de custo.</li>\n                <li><strong>Ativo:</strong> Chave que indica se o centro de custo está apto a receber novos lançamentos financeiros. Desativar essa chave o remove das opções de escolha no dia a dia.</li></ul>");
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(62, "\n\n        ");
                    __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(63);
                    __builder3.AddComponentParameter(64, "Text", (object)("3. Regras de Exclusão"));
                    __builder3.AddComponentParameter(65, "Icon", (object)("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zm2.46-7.12l1.41-1.41L12 12.59l2.12-2.12 1.41 1.41L13.41 14l2.12 2.12-1.41 1.41L12 15.41l-2.12 2.12-1.41-1.41L10.59 14l-2.13-2.12zM15.5 4l-1-1h-5l-1 1H5v2h14V4z\"/>"));
                    __builder3.AddAttribute(66, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudText>(67);
                        __builder4.AddComponentParameter(68, "Typo", (object)(global::MudBlazor.Typo.body2));
                        __builder4.AddComponentParameter(69, "Class", (object)("mb-3"));
                        __builder4.AddAttribute(70, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(71, "\n                Para remover um centro de custo, utilize o botão vermelho ");
                            // The confirmation step is only described. This page opens no dialog
                            // itself.
                            __builder5.AddMarkupContent(72, "<strong>Excluir</strong> localizado nas ações da tabela. Um painel de confirmação aparecerá para evitar exclusões acidentais.\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(73, "\n            \n            ");
                        __builder4.OpenComponent<global::MudBlazor.MudAlert>(74);
                        // Severity.Warning draws the alert in the theme's warning color with its
                        // icon, to set the blocking rule apart from the plain paragraphs around
                        // it.
                        __builder4.AddComponentParameter(75, "Severity", (object)(global::MudBlazor.Severity.Warning));
                        __builder4.AddAttribute(76, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The alert body is a single raw-markup frame inside the alert's own
                            // RenderFragment, using __builder5 at that nesting depth.
                            __builder5.AddMarkupContent(77, "<strong>Exclusão Bloqueada pelo Sistema:</strong> A fim de preservar a consistência do seu balanço financeiro, o sistema impedirá automaticamente a exclusão de qualquer centro de custo que já tenha movimentado valores.\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(78, "\n            \n            ");
                        __builder4.OpenComponent<global::MudBlazor.MudText>(79);
                        __builder4.AddComponentParameter(80, "Typo", (object)(global::MudBlazor.Typo.body2));
                        __builder4.AddComponentParameter(81, "Class", (object)("mt-3"));
                        __builder4.AddAttribute(82, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(83, "\n                O bloqueio acontecerá caso o centro de custo esteja associado a:\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(84, "\n            ");
                        // Lists the kinds of linked records after which deletion is refused. The
                        // text is informational, and no check happens here.
                        __builder4.AddMarkupContent(85, "<ul><li>Rateios de Contas a Pagar ou Contas a Receber.</li>\n                <li>Rateios de Movimentações Financeiras Avulsas.</li>\n                <li>Lançamentos em Cartão de Crédito.</li>\n                <li>Transferências Bancárias ou de Caixa.</li></ul>\n            ");
                        __builder4.OpenComponent<global::MudBlazor.MudText>(86);
                        __builder4.AddComponentParameter(87, "Typo", (object)(global::MudBlazor.Typo.body2));
                        // "text-muted" sets the tip apart from the main instructions.
                        __builder4.AddComponentParameter(88, "Class", (object)("mt-3 text-muted"));
                        __builder4.AddAttribute(89, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The tip is split across two markup frames at a strong tag. Both
                            // render inside the same MudText, so the split does not change the
                            // output.
                            __builder5.AddMarkupContent(90, "<strong>Dica:</strong> Se um departamento foi encerrado ou um projeto finalizado, não tente excluí-lo. Apenas clique em Editar e desmarque a opção ");
                            __builder5.AddMarkupContent(91, "<strong>Ativo</strong>. Dessa forma, você não quebra os relatórios do passado, mas evita que usuários lancem novas despesas nele.\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    // Closes the third panel. The panels close before MudExpansionPanels at the
                    // next level out, which matches the order in which they were opened.
                    __builder3.CloseComponent();
                }
                ));
                // Closes MudExpansionPanels in the paper's fragment. Each builder closes only the
                // frames it opened itself.
                __builder2.CloseComponent();
            }
            ));
            // Closes the MudPaper opened on the outer builder. What follows is again top-level
            // content.
            __builder.CloseComponent();
            __builder.AddMarkupContent(92, "\n\n");
            // OpenElement emits a plain HTML div rather than a component. It must be closed with
            // CloseElement after the button it wraps is closed.
            __builder.OpenElement(93, "div");
            // The flex classes make the div a flex container that pushes its only child, the
            // button, to the right edge.
            __builder.AddAttribute(94, "class", "d-flex justify-content-end");
            __builder.OpenComponent<global::MudBlazor.MudButton>(95);
            // Variant.Text renders the button with no fill or outline, in the primary color.
            __builder.AddComponentParameter(96, "Variant", (object)(global::MudBlazor.Variant.Text));
            __builder.AddComponentParameter(97, "Color", (object)(global::MudBlazor.Color.Primary));
            // With Href set, MudButton renders as a link, and a click navigates to /centrocusto
            // rather than raising a click event. The string must match that page's route.
            __builder.AddComponentParameter(98, "Href", (object)("/centrocusto"));
            // StartIcon is SVG path markup drawn before the label.
            __builder.AddComponentParameter(99, "StartIcon", (object)("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>"));
            __builder.AddAttribute(100, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The label is raw markup, and its surrounding newlines collapse as ordinary HTML
                // whitespace.
                __builder2.AddMarkupContent(101, "\n        Ir para a tela de Centros de Custo\n    ");
            }
            ));
            __builder.CloseComponent();
            // Closes the div. This is the last frame, and with it every Open call in the method
            // has its matching Close.
            __builder.CloseElement();
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
