/*
 * Renders a fixed help page, in Portuguese, that explains how receivable instalments are searched,
 * given surcharges or discounts, and linked to a payment method. BuildRenderTree emits a heading,
 * a divider, a paper card holding three expansion panels, and a row of two link buttons whose
 * labels name the two screens described. The page has no parameters, injected services or state,
 * so every render produces the same tree. Nested content is passed as RenderFragment delegates,
 * each writing into its own builder, while the sequence numbers form one increasing series across
 * the whole method.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.ContasReceber;

/// <summary>
/// Página de manual do usuário - Operações de Parcelas (Acréscimos/Descontos e Formas de Recebimento).
/// </summary>
[Route("/ajudaoperacoesparcelasreceber")]
public class AjudaOperacoesParcelasReceberPage : ComponentBase
{
    /// <summary>
    /// ComponentBase calls this on every render. Each OpenComponent or OpenElement here must be
    /// matched by a Close call in the same builder, or the tree is left unbalanced and rendering
    /// fails.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Sequence numbers are literal constants tied to each source position. The diffing
        // algorithm compares them between renders, so they must not be computed at runtime or
        // reused for a different call.
        __builder.OpenComponent<MudText>(0);
        // Attribute names are matched to MudText parameters by string at runtime, so a misspelled
        // name is not caught at compile time and throws when parameters are set. Enum values are
        // boxed to object to use the object overload.
        __builder.AddAttribute(1, "Typo", (object)Typo.h4);
        __builder.AddAttribute(2, "Class", "mb-4");
        __builder.AddAttribute(3, "Color", (object)Color.Primary);
        // This lambda is not run here. MudText invokes it when it renders its own content, so the
        // frames it writes belong to the child component's tree.
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)((__builder2) =>
        {
            // AddMarkupContent inserts the string as raw HTML without encoding, so tags inside it
            // become real elements.
            __builder2.AddMarkupContent(5, "Manual de Uso: Acréscimos, Descontos e Formas de Recebimento");
        }));
        __builder.CloseComponent();
        // Whitespace-only markup between siblings adds a text node and nothing else.
        __builder.AddMarkupContent(6, "\n");
        __builder.OpenComponent<MudDivider>(7);
        // Attributes may only follow their Open call directly, before any child frame, so new
        // attributes must be placed above the ChildContent or Close of the same component.
        __builder.AddAttribute(8, "Class", "mb-6");
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\n\n");
        __builder.OpenComponent<MudPaper>(10);
        __builder.AddAttribute(11, "Class", "pa-6 mb-6");
        // Boxed integer for the card's shadow depth.
        __builder.AddAttribute(12, "Elevation", (object)3);
        __builder.AddAttribute(13, "ChildContent", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<MudText>(14);
            __builder2.AddAttribute(15, "Typo", (object)Typo.body1);
            __builder2.AddAttribute(16, "Class", "mb-4");
            __builder2.AddAttribute(17, "ChildContent", (RenderFragment)((__builder3) =>
            {
                __builder3.AddMarkupContent(18, "\n        Após o registo de um Título a Receber, ele é dividido em ");
                // The strong tag is emitted as a real element because this is markup content.
                __builder3.AddMarkupContent(19, "<strong>Parcelas</strong>. As rotinas abaixo explicam como adicionar juros (acréscimos), conceder descontos e definir como o cliente pagará cada uma dessas parcelas antes de realizar a baixa bancária.\n    ");
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(20, "\n\n    ");
            __builder2.OpenComponent<MudExpansionPanels>(21);
            // With MultiExpansion true, several panels can stay open at once. With false, opening
            // one panel closes the others.
            __builder2.AddAttribute(22, "MultiExpansion", (object)true);
            __builder2.AddAttribute(23, "ChildContent", (RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<MudExpansionPanel>(24);
                __builder3.AddAttribute(25, "Text", "1. Como Consultar Parcelas");
                // Icon takes SVG path markup as a plain string, and the component renders it as
                // the panel's icon.
                __builder3.AddAttribute(26, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                __builder3.AddAttribute(27, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(28);
                    __builder4.AddAttribute(29, "Typo", (object)Typo.body2);
                    __builder4.AddAttribute(30, "Class", "mb-2");
                    __builder4.AddAttribute(31, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(32, "\n                As duas telas (Acréscimos/Descontos e Formas de Recebimento) possuem a mesma estrutura de pesquisa de parcelas:\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(33, "\n            ");
                    // The whole bullet list is one markup frame. Its contents are not diffed item
                    // by item, so editing any item replaces the block.
                    __builder4.AddMarkupContent(34, "<ul><li><strong>Filtros por Entidade:</strong> Utilize as lupas para pesquisar por Titularidade, Centro de Custo, Cliente e Documento.</li>\n                <li><strong>Filtros por Número:</strong> Digite o Nº do Documento (Fatura) ou o Nº do Título interno.</li>\n                <li><strong>Somente Pendentes (Apenas na Formas de Recebimento):</strong> Oculte parcelas que já estão com a forma de pagamento devidamente associada.</li></ul>");
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(35, "\n\n        ");
                __builder3.OpenComponent<MudExpansionPanel>(36);
                __builder3.AddAttribute(37, "Text", "2. Acréscimos e Descontos (Juros e Multas)");
                // This exact path string is also passed as StartIcon to the first link button at
                // the bottom, so a change to one does not update the other.
                __builder3.AddAttribute(38, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 6l2.29 2.29-4.88 4.88-4-4L2 16.59 3.41 18l6-6 4 4 6.3-6.29L22 12V6z\"/>");
                __builder3.AddAttribute(39, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(40);
                    __builder4.AddAttribute(41, "Typo", (object)Typo.body2);
                    __builder4.AddAttribute(42, "Class", "mb-2");
                    __builder4.AddAttribute(43, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(44, "\n                Utilize esta tela quando o cliente pagar com atraso (gerando juros) ou quando negociar um desconto pontual na parcela.\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(45, "\n            \n            ");
                    __builder4.OpenComponent<MudAlert>(46);
                    // Severity only selects the alert's style. The block-on-settled rule it
                    // describes is text, and nothing in this component enforces it.
                    __builder4.AddAttribute(47, "Severity", (object)Severity.Info);
                    __builder4.AddAttribute(48, "Class", "mb-3");
                    __builder4.AddAttribute(49, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(50, "<strong>Importante:</strong> Parcelas que já foram marcadas como \"Quitadas\" (baixadas no banco) são bloqueadas pelo sistema e não aceitam novos acréscimos ou descontos.\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(51, "\n\n            ");
                    __builder4.OpenComponent<MudText>(52);
                    __builder4.AddAttribute(53, "Typo", (object)Typo.subtitle2);
                    __builder4.AddAttribute(54, "Class", "mt-3 mb-1");
                    __builder4.AddAttribute(55, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(56, "Como Registrar um Lançamento:");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(57, "\n            ");
                    // The rules listed here, such as required financial plans and no negative
                    // values, are help text only. This page performs no validation.
                    __builder4.AddMarkupContent(58, "<ul><li>Clique em <strong>Editar</strong> na linha da parcela desejada.</li>\n                <li>No bloco <em>Novo Lançamento</em>, preencha a Data.</li>\n                <li><strong>Para Acréscimos (Juros):</strong> Insira o valor e selecione obrigatoriamente o <em>Plano Financeiro de Acréscimo</em> (categoria onde essa receita extra de juros será contabilizada).</li>\n                <li><strong>Para Descontos:</strong> Insira o valor e selecione obrigatoriamente o <em>Plano Financeiro de Desconto</em> (categoria da despesa/perda de receita).</li>\n                <li>O sistema <strong>não aceita valores negativos</strong>. Lance sempre como números positivos, pois o sistema sabe somar ou subtrair mediante o campo escolhido.</li></ul>\n            ");
                    __builder4.OpenComponent<MudText>(59);
                    __builder4.AddAttribute(60, "Typo", (object)Typo.body2);
                    __builder4.AddAttribute(61, "Class", "mt-2");
                    __builder4.AddAttribute(62, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(63, "\n                O sistema guarda o histórico de todas as alterações na parcela e recalcula automaticamente o ");
                        // Describes the recalculated net value and the ban on removing history
                        // from settled instalments, both as text only.
                        __builder5.AddMarkupContent(64, "<strong>Valor Líquido Atual</strong>. Não pode remover um lançamento histórico se a parcela já estiver quitada.\n            ");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(65, "\n\n        ");
                __builder3.OpenComponent<MudExpansionPanel>(66);
                __builder3.AddAttribute(67, "Text", "3. Associação de Forma de Recebimento");
                // The same path markup appears again as StartIcon on the second link button below.
                __builder3.AddAttribute(68, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.11 0-1.99.89-1.99 2L2 18c0 1.11.89 2 2 2h16c1.11 0 2-.89 2-2V6c0-1.11-.89-2-2-2zm0 14H4v-6h16v6zm0-10H4V6h16v2z\"/>");
                __builder3.AddAttribute(69, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(70);
                    __builder4.AddAttribute(71, "Typo", (object)Typo.body2);
                    __builder4.AddAttribute(72, "Class", "mb-2");
                    __builder4.AddAttribute(73, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        // Emitted as markup, so the asterisks around the word appear as written
                        // characters.
                        __builder5.AddMarkupContent(74, "\n                Utilize esta tela para informar ao sistema *como* espera que o cliente pague a parcela (via Pix, Boleto, Transferência, etc.). Esta informação é vital para facilitar a conciliação bancária futura.\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(75, "\n            \n            ");
                    __builder4.OpenComponent<MudText>(76);
                    __builder4.AddAttribute(77, "Typo", (object)Typo.subtitle2);
                    __builder4.AddAttribute(78, "Class", "mt-3 mb-1");
                    __builder4.AddAttribute(79, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        // Unlike its neighbours, AddContent HTML-encodes the string, so any tags
                        // added to this heading would show as literal text rather than as
                        // elements.
                        __builder5.AddContent(80, "Como Associar a Forma:");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(81, "\n            ");
                    // Lists the three situation values the other screen shows. The page itself
                    // holds no situation data.
                    __builder4.AddMarkupContent(82, "<ul><li>Na consulta, a coluna \"Situação\" pode estar: <strong>Pendente</strong>, <strong>Associada</strong> (forma preenchida) ou <strong>Divergente</strong> (quando o valor da forma de pagamento anterior não corresponde ao novo valor da parcela após descontos/acréscimos).</li>\n                <li>Clique em <strong>Associar</strong> ou <strong>Editar</strong>.</li>\n                <li>Escolha o tipo na caixa de seleção (ex: PIX, Boleto, Transferência Bancária).</li>\n                <li><strong>Se for PIX:</strong> O sistema exibirá um campo para escolher a Chave PIX. Ele listará as chaves que já estão cadastradas na ficha do Cliente, mas pode digitar uma nova.</li>\n                <li><strong>Se for Boleto:</strong> O sistema habilitará os campos para introduzir o Número do Boleto e o Código de Barras.</li></ul>\n            \n            ");
                    __builder4.OpenComponent<MudAlert>(83);
                    // Warning severity styles this alert differently from the earlier Info alert.
                    __builder4.AddAttribute(84, "Severity", (object)Severity.Warning);
                    __builder4.AddAttribute(85, "Class", "mt-3");
                    __builder4.AddAttribute(86, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(87, "<strong>Parcelas Antigas e Rateios:</strong> No passado, o sistema permitia várias formas de pagamento para a mesma parcela (ex: metade em dinheiro, metade em Pix). O sistema atual exige ");
                        // The single-method rule described here is help text only. No replacement
                        // of payment methods happens in this component.
                        __builder5.AddMarkupContent(88, "<strong>uma única forma de pagamento por parcela</strong>, cobrindo 100% do seu valor. Se editar uma parcela antiga com múltiplas formas, ao guardar, elas serão todas substituídas pela nova forma que introduzir.\n            ");
                    }));
                    __builder4.CloseComponent();
                }));
                // Closes the third panel. The panels' own Close calls are in the same builder as
                // the MudExpansionPanels ChildContent.
                __builder3.CloseComponent();
            }));
            // Closes MudExpansionPanels inside the paper card's content.
            __builder2.CloseComponent();
        }));
        // Closes the MudPaper that holds the intro text and all three panels.
        __builder.CloseComponent();
        __builder.AddMarkupContent(89, "\n\n");
        // OpenElement emits a plain HTML div, not a component, so its attribute below is the
        // lowercase HTML class rather than a component parameter.
        __builder.OpenElement(90, "div");
        // This is added before the first child frame, because the builder throws if an attribute
        // follows a child.
        __builder.AddAttribute(91, "class", "d-flex justify-content-end gap-2");
        __builder.OpenComponent<MudButton>(92);
        __builder.AddAttribute(93, "Variant", (object)Variant.Text);
        __builder.AddAttribute(94, "Color", (object)Color.Primary);
        // With Href set, MudButton renders as a link that navigates to this path. The path must
        // match the target page's route, or the link leads nowhere.
        __builder.AddAttribute(95, "Href", "/acrescimos-descontos-Receber");
        __builder.AddAttribute(96, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 6l2.29 2.29-4.88 4.88-4-4L2 16.59 3.41 18l6-6 4 4 6.3-6.29L22 12V6z\"/>");
        __builder.AddAttribute(97, "ChildContent", (RenderFragment)((__builder2) =>
        {
            __builder2.AddMarkupContent(98, "\n        Ir para Acréscimos/Descontos\n    ");
        }));
        __builder.CloseComponent();
        // Whitespace text node that separates the two buttons inside the div.
        __builder.AddMarkupContent(99, "\n    ");
        __builder.OpenComponent<MudButton>(100);
        __builder.AddAttribute(101, "Variant", (object)Variant.Text);
        __builder.AddAttribute(102, "Color", (object)Color.Primary);
        // Relative path to the payment-method screen, built the same way as the first button.
        __builder.AddAttribute(103, "Href", "/associacao-recebimento");
        __builder.AddAttribute(104, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.11 0-1.99.89-1.99 2L2 18c0 1.11.89 2 2 2h16c1.11 0 2-.89 2-2V6c0-1.11-.89-2-2-2zm0 14H4v-6h16v6zm0-10H4V6h16v2z\"/>");
        __builder.AddAttribute(105, "ChildContent", (RenderFragment)((__builder2) =>
        {
            __builder2.AddMarkupContent(106, "\n        Ir para Formas de Recebimento\n    ");
        }));
        __builder.CloseComponent();
        // Closes the div. Every Open in this method is now balanced.
        __builder.CloseElement();
    }
}
