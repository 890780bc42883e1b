/*
 * Renders a fixed help page in Portuguese that explains the financial chart-of-accounts screen,
 * built from MudBlazor components. BuildRenderTree writes the page in order: a title, a divider, a
 * paper card with an introduction and three expansion panels, then a right-aligned link button.
 * Nested content goes to each component as a ChildContent RenderFragment lambda, which the
 * component calls later with its own builder. The page has no parameters, fields or event
 * handlers, so every render produces the same tree.
 */
using Microsoft.AspNetCore.Components;

namespace Horizon.Blazor.Components.Pages.Ajuda.Essenciais;

/// <summary>
/// The router maps this literal path, which takes no route parameters, to the component. Links or
/// menus that point at the help page depend on this exact string, so renaming it breaks them.
/// </summary>
[Route("/ajudaplanofinanceiro")]
public class AjudaPlanoFinanceiroPage : ComponentBase
{
    /// <summary>
    /// Each frame gets a constant sequence number, unique and rising in source order from 0 to 100.
    /// Blazor's diff matches frames across renders by these numbers, so they must stay literals and
    /// not be computed. New content needs numbers that collide with none already used. Every Open
    /// call must be paired with a Close call on the same builder, in nesting order, or the tree is
    /// malformed.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The page title is a MudText with the h4 typography and the primary theme color. Its
        // parameters must be added after OpenComponent and before the ChildContent and
        // CloseComponent calls.
        __builder.OpenComponent<global::MudBlazor.MudText>(0);
        // TypeCheck returns its argument unchanged and only fixes its static type. The value is
        // then boxed to object because component parameter values are untyped.
        __builder.AddComponentParameter(1, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h4));
        __builder.AddComponentParameter(2, "Class", (object)"mb-4");
        __builder.AddComponentParameter(3, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
        // The lambda is not run here. MudText invokes it during its own render and passes a
        // separate builder, named __builder2, into which the title text is written.
        __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            // AddContent HTML-encodes its text, so this heading shows as plain characters. The
            // later AddMarkupContent calls instead insert their strings as raw HTML.
            __builder2.AddContent(5, "Manual de Uso: Plano Financeiro (Plano de Contas)");
        }
        ));
        __builder.CloseComponent();
        // Whitespace-only markup between components keeps the spacing between the rendered
        // elements. It has no visual content of its own.
        __builder.AddMarkupContent(6, "\n");
        // MudDivider takes no child content, so it is opened, given its spacing class and closed
        // with nothing in between.
        __builder.OpenComponent<global::MudBlazor.MudDivider>(7);
        __builder.AddComponentParameter(8, "Class", (object)"mb-6");
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\n\n");
        // A MudPaper card with padding and an elevation of 3 for its shadow depth holds the
        // introduction and all three help panels.
        __builder.OpenComponent<global::MudBlazor.MudPaper>(10);
        __builder.AddComponentParameter(11, "Class", (object)"pa-6 mb-6");
        __builder.AddComponentParameter(12, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
        __builder.AddAttribute(13, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenComponent<global::MudBlazor.MudText>(14);
            __builder2.AddComponentParameter(15, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
            __builder2.AddComponentParameter(16, "Class", (object)"mb-4");
            __builder2.AddAttribute(17, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                // The text is split across two markup frames. The second carries raw HTML with a
                // strong tag, so any edit to it must stay valid HTML, and characters such as < or
                // & must be escaped by hand.
                __builder3.AddMarkupContent(18, "\n        A tela de ");
                __builder3.AddMarkupContent(19, "<strong>Plano Financeiro</strong> (frequentemente chamada de Plano de Contas) é o coração da organização do seu sistema. É através dela que você cria a hierarquia de categorias onde todas as receitas e despesas serão classificadas, permitindo a correta geração de balancetes e demonstrações de resultados.\n    ");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(20, "\n\n    ");
            // The expansion panel group holds the three help sections.
            __builder2.OpenComponent<global::MudBlazor.MudExpansionPanels>(21);
            // With MultiExpansion set to true, opening one panel leaves the others open. With
            // false, opening a panel would collapse the rest.
            __builder2.AddComponentParameter(22, "MultiExpansion", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder2.AddAttribute(23, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                // The first panel covers searching. Text sets the panel header, and Icon takes a
                // string of SVG path markup drawn beside it.
                __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(24);
                __builder3.AddComponentParameter(25, "Text", (object)"1. Como Consultar o Plano Financeiro");
                __builder3.AddComponentParameter(26, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>"));
                __builder3.AddAttribute(27, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.OpenComponent<global::MudBlazor.MudText>(28);
                    __builder4.AddComponentParameter(29, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(30, "Class", (object)"mb-2");
                    __builder4.AddAttribute(31, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        __builder5.AddMarkupContent(32, "\n                Na área superior, o sistema disponibiliza filtros para o ajudar a localizar rapidamente uma conta na sua estrutura:\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(33, "\n            ");
                    // The filter list is one HTML string of ul and li tags. It only describes the
                    // filters of the main screen, which takes no part in this page.
                    __builder4.AddMarkupContent(34, "<ul><li><strong>Código:</strong> Busca pela numeração hierárquica exata (ex: \"1.1.01\", \"2.04\").</li>\n                <li><strong>Descrição:</strong> Pesquisa por parte do nome da conta financeira (ex: \"Receitas\", \"Impostos\").</li>\n                <li><strong>Tipo da Conta:</strong> Permite filtrar especificamente por contas Sintéticas (que agrupam outras contas) ou Analíticas (as que recebem os lançamentos reais).</li></ul>\n            ");
                    __builder4.OpenComponent<global::MudBlazor.MudText>(35);
                    __builder4.AddComponentParameter(36, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(37, "Class", (object)"mt-2");
                    __builder4.AddAttribute(38, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        __builder5.AddMarkupContent(39, "\n                Na tabela de resultados, o sistema ");
                        // This paragraph describes the indentation and icon styles of the other
                        // screen's results table. Nothing here renders that table.
                        __builder5.AddMarkupContent(40, "<strong>indenta visualmente</strong> as contas (dá um recuo à direita) com base no seu nível para que você possa entender quem está dentro de quem. As contas Sintéticas possuem o ícone de uma \"pasta amarela\", enquanto as Analíticas exibem um \"documento azul\".\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(41, "\n\n        ");
                // The second panel explains the create and edit form. It uses the same layout
                // pattern as the first: an intro paragraph, a subtitle and a markup list.
                __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(42);
                __builder3.AddComponentParameter(43, "Text", (object)"2. Como Cadastrar ou Editar uma Conta");
                __builder3.AddComponentParameter(44, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>"));
                __builder3.AddAttribute(45, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.OpenComponent<global::MudBlazor.MudText>(46);
                    __builder4.AddComponentParameter(47, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(48, "Class", (object)"mb-2");
                    __builder4.AddAttribute(49, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        __builder5.AddMarkupContent(50, "\n                Para adicionar uma nova conta à sua estrutura, clique no botão verde ");
                        __builder5.AddMarkupContent(51, "<strong>Nova Conta</strong>. Para modificar uma conta existente, clique no botão amarelo ");
                        __builder5.AddMarkupContent(52, "<strong>Editar</strong> na respectiva linha.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(53, "\n            ");
                    __builder4.OpenComponent<global::MudBlazor.MudText>(54);
                    // The subtitle2 typography heads the list of form fields below it.
                    __builder4.AddComponentParameter(55, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.subtitle2));
                    __builder4.AddComponentParameter(56, "Class", (object)"mt-3 mb-1");
                    __builder4.AddAttribute(57, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        __builder5.AddMarkupContent(58, "Campos do Formulário:");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(59, "\n            ");
                    // The 20- and 100-character limits and the rule about parent accounts are
                    // stated only as prose. Nothing in this class checks them, so the text must be
                    // updated by hand whenever the form's actual rules change.
                    __builder4.AddMarkupContent(60, "<ul><li><strong>Código da Conta:</strong> Digite o código seguindo a máscara da sua empresa (ex: 1, 1.1, 1.1.01) (Obrigatório, máximo de 20 caracteres).</li>\n                <li><strong>Descrição:</strong> O nome da categoria (ex: Despesas de Pessoal) (Obrigatório, máximo de 100 caracteres).</li>\n                <li><strong>Nível:</strong> Indica a profundidade da conta na hierarquia (Nível 1 é a raiz, Nível 2 está dentro da 1, etc.).</li>\n                <li><strong>Tipo:</strong> Escolha <em>Sintética</em> se esta conta servirá apenas como uma pasta para somar outras contas. Escolha <em>Analítica</em> se for a ponta final, ou seja, a categoria onde o dinheiro será de fato lançado.</li>\n                <li><strong>Conta Pai:</strong> Se a conta estiver dentro de outra, selecione aqui a conta hierarquicamente superior a ela. A lista só mostrará contas do tipo Sintética.</li>\n                <li><strong>Ativo:</strong> Interruptor que define se a conta aparecerá na tela de lançamentos do dia a dia.</li></ul>");
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(61, "\n\n        ");
                // The third panel covers deletion. It places a warning alert between two
                // paragraphs and then adds a list of blocking conditions and a closing tip.
                __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(62);
                __builder3.AddComponentParameter(63, "Text", (object)"3. Regras de Exclusão e Segurança");
                __builder3.AddComponentParameter(64, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zm2.46-7.12l1.41-1.41L12 12.59l2.12-2.12 1.41 1.41L13.41 14l2.12 2.12-1.41 1.41L12 15.41l-2.12 2.12-1.41-1.41L10.59 14l-2.13-2.12zM15.5 4l-1-1h-5l-1 1H5v2h14V4z\"/>"));
                __builder3.AddAttribute(65, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.OpenComponent<global::MudBlazor.MudText>(66);
                    __builder4.AddComponentParameter(67, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(68, "Class", (object)"mb-3");
                    __builder4.AddAttribute(69, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        __builder5.AddMarkupContent(70, "\n                Para remover uma conta do seu plano, use o botão vermelho ");
                        __builder5.AddMarkupContent(71, "<strong>Excluir</strong>. Você será solicitado a confirmar a operação.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(72, "\n            \n            ");
                    // MudAlert with Severity.Warning shows its child markup in the warning style.
                    // It has no close button or actions configured.
                    __builder4.OpenComponent<global::MudBlazor.MudAlert>(73);
                    __builder4.AddComponentParameter(74, "Severity", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Severity>(global::MudBlazor.Severity.Warning));
                    __builder4.AddAttribute(75, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        // The alert text says deletion is blocked whenever the account is in use.
                        // That rule is stated here only and is not enforced by this page.
                        __builder5.AddMarkupContent(76, "<strong>Exclusão Rigorosamente Bloqueada:</strong> Mudar o plano de contas afeta o DRE inteiro. O sistema não permitirá a exclusão sob nenhuma circunstância se a conta estiver em uso.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(77, "\n            \n            ");
                    __builder4.OpenComponent<global::MudBlazor.MudText>(78);
                    __builder4.AddComponentParameter(79, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(80, "Class", (object)"mt-3");
                    __builder4.AddAttribute(81, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        __builder5.AddMarkupContent(82, "\n                A exclusão de um plano financeiro falhará automaticamente se:\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(83, "\n            ");
                    // The list names each situation in which the text says deletion fails: child
                    // accounts, allocations or withholdings on payables and receivables,
                    // standalone transactions, and credit card or cash transfers. It is static
                    // HTML, so a new blocking rule elsewhere will not appear here unless it is
                    // added.
                    __builder4.AddMarkupContent(84, "<ul><li>Ele for uma conta \"Pai\" e tiver outras <strong>contas filhas atreladas</strong> a ele (terá de excluir ou mover as filhas primeiro).</li>\n                <li>Estiver associado a <strong>Rateios ou Retenções</strong> em Títulos a Pagar e a Receber.</li>\n                <li>Estiver associado a Rateios de <strong>Movimentações Avulsas</strong>.</li>\n                <li>Estiver associado a gastos no <strong>Cartão de Crédito</strong> ou Transferências de Caixa.</li></ul>\n            ");
                    __builder4.OpenComponent<global::MudBlazor.MudText>(85);
                    __builder4.AddComponentParameter(86, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(87, "Class", (object)"mt-3 text-muted");
                    __builder4.AddAttribute(88, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        // The closing tip advises turning off the Ativo switch instead of deleting
                        // an account. It is split into two markup frames so that the switch name
                        // can be emphasized.
                        __builder5.AddMarkupContent(89, "<strong>Dica Essencial:</strong> Se você não quer mais usar uma determinada categoria analítica, não tente excluí-la. Entre na edição e desmarque o botão ");
                        __builder5.AddMarkupContent(90, "<strong>Ativo</strong>. Isso congela a conta: ela deixa de aparecer para novos lançamentos, mas continua somando o histórico antigo no seu fechamento de caixa.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        // This CloseComponent ends the MudPaper. The builder is back at the top level, where the
        // final link section is added.
        __builder.CloseComponent();
        __builder.AddMarkupContent(91, "\n\n");
        // A plain HTML div is opened with OpenElement instead of as a component. Its class
        // attribute must be added before any child frame, which is why it comes directly after the
        // open call.
        __builder.OpenElement(92, "div");
        // The flex classes push the single button to the right edge of the page.
        __builder.AddAttribute(93, "class", "d-flex justify-content-end");
        // A text-variant MudButton in the primary color serves as the page's only navigation
        // control.
        __builder.OpenComponent<global::MudBlazor.MudButton>(94);
        __builder.AddComponentParameter(95, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(global::MudBlazor.Variant.Text));
        __builder.AddComponentParameter(96, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
        // Setting Href makes MudButton render as a link to that path rather than a button with a
        // click handler. No event callback is involved.
        __builder.AddComponentParameter(97, "Href", (object)"/planofinanceiro");
        // StartIcon takes a string of SVG path markup and draws it before the button label.
        __builder.AddComponentParameter(98, "StartIcon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>"));
        // The label comes through ChildContent like the other components, with surrounding
        // whitespace inside the markup string.
        __builder.AddAttribute(99, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.AddMarkupContent(100, "\n        Ir para a tela do Plano Financeiro\n    ");
        }
        ));
        __builder.CloseComponent();
        // CloseElement ends the div, the last open frame. Every Open call in the method now has
        // its matching Close call, and sequence 100 is the highest number used.
        __builder.CloseElement();
    }
}
