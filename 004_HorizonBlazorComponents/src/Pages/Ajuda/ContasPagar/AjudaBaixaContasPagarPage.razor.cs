/*
 * Renders a static Portuguese help page, routed at /ajudabaixatitulopagar, that explains how to
 * settle payable instalments. BuildRenderTree writes the whole tree by hand: a heading and a
 * divider, then a paper card holding an intro paragraph and three expansion panels (searching open
 * instalments, selecting and checking amounts, and the three settlement flows), then a link button
 * to /baixatitulopagar. The component has no state, parameters or injected services, so every
 * render produces the same frames. The only shared data are four SVG constants, passed to the
 * panels and the button as icon strings. Nested content is built by RenderFragment lambdas that
 * receive their own builder, and the framework calls them when the parent component renders its
 * child content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.ContasPagar;

/// <summary>
/// Página de manual de utilizador para o guia operacional de baixas de títulos a pagar no sistema Horizon.
/// Documenta o fluxo de pesquisas específicas de parcelas em aberto, a seleção em lote para liquidação
/// e os três fluxos de baixa (Normal, Adiantamento e Cancelamento).
/// </summary>
[Route("/ajudabaixatitulopagar")]
public class AjudaBaixaContasPagarPage : ComponentBase
{
    /// <summary>
    /// Each icon constant is SVG inner markup, meaning the shapes without an outer svg element,
    /// which is the string form MudBlazor icon parameters take. IconePesquisa, IconeLista and
    /// IconeCarteira go to panels one to three, and IconeSeta goes to the button's StartIcon.
    /// </summary>
    private const string IconePesquisa = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
    private const string IconeLista = "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M22,7h-9v2h9V7z M22,15h-9v2h9V15z M5.54,11L2,7.46l1.41-1.41l2.12,2.12l4.24-4.24l1.41,1.41L5.54,11z M5.54,19L2,15.46 l1.41-1.41l2.12,2.12l4.24-4.24l1.41,1.41L5.54,19z\"/>";
    private const string IconeCarteira = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M21 18v1c0 1.1-.9 2-2 2H5c-1.11 0-2-.9-2-2V5c0-1.1.89-2 2-2h14c1.1 0 2 .9 2 2v1h-9c-1.11 0-2 .9-2 2v8c0 1.1.89 2 2 2h9zm-9-2h10V8H12v8zm4-2.5c-.83 0-1.5-.67-1.5-1.5s.67-1.5 1.5-1.5 1.5.67 1.5 1.5-.67 1.5-1.5 1.5z\"/>";
    private const string IconeSeta = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4l-1.41 1.41L16.17 11H4v2h12.17l-5.58 5.59L12 20l8-8z\"/>";

    /// <summary>
    /// Sequence numbers run from 0 to 95 in one ascending series across the method and every nested
    /// lambda. The diffing algorithm matches frames by these literal numbers, so inserted content
    /// needs new numbers that stay unique and in source order, never computed at runtime. Each Open
    /// call is paired with a Close in strict nesting order; an unbalanced pair leaves the frame
    /// tree malformed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        // Component parameters are matched by name to MudText properties, so these strings must
        // equal the property names exactly; an unknown name makes parameter assignment throw when
        // the component renders.
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "Color", Color.Primary);
        // ChildContent is passed as a RenderFragment delegate. The explicit cast gives the lambda
        // its delegate type, and code inside the lambda must write to its own builder (titulo),
        // not the outer one.
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(titulo =>
        {
            titulo.AddMarkupContent(5, "Manual de Uso: Baixa de Títulos a Pagar");
        }));
        builder.CloseComponent();
        // These newline markup frames only add whitespace text between sibling components and
        // carry no content.
        builder.AddMarkupContent(6, "\n");
        builder.OpenComponent<MudDivider>(7);
        builder.AddComponentParameter(8, "Class", "mb-6");
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\n\n");

        // The MudPaper card wraps the intro and all three panels; its CloseComponent comes only
        // after the whole ChildContent lambda, at the end of the card.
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
                // Markup content is inserted as raw HTML and is never encoded, so the strong tags
                // render as bold. The same holds for every AddMarkupContent string in this method.
                intro.AddMarkupContent(18, "\n        A ");
                intro.AddMarkupContent(19, "<strong>Baixa de Títulos a Pagar</strong> é o processo final do ciclo de contas a pagar. É aqui que informa ao sistema que o dinheiro saiu efetivamente da sua conta bancária ou da caixa da empresa, liquidando a obrigação assumida com o fornecedor.\n    ");
            }));
            papel.CloseComponent();
            papel.AddMarkupContent(20, "\n\n    ");

            papel.OpenComponent<MudExpansionPanels>(21);
            // MultiExpansion set to true lets several panels stay open at once; without it,
            // opening one panel collapses the others.
            papel.AddComponentParameter(22, "MultiExpansion", true);
            papel.AddAttribute(23, "ChildContent", (RenderFragment)(paineis =>
            {
                paineis.OpenComponent<MudExpansionPanel>(24);
                // The numbers 1 to 3 in the panel headers are literal text, so inserting or
                // reordering a panel means renumbering them by hand.
                paineis.AddComponentParameter(25, "Text", "1. Consultar Parcelas para Baixa");
                paineis.AddComponentParameter(26, "Icon", IconePesquisa);
                paineis.AddAttribute(27, "ChildContent", (RenderFragment)(painel =>
                {
                    painel.OpenComponent<MudText>(28);
                    painel.AddComponentParameter(29, "Typo", Typo.body2);
                    painel.AddComponentParameter(30, "Class", "mb-2");
                    painel.AddAttribute(31, "ChildContent", (RenderFragment)(texto =>
                    {
                        texto.AddMarkupContent(32, "\n                O primeiro passo é encontrar as parcelas que estão pendentes e prontas para serem pagas. A pesquisa nesta tela é feita ");
                        texto.AddMarkupContent(33, "<strong>diretamente pelas parcelas em aberto</strong>, e não apenas pelo título global.\n            ");
                    }));
                    painel.CloseComponent();
                    painel.AddMarkupContent(34, "\n            ");
                    // The whole filter list is one markup frame, so its items can't be changed
                    // separately at render time; any edit means rewriting the HTML string.
                    painel.AddMarkupContent(35, "<ul><li><strong>Filtros por Entidade:</strong> Procure pelo <em>Credor</em> (Fornecedor), pelo <em>Documento</em> ou pela <em>Titularidade</em> (a empresa do seu grupo responsável pelo pagamento).</li>\n                <li><strong>Filtros por Vencimento:</strong> Defina um intervalo (<em>Vencimento Inicial</em> e <em>Final</em>) para preparar os pagamentos do dia ou da semana.</li>\n                <li><strong>Filtros por Forma de Pagamento:</strong> Se estiver a preparar o lote de pagamentos via PIX ou a gerar o ficheiro bancário para Boletos, utilize este filtro para trazer apenas as parcelas já associadas a essas formas. Também pode procurar pelas parcelas \"Sem forma associada\".</li></ul>");
                }));
                paineis.CloseComponent();
                paineis.AddMarkupContent(36, "\n\n        ");

                paineis.OpenComponent<MudExpansionPanel>(37);
                paineis.AddComponentParameter(38, "Text", "2. Selecionar e Validar os Valores");
                paineis.AddComponentParameter(39, "Icon", IconeLista);
                paineis.AddAttribute(40, "ChildContent", (RenderFragment)(painel =>
                {
                    painel.OpenComponent<MudText>(41);
                    painel.AddComponentParameter(42, "Typo", Typo.body2);
                    painel.AddComponentParameter(43, "Class", "mb-2");
                    painel.AddAttribute(44, "ChildContent", (RenderFragment)(texto =>
                    {
                        texto.AddMarkupContent(45, "\n                A grelha exibirá as parcelas em aberto que correspondem aos seus filtros.\n            ");
                    }));
                    painel.CloseComponent();
                    painel.AddMarkupContent(46, "\n            ");
                    // The behaviours listed here (overdue dates in red, the recalculated net
                    // value, the running selected total) are only descriptive text. Nothing on
                    // this page computes or checks them.
                    painel.AddMarkupContent(47, "<ul><li><strong>Atenção aos Vencimentos em Atraso:</strong> Vencimentos anteriores ao dia de hoje aparecem destacados a vermelho.</li>\n                <li><strong>Valor Líquido Atual:</strong> Este é o valor real a pagar. Se a parcela original sofreu retenções (no lançamento do título) ou se registou Acréscimos/Descontos (juros, multas), o sistema exibe aqui o valor final recalculado.</li>\n                <li>Pode selecionar várias parcelas simultaneamente marcando as caixas de seleção do lado esquerdo. O sistema somará e exibirá o <em>Total Selecionado</em> no canto inferior direito.</li></ul>\n            ");
                    painel.OpenComponent<MudText>(48);
                    painel.AddComponentParameter(49, "Typo", Typo.body2);
                    painel.AddComponentParameter(50, "Class", "mt-2");
                    painel.AddAttribute(51, "ChildContent", (RenderFragment)(texto =>
                    {
                        // The paragraph is split into two markup frames, 52 and 53, which render
                        // one after another inside the same MudText, so together they read as a
                        // single sentence.
                        texto.AddMarkupContent(52, "<strong>Edição Rápida:</strong> Se reparar num erro simples (ex: esquecimento de uma observação ou data de emissão incorreta), pode usar o botão ");
                        texto.AddMarkupContent(53, "<em>Editar Título</em> na própria linha sem precisar de voltar à tela inicial de Contas a Pagar.\n            ");
                    }));
                    painel.CloseComponent();
                }));
                paineis.CloseComponent();
                paineis.AddMarkupContent(54, "\n\n        ");

                paineis.OpenComponent<MudExpansionPanel>(55);
                paineis.AddComponentParameter(56, "Text", "3. Executar a Baixa (Tipos de Fluxo)");
                paineis.AddComponentParameter(57, "Icon", IconeCarteira);
                paineis.AddAttribute(58, "ChildContent", (RenderFragment)(painel =>
                {
                    painel.OpenComponent<MudText>(59);
                    painel.AddComponentParameter(60, "Typo", Typo.body2);
                    painel.AddComponentParameter(61, "Class", "mb-2");
                    painel.AddAttribute(62, "ChildContent", (RenderFragment)(texto =>
                    {
                        // This paragraph introduces the three subtitled blocks that follow. Each
                        // block is a subtitle2 MudText heading followed by one markup list.
                        texto.AddMarkupContent(63, "\n                Após selecionar as parcelas, desça até à secção \"Efetuar Baixa\". O sistema permite três fluxos contabilísticos diferentes para liquidar uma fatura:\n            ");
                    }));
                    painel.CloseComponent();
                    painel.AddMarkupContent(64, "\n\n            ");

                    painel.OpenComponent<MudText>(65);
                    painel.AddComponentParameter(66, "Typo", Typo.subtitle2);
                    painel.AddComponentParameter(67, "Class", "mt-3 mb-1");
                    painel.AddAttribute(68, "ChildContent", (RenderFragment)(texto =>
                    {
                        // AddContent writes the string as a text frame that the renderer
                        // HTML-encodes, unlike the markup frames. This works for these plain
                        // headings, which contain no tags.
                        texto.AddContent(69, "A. Pagamento Normal");
                    }));
                    painel.CloseComponent();
                    painel.AddMarkupContent(70, "\n            ");
                    // Describes the normal flow. The user picks a source account and date, and the
                    // settled amount is deducted from that account's balance.
                    painel.AddMarkupContent(71, "<ul><li>É o fluxo padrão para liquidar uma despesa.</li>\n                <li><strong>Como fazer:</strong> Selecione \"Pagamento\", escolha a <em>Conta Origem</em> (Banco ou Caixa) de onde o dinheiro sairá, defina a data efetiva e coloque uma observação (ex: \"Transferência via App Banco X\").</li>\n                <li><strong>O que o sistema faz:</strong> Quita a parcela e deduz o valor do saldo da conta selecionada.</li></ul>\n\n            ");

                    painel.OpenComponent<MudText>(72);
                    painel.AddComponentParameter(73, "Typo", Typo.subtitle2);
                    painel.AddComponentParameter(74, "Class", "mt-3 mb-1");
                    painel.AddAttribute(75, "ChildContent", (RenderFragment)(texto =>
                    {
                        texto.AddContent(76, "B. Adiantamento");
                    }));
                    painel.CloseComponent();
                    painel.AddMarkupContent(77, "\n            ");
                    // The advance flow text states a prerequisite: the responsible entity needs a
                    // cash account whose number starts with ABT-. This page only states the rule
                    // and does not enforce it.
                    painel.AddMarkupContent(78, "<ul><li>Utilizado quando envia dinheiro para um fornecedor antes do vencimento estipulado, transformando o valor em saldo a seu favor (\"crédito\").</li>\n                <li><strong>Como fazer:</strong> Selecione \"Adiantamento\", e escolha a <em>Conta Origem</em> bancária.</li>\n                <li><strong>O que o sistema faz:</strong> Deduz o dinheiro do seu Banco, credita automaticamente numa \"Conta Abatimento\" (conta interna de passagem com prefixo ABT-) e regista o crédito em nome do Credor para uso futuro.</li>\n                <li><em>Requisito:</em> A titularidade responsável tem de possuir uma Conta Caixa cujo número comece por <strong>ABT-</strong>.</li></ul>\n\n            ");

                    painel.OpenComponent<MudText>(79);
                    painel.AddComponentParameter(80, "Typo", Typo.subtitle2);
                    painel.AddComponentParameter(81, "Class", "mt-3 mb-1");
                    painel.AddAttribute(82, "ChildContent", (RenderFragment)(texto =>
                    {
                        texto.AddContent(83, "C. Cancelamento");
                    }));
                    painel.CloseComponent();
                    painel.AddMarkupContent(84, "\n            ");
                    // The cancellation flow text states that no source account is used and that
                    // the entity needs a cash account starting with CNC-. As with ABT-, this is
                    // text only.
                    painel.AddMarkupContent(85, "<ul><li>Utilizado para fechar títulos que não serão pagos (ex: faturas anuladas pelo fornecedor, erro no lançamento inicial) e que não implicam saída de dinheiro do Banco.</li>\n                <li><strong>Como fazer:</strong> Selecione \"Cancelamento\". O campo da Conta Origem ficará inativo.</li>\n                <li><strong>O que o sistema faz:</strong> Quita a parcela e lança o valor negativo numa \"Conta de Cancelamento\" (conta interna com prefixo CNC-).</li>\n                <li><em>Requisito:</em> A titularidade responsável tem de possuir uma Conta Caixa cujo número comece por <strong>CNC-</strong>.</li></ul>");
                }));
                paineis.CloseComponent();
            }));
            papel.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(86, "\n\n");

        // OpenElement writes a plain HTML div rather than a component. Its class attribute must be
        // added right after OpenElement and before any child frame, because attributes can't
        // follow child content.
        builder.OpenElement(87, "div");
        builder.AddAttribute(88, "class", "d-flex justify-content-end gap-2");
        builder.OpenComponent<MudButton>(89);
        builder.AddComponentParameter(90, "Variant", Variant.Text);
        builder.AddComponentParameter(91, "Color", Color.Primary);
        // Setting Href makes MudButton render as a link that navigates to /baixatitulopagar, so no
        // click handler is needed.
        builder.AddComponentParameter(92, "Href", "/baixatitulopagar");
        builder.AddComponentParameter(93, "StartIcon", IconeSeta);
        builder.AddAttribute(94, "ChildContent", (RenderFragment)(botao =>
        {
            botao.AddMarkupContent(95, "\n        Ir para Baixas\n    ");
        }));
        builder.CloseComponent();
        // Closes the div opened at frame 87. This is the last frame, which leaves every Open in
        // the method balanced.
        builder.CloseElement();
    }
}
