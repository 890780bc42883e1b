/*
 * Renders a fixed help page in Portuguese. It explains how to record additions and discounts on
 * payable installments, and how to attach a payment method to them. All output comes from one
 * BuildRenderTree override that writes MudBlazor components and raw HTML fragments into the render
 * tree. There is no field, parameter, injected service or event handler, so every render produces
 * the same tree. Nested content is passed as RenderFragment delegates, and each one writes into
 * its own builder when its parent component renders it. The page ends with two link buttons to the
 * screens it describes.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.ContasPagar;

/// <summary>
/// Changing this template changes the address the page answers at. The two buttons at the bottom
/// point to other paths and do not depend on it.
/// </summary>
[Route("/ajudaoperacoesparcelaspagar")]
public class AjudaOperacoesParcelasPagarPage : ComponentBase
{
    /// <summary>
    /// Writes the whole page in one pass. Every frame call takes a literal sequence number that the
    /// renderer uses to match frames between renders. These numbers must stay fixed for each call
    /// site and unique within a builder. Here they increase from 0 at the title to 117 at the last
    /// button label, so new calls should get fresh numbers.
    /// </summary>
    protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        // Page title. Each OpenComponent must be matched by CloseComponent on the same builder.
        // All its parameters must be added before any child frame, or the builder throws. The same
        // pairing holds for every component below.
        builder.OpenComponent<global::MudBlazor.MudText>(0);
        // TypeCheck returns its argument unchanged and only fixes the static type of the value
        // passed, here the Typo enum.
        builder.AddComponentParameter(1, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.h4));
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Primary));
        // ChildContent is passed as a RenderFragment delegate. MudText calls it with its own
        // builder when it renders, so the markup inside is written at that moment and not during
        // this method's own pass.
        builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder2) => {
            builder2.AddMarkupContent(5, "Manual de Uso: Acréscimos, Descontos e Pagamento");
        }
        ));
        builder.CloseComponent();
        // Whitespace text frames like this one render as text between sibling components. They
        // only reproduce the spacing of the page layout and add no components.
        builder.AddMarkupContent(6, "\n");
        builder.OpenComponent<global::MudBlazor.MudDivider>(7);
        builder.AddComponentParameter(8, "Class", "mb-6");
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\n\n");
        // Main content card. The Class string applies padding 6 and bottom margin 6 spacing
        // utilities, and Elevation 3 sets its shadow depth.
        builder.OpenComponent<global::MudBlazor.MudPaper>(10);
        builder.AddComponentParameter(11, "Class", "pa-6 mb-6");
        builder.AddComponentParameter(12, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(3));
        builder.AddAttribute(13, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder2) => {
            builder2.OpenComponent<global::MudBlazor.MudText>(14);
            builder2.AddComponentParameter(15, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body1));
            builder2.AddComponentParameter(16, "Class", "mb-4");
            builder2.AddAttribute(17, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder3) => {
                builder3.AddMarkupContent(18, "\n        Após a geração de um título em ");
                // AddMarkupContent inserts its string as raw HTML without encoding, which is why
                // the em and strong tags in the help text render as formatting. Text placed here
                // must be valid markup, because an unescaped less-than sign would be read as the
                // start of a tag.
                builder3.AddMarkupContent(19, "<em>Contas a Pagar</em>, a gestão financeira diária exige muitas vezes renegociações (descontos por pagamento antecipado) ou o reconhecimento de penalizações (juros por atraso). Além disso, antes de enviar o pagamento ao banco, é necessário indicar como o dinheiro será transferido. Esta página explica estes dois passos finais.\n    ");
            }
            ));
            builder2.CloseComponent();
            builder2.AddMarkupContent(20, "\n\n    ");
            builder2.OpenComponent<global::MudBlazor.MudExpansionPanels>(21);
            // MultiExpansion set to true lets both panels stay open at the same time. With false,
            // opening one panel collapses the other.
            builder2.AddComponentParameter(22, "MultiExpansion", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
            builder2.AddAttribute(23, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder3) => {
                builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(24);
                // The panel header takes a plain string, which is shown as text and not parsed as
                // markup.
                builder3.AddComponentParameter(25, "Text", "1. Acréscimos e Descontos");
                // The icon is given as SVG path markup inside a string. TypeCheck<string> pins the
                // parameter type, and MudBlazor draws strings of this form as SVG content.
                builder3.AddComponentParameter(26, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 6l2.29 2.29-4.88 4.88-4-4L2 16.59 3.41 18l6-6 4 4 6.3-6.29L22 12V6z\"/>"));
                builder3.AddAttribute(27, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder4) => {
                    builder4.OpenComponent<global::MudBlazor.MudText>(28);
                    builder4.AddComponentParameter(29, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2));
                    builder4.AddComponentParameter(30, "Class", "mb-2");
                    builder4.AddAttribute(31, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        builder5.AddMarkupContent(32, "\n                Aceda ao tela de ");
                        builder5.AddMarkupContent(33, "<strong>Acréscimos e Descontos</strong> para ajustar o valor de uma parcela específica (ex: juros de mora ou desconto comercial). A tela apresenta uma listagem das parcelas em aberto.\n            ");
                    }
                    ));
                    builder4.CloseComponent();
                    builder4.AddMarkupContent(34, "\n            \n            ");
                    builder4.OpenComponent<global::MudBlazor.MudText>(35);
                    builder4.AddComponentParameter(36, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.subtitle2));
                    builder4.AddComponentParameter(37, "Class", "mt-3 mb-1");
                    builder4.AddAttribute(38, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        builder5.AddMarkupContent(39, "Como Registar uma Evolução");
                    }
                    ));
                    builder4.CloseComponent();
                    builder4.AddMarkupContent(40, "\n            ");
                    // The steps are one HTML list in a single markup frame and are not built from
                    // data, so changing a step means editing this string.
                    builder4.AddMarkupContent(41, "<ul><li>Após localizar a parcela e clicar em <strong>Editar</strong>, acederá à página de detalhe da parcela.</li>\n                <li>No bloco \"Novo Lançamento\", defina a <em>Data</em> em que o acréscimo ou desconto ocorreu.</li>\n                <li><strong>Para Lançar um Acréscimo (Juros/Multa):</strong> Selecione o <em>Plano Financeiro</em> correspondente à despesa financeira e introduza o <em>Valor do Acréscimo</em>.</li>\n                <li><strong>Para Lançar um Desconto:</strong> Selecione o <em>Plano Financeiro</em> correspondente à receita financeira (desconto obtido) e introduza o <em>Valor do Desconto</em>.</li>\n                <li>Clique em <strong>Registrar Lançamento</strong>. O sistema permite o registo sucessivo de várias evoluções na mesma parcela.</li></ul>\n\n            ");
                    builder4.OpenComponent<global::MudBlazor.MudText>(42);
                    builder4.AddComponentParameter(43, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.subtitle2));
                    builder4.AddComponentParameter(44, "Class", "mt-3 mb-1");
                    builder4.AddAttribute(45, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        builder5.AddMarkupContent(46, "Como Funciona o Recálculo");
                    }
                    ));
                    builder4.CloseComponent();
                    builder4.AddMarkupContent(47, "\n            ");
                    builder4.OpenComponent<global::MudBlazor.MudText>(48);
                    builder4.AddComponentParameter(49, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2));
                    builder4.AddComponentParameter(50, "Class", "mb-2 text-muted");
                    builder4.AddAttribute(51, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        // The chronological recalculation described here is explanatory text only;
                        // nothing on this page computes or checks a value.
                        builder5.AddMarkupContent(52, "\n                O sistema preserva o histórico exato. Quando insere ou elimina uma evolução, o sistema refaz a conta desde o valor original da parcela, somando todos os acréscimos e subtraindo todos os descontos em ordem cronológica, para garantir que o ");
                        builder5.AddMarkupContent(53, "<strong>Valor Líquido Atual</strong> está sempre correto.\n            ");
                    }
                    ));
                    builder4.CloseComponent();
                    builder4.AddMarkupContent(54, "\n\n            ");
                    // Warning severity gives this alert its warning colour and icon. The three
                    // rules inside are text describing the installment screens, not checks
                    // performed by this component.
                    builder4.OpenComponent<global::MudBlazor.MudAlert>(55);
                    builder4.AddComponentParameter(56, "Severity", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Severity.Warning));
                    builder4.AddComponentParameter(57, "Class", "mt-3");
                    builder4.AddAttribute(58, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        // The paragraph and the list are written as two separate markup frames.
                        // Each frame is parsed as HTML on its own, so each must be well-formed by
                        // itself; a tag left open in one frame cannot be closed by the next.
                        builder5.AddMarkupContent(59, "<p><strong>Regras Importantes:</strong></p>\n                ");
                        builder5.AddMarkupContent(60, "<ul class=\"mb-0\"><li>O <em>Valor Líquido</em> da parcela nunca pode ficar negativo.</li>\n                    <li>É obrigatório associar um <em>Plano Financeiro</em> (classificação contabilística) ao valor inserido.</li>\n                    <li>Não é possível inserir nem excluir evoluções caso a parcela já se encontre <strong>Quitada</strong> (paga).</li></ul>");
                    }
                    ));
                    builder4.CloseComponent();
                }
                ));
                builder3.CloseComponent();
                builder3.AddMarkupContent(61, "\n\n        ");
                // Second panel, built with the same pattern as the first: intro text, subheadings,
                // lists, then an alert.
                builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(62);
                builder3.AddComponentParameter(63, "Text", "2. Associação da Forma de Pagamento");
                builder3.AddComponentParameter(64, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 14V6c0-1.1-.9-2-2-2H3c-1.1 0-2 .9-2 2v8c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2zm-9-1c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm13-6v11c0 1.1-.9 2-2 2H4v-2h17V7h2z\"/>"));
                builder3.AddAttribute(65, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder4) => {
                    builder4.OpenComponent<global::MudBlazor.MudText>(66);
                    builder4.AddComponentParameter(67, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2));
                    builder4.AddComponentParameter(68, "Class", "mb-2");
                    builder4.AddAttribute(69, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        builder5.AddMarkupContent(70, "\n                O tela de ");
                        builder5.AddMarkupContent(71, "<strong>Associação de Forma de Pagamento</strong> é o último passo antes da baixa. Serve para instruir a tesouraria (ou gerar o ficheiro bancário) sobre como a parcela deverá ser liquidada.\n            ");
                    }
                    ));
                    builder4.CloseComponent();
                    builder4.AddMarkupContent(72, "\n\n            ");
                    builder4.OpenComponent<global::MudBlazor.MudText>(73);
                    builder4.AddComponentParameter(74, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.subtitle2));
                    builder4.AddComponentParameter(75, "Class", "mt-3 mb-1");
                    builder4.AddAttribute(76, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        // AddContent, unlike the AddMarkupContent calls around it, HTML-encodes
                        // its string, so this heading shows as literal text. Any tags added here
                        // would appear on screen instead of formatting it.
                        builder5.AddContent(77, "Como Associar o Pagamento");
                    }
                    ));
                    builder4.CloseComponent();
                    builder4.AddMarkupContent(78, "\n            ");
                    builder4.AddMarkupContent(79, "<ul><li>Na lista de pesquisa (que pode filtrar apenas por parcelas \"Pendentes\"), clique em <strong>Associar</strong> ou <strong>Editar</strong> na linha da parcela pretendida.</li>\n                <li>A página de cadastro exibe o resumo da parcela com o seu <em>Valor Líquido a Pagar</em> (já contabilizando os acréscimos e descontos aplicados no passo anterior).</li>\n                <li>Selecione a <strong>Forma de Pagamento</strong> na lista (ex: PIX, Boleto, TED, etc).</li></ul>\n\n            ");
                    builder4.OpenComponent<global::MudBlazor.MudText>(80);
                    builder4.AddComponentParameter(81, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.subtitle2));
                    builder4.AddComponentParameter(82, "Class", "mt-3 mb-1");
                    builder4.AddAttribute(83, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        // Also encoded plain text, like the heading above, so it must stay free of
                        // markup.
                        builder5.AddContent(84, "Detalhes por Tipo de Pagamento");
                    }
                    ));
                    builder4.CloseComponent();
                    builder4.AddMarkupContent(85, "\n            ");
                    // Only the PIX and Boleto methods get dedicated instructions. The other
                    // methods named in the previous list are covered only by the general note that
                    // follows.
                    builder4.AddMarkupContent(86, "<ul><li><strong>PIX:</strong> O sistema exibirá a chave PIX padrão que está registada na ficha do Fornecedor. Pode selecionar uma chave alternativa da lista suspensa ou digitar uma nova chave manualmente no campo.</li>\n                <li><strong>Boleto:</strong> Deverá preencher obrigatoriamente o <em>Número do Boleto</em> ou o <em>Código de Barras</em> da fatura.</li></ul>\n            ");
                    builder4.OpenComponent<global::MudBlazor.MudText>(87);
                    builder4.AddComponentParameter(88, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2));
                    builder4.AddComponentParameter(89, "Class", "mt-2");
                    builder4.AddAttribute(90, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        builder5.AddMarkupContent(91, "\n                Para qualquer forma de pagamento, pode introduzir uma ");
                        builder5.AddMarkupContent(92, "<em>Observação</em> livre (ex: \"Transferência acordada via e-mail\").\n            ");
                    }
                    ));
                    builder4.CloseComponent();
                    builder4.AddMarkupContent(93, "\n\n            ");
                    // Info severity styles this alert as a notice rather than a warning, matching
                    // its content: a remark about how older multi-method installments are handled.
                    builder4.OpenComponent<global::MudBlazor.MudAlert>(94);
                    builder4.AddComponentParameter(95, "Severity", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Severity.Info));
                    builder4.AddComponentParameter(96, "Class", "mt-3");
                    builder4.AddAttribute(97, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        // This sentence and the next frame together form one paragraph of markup.
                        // Each frame's tags are opened and closed within that frame, as the
                        // per-frame parsing requires.
                        builder5.AddMarkupContent(98, "<strong>Nota sobre Modelos Antigos:</strong> O sistema HorizonWEB atualizou a forma de trabalhar. Antigamente era possível ratear uma parcela em várias formas de pagamento. Agora, cada parcela tem ");
                        builder5.AddMarkupContent(99, "<strong>apenas uma</strong> forma de pagamento. Se estiver a editar uma parcela antiga com múltiplas formas, um alerta será exibido e, ao guardar, a nova forma única substituirá todas as anteriores.\n            ");
                    }
                    ));
                    builder4.CloseComponent();
                }
                ));
                // Closes the second panel. The CloseComponent that follows in the outer fragment
                // closes MudExpansionPanels, keeping both panels inside the same container.
                builder3.CloseComponent();
            }
            ));
            builder2.CloseComponent();
        }
        ));
        // Closes the MudPaper opened for the main content, so the button row below sits outside
        // the card.
        builder.CloseComponent();
        builder.AddMarkupContent(100, "\n\n");
        // OpenElement writes a plain HTML div, not a component, and must be paired with
        // CloseElement rather than CloseComponent.
        builder.OpenElement(101, "div");
        // The flex layout with justify-content-end pushes both buttons to the right edge, and
        // gap-2 puts a fixed space between them.
        builder.AddAttribute(102, "class", "d-flex justify-content-end gap-2");
        // With Href set, the MudButton renders as a link, so clicking it navigates to the path
        // instead of raising a click event. Variant.Text draws it without a background or outline.
        builder.OpenComponent<global::MudBlazor.MudButton>(103);
        builder.AddComponentParameter(104, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Variant.Text));
        builder.AddComponentParameter(105, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Primary));
        // The target is a hard-coded application path, so a change to the adjustments screen's
        // route has to be copied here by hand.
        builder.AddComponentParameter(106, "Href", "/acrescimos-descontos-pagar");
        builder.AddComponentParameter(107, "StartIcon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>"));
        builder.AddAttribute(108, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder2) => {
            builder2.AddMarkupContent(109, "\n        Ir para Acréscimos/Descontos\n    ");
        }
        ));
        builder.CloseComponent();
        builder.AddMarkupContent(110, "\n    ");
        // Second link button, configured the same way as the first except for its target path,
        // icon and label.
        builder.OpenComponent<global::MudBlazor.MudButton>(111);
        builder.AddComponentParameter(112, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Variant.Text));
        builder.AddComponentParameter(113, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Primary));
        // Also a hard-coded path, pointing to the payment-method association screen described in
        // the second panel.
        builder.AddComponentParameter(114, "Href", "/associacao-pagamento");
        builder.AddComponentParameter(115, "StartIcon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4l-1.41 1.41L16.17 11H4v2h12.17l-5.58 5.59L12 20l8-8z\"/>"));
        builder.AddAttribute(116, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((builder2) => {
            builder2.AddMarkupContent(117, "\n        Ir para Forma de Pagamento\n    ");
        }
        ));
        builder.CloseComponent();
        // Closes the button row. This is the last frame written, so the page ends here.
        builder.CloseElement();
    }
}
