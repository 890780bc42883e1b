/*
 * Renders a fixed, Portuguese-language help page for the financial movements screen, served at the
 * route declared on the class. The single render method builds a MudBlazor tree in order: a
 * heading, a divider, an elevated paper with an introduction, an info alert and three expandable
 * sections, then a right-aligned button linking to the movements list. There are no parameters,
 * fields, injected services or event handlers, so every render produces the same tree. Each nested
 * RenderFragment lambda writes the child content of the component opened just before it.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.CaixasBanco;

/// <summary>
/// The router maps this path to the component, so any link to the help page must use exactly this
/// string.
/// </summary>
[Route("/ajudamovimentacoesfinanceiras")]
public class AjudaMovimentacaoFinanceiraPage : ComponentBase
{
    /// <summary>
    /// The sequence numbers passed to each builder call are literal constants that rise without
    /// repeats across the whole method, including inside the nested lambdas. Blazor's diffing
    /// relies on them to match frames between renders. When inserting content, new numbers must
    /// keep that order and stay unique, or the diff can pair the wrong frames.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The title uses Typo.h4 and the primary colour. Its parameters are added before
        // ChildContent, inside the open component.
        __builder.OpenComponent<MudBlazor.MudText>(0);
        // AddComponentParameter takes its value as an object, so the enum value is boxed with an
        // explicit cast.
        __builder.AddComponentParameter(1, "Typo", (object)MudBlazor.Typo.h4);
        __builder.AddComponentParameter(2, "Class", "mb-4");
        __builder.AddComponentParameter(3, "Color", (object)MudBlazor.Color.Primary);
        // ChildContent is passed as a RenderFragment delegate. Its inner builder writes the
        // MudText's body, and its sequence numbers continue the outer count rather than
        // restarting.
        __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.AddMarkupContent(5, "Manual de Uso: Movimentações Financeiras");
        }));
        __builder.CloseComponent();
        // Whitespace between components is kept as markup frames. Removing these only changes
        // spacing in the output, not structure.
        __builder.AddMarkupContent(6, "\n");
        // The divider carries only a bottom-margin class and has no content, so it is closed
        // immediately.
        __builder.OpenComponent<MudBlazor.MudDivider>(7);
        __builder.AddComponentParameter(8, "Class", "mb-6");
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\n\n");
        // This paper wraps the whole body of the manual, up to its matching CloseComponent after
        // the expansion panels. Elevation 3 and the padding and margin classes set its look.
        __builder.OpenComponent<MudBlazor.MudPaper>(10);
        __builder.AddComponentParameter(11, "Class", "pa-6 mb-6");
        __builder.AddComponentParameter(12, "Elevation", (object)3);
        __builder.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<MudBlazor.MudText>(14);
            __builder2.AddComponentParameter(15, "Typo", (object)MudBlazor.Typo.body1);
            __builder2.AddComponentParameter(16, "Class", "mb-4");
            __builder2.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                // AddMarkupContent inserts its string as raw HTML. Tags such as <strong> render as
                // formatting rather than as escaped text, so these strings must stay well-formed
                // markup.
                __builder3.AddMarkupContent(18, "\n        O ecrã de ");
                __builder3.AddMarkupContent(19, "<strong>Movimentações Financeiras</strong> destina-se ao registo direto de fluxos de caixa que não decorrem dos processos operacionais de compras ou vendas. \n    ");
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(20, "\n    \n    ");
            // The Info-severity alert tells users which kinds of entries belong on this screen and
            // which belong in payables or receivables.
            __builder2.OpenComponent<MudBlazor.MudAlert>(21);
            __builder2.AddComponentParameter(22, "Severity", (object)MudBlazor.Severity.Info);
            __builder2.AddComponentParameter(23, "Class", "mb-4");
            __builder2.AddAttribute(24, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                __builder3.AddMarkupContent(25, "<strong>O que registar aqui:</strong> Tarifas e taxas bancárias, estornos, depósitos manuais, saques, rendimentos de aplicações financeiras, e transferências entre contas bancárias ou caixas. Não utilize esta rotina para faturas de fornecedores ou recibos de clientes (use o Contas a Pagar/Receber).\n    ");
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(26, "\n\n    ");
            // With MultiExpansion set to true, several panels can stay open at once. With false,
            // opening one panel would collapse the others.
            __builder2.OpenComponent<MudBlazor.MudExpansionPanels>(27);
            __builder2.AddComponentParameter(28, "MultiExpansion", (object)true);
            __builder2.AddAttribute(29, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<MudBlazor.MudExpansionPanel>(30);
                // The panel header text includes the section number itself. Nothing here numbers
                // the sections automatically, so reordering panels means editing these strings.
                __builder3.AddComponentParameter(31, "Text", "1. Consultar Movimentações");
                // Icon receives raw SVG path markup as a string, which MudBlazor places inside its
                // own svg element. Each of the three panels passes its own markup this way.
                __builder3.AddComponentParameter(32, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                __builder3.AddAttribute(33, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudText>(34);
                    __builder4.AddComponentParameter(35, "Typo", (object)MudBlazor.Typo.body2);
                    __builder4.AddComponentParameter(36, "Class", "mb-2");
                    __builder4.AddAttribute(37, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(38, "\n                Aceda ao quadro de ");
                        __builder5.AddMarkupContent(39, "<em>Filtros de Pesquisa</em> para auditar ou verificar conciliações bancárias.\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(40, "\n            ");
                    // The whole bullet list goes in as one markup frame. The embedded newlines and
                    // spaces keep the source indentation in the rendered HTML.
                    __builder4.AddMarkupContent(41, "<ul><li><strong>Filtros por Tipo e Data:</strong> Pode filtrar especificamente por movimentos de <em>Entrada</em> (+) ou <em>Saída</em> (-) num determinado intervalo de datas.</li>\n                <li><strong>Documento:</strong> Pesquise por um tipo de documento específico para encontrar, por exemplo, todos os movimentos registados como \"Extrato Bancário\" ou \"Recibo\".</li></ul>\n            ");
                    __builder4.OpenComponent<MudBlazor.MudText>(42);
                    __builder4.AddComponentParameter(43, "Typo", (object)MudBlazor.Typo.body2);
                    // The mt-2 and text-muted classes set this note apart as a secondary remark
                    // below the filter list.
                    __builder4.AddComponentParameter(44, "Class", "mt-2 text-muted");
                    __builder4.AddAttribute(45, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(46, "\n                Na grelha de resultados, o sistema indicará, além do valor, em qual ");
                        __builder5.AddMarkupContent(47, "<em>Conta (Banco/Caixa)</em> o dinheiro entrou ou de onde saiu.\n            ");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(48, "\n\n        ");
                __builder3.OpenComponent<MudBlazor.MudExpansionPanel>(49);
                __builder3.AddComponentParameter(50, "Text", "2. Registar uma Nova Movimentação");
                __builder3.AddComponentParameter(51, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M20,4H4C2.89,4,2.01,4.89,2.01,6L2,18c0,1.11,0.89,2,2,2h10v-2H4v-6h18V6C22,4.89,21.11,4,20,4z M20,8H4V6h16V8z M24,17v2 h-3v3h-2v-3h-3v-2h3v-3h2v3H24z\"/></g>");
                __builder3.AddAttribute(52, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudText>(53);
                    __builder4.AddComponentParameter(54, "Typo", (object)MudBlazor.Typo.body2);
                    __builder4.AddComponentParameter(55, "Class", "mb-2");
                    __builder4.AddAttribute(56, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(57, "\n                Clique no botão ");
                        __builder5.AddMarkupContent(58, "<strong>Nova Movimentação</strong>. O ecrã de registo divide-se em três blocos essenciais.\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(59, "\n\n            ");
                    __builder4.OpenComponent<MudBlazor.MudText>(60);
                    __builder4.AddComponentParameter(61, "Typo", (object)MudBlazor.Typo.subtitle2);
                    __builder4.AddComponentParameter(62, "Class", "mt-3 mb-1");
                    __builder4.AddAttribute(63, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        // AddContent HTML-encodes its text, unlike the AddMarkupContent calls
                        // around it. This works here only because the heading has no tags; adding
                        // a tag to this string would display it literally.
                        __builder5.AddContent(64, "A. Dados Principais e Fluxo de Caixa");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(65, "\n            ");
                    // The list describes the three fields of the main block. It tells users that
                    // exactly one account, either a bank or a cash account, must be chosen.
                    __builder4.AddMarkupContent(66, "<ul><li><strong>Tipo e Valor:</strong> Escolha se é uma <em>Entrada</em> (acrescenta dinheiro) ou <em>Saída</em> (retira dinheiro). Em seguida, insira o <em>Valor Total</em> e a <em>Data</em> efetiva do movimento no extrato.</li>\n                <li><strong>Titularidade e Documento:</strong> Identifique a que empresa pertence a movimentação e qual o documento que a comprova (ex: o extrato).</li>\n                <li><strong>Conta de Destino/Origem:</strong> Este é o passo crucial. Selecione o <em>Banco</em> ou a <em>Conta Caixa</em> que sofreu o impacto. O sistema exige a seleção de <strong>apenas uma conta</strong> (ou banco, ou caixa).</li></ul>\n\n            ");
                    __builder4.OpenComponent<MudBlazor.MudText>(67);
                    __builder4.AddComponentParameter(68, "Typo", (object)MudBlazor.Typo.subtitle2);
                    __builder4.AddComponentParameter(69, "Class", "mt-3 mb-1");
                    __builder4.AddAttribute(70, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        // The other section subtitles use AddMarkupContent, so an accented heading
                        // renders the same whichever call is used, as long as it has no markup.
                        __builder5.AddMarkupContent(71, "B. Rateio por Plano Financeiro (Classificação Contabilística)");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(72, "\n            ");
                    __builder4.OpenComponent<MudBlazor.MudText>(73);
                    __builder4.AddComponentParameter(74, "Typo", (object)MudBlazor.Typo.body2);
                    __builder4.AddComponentParameter(75, "Class", "mb-2");
                    __builder4.AddAttribute(76, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(77, "\n                É obrigatório justificar o motivo do fluxo financeiro:\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(78, "\n            ");
                    // The text says that inflows show Group 1 plans and outflows show Group 2
                    // plans, and that the split must add up to the total. These statements are
                    // fixed strings and are not derived from anything in this class.
                    __builder4.AddMarkupContent(79, "<ul><li>O sistema filtra automaticamente os planos. Se escolheu \"Entrada\", apenas verá planos do <em>Grupo 1 (Receitas)</em> (ex: Rendimentos de Aplicação, Transferências Recebidas). Se for \"Saída\", verá o <em>Grupo 2 (Despesas)</em> (ex: Tarifas Bancárias, Saques).</li>\n                <li>Pode distribuir o valor por mais de um plano, mas a soma de todos os planos <strong>tem de ser exatamente igual</strong> ao <em>Valor Total</em> da movimentação.</li></ul>\n\n            ");
                    __builder4.OpenComponent<MudBlazor.MudText>(80);
                    __builder4.AddComponentParameter(81, "Typo", (object)MudBlazor.Typo.subtitle2);
                    __builder4.AddComponentParameter(82, "Class", "mt-3 mb-1");
                    __builder4.AddAttribute(83, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(84, "C. Rateio por Centro de Custo (Distribuição por Negócio)");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(85, "\n            ");
                    __builder4.OpenComponent<MudBlazor.MudText>(86);
                    __builder4.AddComponentParameter(87, "Typo", (object)MudBlazor.Typo.body2);
                    __builder4.AddComponentParameter(88, "Class", "mb-2");
                    __builder4.AddAttribute(89, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        // This paragraph introduces the cost-centre split in the same way as the
                        // financial-plan split above it.
                        __builder5.AddMarkupContent(90, "\n                Tal como na classificação da receita/despesa, tem de indicar a que Unidade de Negócio, Obra ou Sede esta movimentação pertence:\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(91, "\n            ");
                    // This last markup frame of the second panel ends without a trailing newline.
                    // The panel's content ends right after the list.
                    __builder4.AddMarkupContent(92, "<ul><li>Selecione o <em>Centro de Custo</em>.</li>\n                <li>Da mesma forma, a soma dos valores distribuídos pelas obras/departamentos <strong>tem de ser exatamente igual</strong> ao <em>Valor Total</em>.</li></ul>");
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(93, "\n\n        ");
                __builder3.OpenComponent<MudBlazor.MudExpansionPanel>(94);
                // The third panel warns that editing or deleting an entry changes account
                // balances.
                __builder3.AddComponentParameter(95, "Text", "3. Alterações e Impacto no Saldo (Atenção!)");
                __builder3.AddComponentParameter(96, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><g><path d=\"M12,5.99L19.53,19H4.47L12,5.99 M12,2L1,21h22L12,2L12,2z\"/><polygon points=\"13,16 11,16 11,18 13,18\"/><polygon points=\"13,10 11,10 11,15 13,15\"/></g></g></g>");
                __builder3.AddAttribute(97, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudText>(98);
                    __builder4.AddComponentParameter(99, "Typo", (object)MudBlazor.Typo.body2);
                    __builder4.AddComponentParameter(100, "Class", "mb-2");
                    __builder4.AddAttribute(101, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(102, "\n                O sistema atualiza automaticamente os saldos das contas em tempo real. Por isso, a edição ou exclusão de registos afeta a contabilidade:\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(103, "\n            ");
                    // The text says an edit reverses the original balance effect before applying
                    // the new one, and that a deletion reverses the amount immediately. These are
                    // fixed strings, like the rest of the page.
                    __builder4.AddMarkupContent(104, "<ul><li><strong>Editar:</strong> Se alterar uma movimentação existente, o sistema desfaz internamente o impacto original no saldo e reaplica o novo valor (ou a nova conta), garantindo que a matemática do extrato continua correta.</li>\n                <li><strong>Excluir:</strong> Ao clicar no ícone de exclusão (lixo), o sistema estornará imediatamente o valor. Se apagar uma despesa, o dinheiro volta à conta; se apagar uma receita, o saldo diminui.</li></ul>");
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(105, "\n\n");
        // A plain HTML div, not a component, holds the action button. Its flex and gap classes
        // push the content to the right edge.
        __builder.OpenElement(106, "div");
        // Attributes on an element must be added right after OpenElement and before any child
        // frames. Moving this call below the button would break the render.
        __builder.AddAttribute(107, "class", "d-flex justify-content-end gap-2");
        __builder.OpenComponent<MudBlazor.MudButton>(108);
        __builder.AddComponentParameter(109, "Variant", (object)MudBlazor.Variant.Text);
        __builder.AddComponentParameter(110, "Color", (object)MudBlazor.Color.Primary);
        // Setting Href makes MudButton render as a link to the movements list. The value must
        // match that page's route for the button to reach it.
        __builder.AddComponentParameter(111, "Href", "/movimentacoes");
        // StartIcon takes SVG path markup like the panel icons and draws it before the button
        // label.
        __builder.AddComponentParameter(112, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4l-1.41 1.41L16.17 11H4v2h12.17l-5.58 5.59L12 20l8-8z\"/>");
        __builder.AddAttribute(113, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.AddMarkupContent(114, "\n        Ir para Movimentações\n    ");
        }));
        __builder.CloseComponent();
        // Every OpenElement and OpenComponent must be closed in reverse order. This final call
        // closes the div; an unbalanced pair would leave the render tree malformed and make
        // rendering fail.
        __builder.CloseElement();
    }
}
