/*
 * Renders a static help page, in Portuguese, for the bank and cash reconciliation screen, built
 * with direct RenderTreeBuilder calls instead of Razor markup. The tree has a heading and a
 * divider, then a paper card with an intro text, an info alert and four expandable panels, then a
 * right-aligned button linking to the reconciliation route. The component has no parameters,
 * fields or event handlers, so every render produces the same tree. Each Open call must be matched
 * by its Close call on the same builder.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.CaixasBanco;

/// <summary>
/// Registers the component with the Blazor router under "/ajudaconciliacao". Without this
/// attribute, the page could only be shown by embedding it in another component.
/// </summary>
[Route("/ajudaconciliacao")]
public class AjudaConcilicaoPage : ComponentBase
{
    /// <summary>
    /// The base class calls this method whenever the component renders. The integer sequence
    /// numbers let Blazor match frames between renders, so they must stay hard-coded literals that
    /// rise in source order. New content should take fresh numbers, because computing or
    /// reshuffling them would defeat that matching.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Parameters are set by name as strings. A misspelled or renamed parameter is therefore
        // not caught by the compiler and only surfaces when the component renders.
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "Color", Color.Primary);
        // ChildContent is passed with AddAttribute and an explicit RenderFragment cast. The
        // lambda's parameter is the builder that the MudText supplies when it renders its own
        // content, so frames written there belong to the child.
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(title =>
        {
            title.AddMarkupContent(5, "Manual de Uso: Conciliação Bancária e de Caixa");
        }));
        builder.CloseComponent();
        // The newline markup between siblings mirrors the whitespace a Razor template would emit.
        // It becomes a text node that HTML collapses, so it adds no visible gap of its own.
        builder.AddMarkupContent(6, "\n");
        builder.OpenComponent<MudDivider>(7);
        builder.AddComponentParameter(8, "Class", "mb-6");
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\n\n");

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
                // AddMarkupContent inserts its string as raw HTML without encoding, which is why
                // the next string can carry strong tags. The trailing space after "A" keeps it
                // apart from the bold phrase. Any literal <, > or & added to these strings must be
                // written as valid markup.
                intro.AddMarkupContent(18, "\n        A ");
                intro.AddMarkupContent(19, "<strong>Conciliação Bancária / Caixa</strong> é o processo de auditoria financeira no qual compara os lançamentos registados no sistema com o extrato real emitido pelo banco (ou o controlo físico do caixa). O objetivo é garantir que o saldo do sistema bate ao cêntimo com a realidade e validar (\"dar baixa\") cada movimento.\n    ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(20, "\n\n    ");

            paper.OpenComponent<MudAlert>(21);
            paper.AddComponentParameter(22, "Severity", Severity.Info);
            paper.AddComponentParameter(23, "Class", "mb-4");
            paper.AddAttribute(24, "ChildContent", (RenderFragment)(alert =>
            {
                alert.AddMarkupContent(25, "\n        Este ecrã centraliza movimentos vindos de quatro locais diferentes: Pagamentos de Contas a Pagar, Recebimentos de Contas a Receber, Movimentações Financeiras Diretas (ex: taxas, rendimentos) e Transferências entre Contas.\n    ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(26, "\n\n    ");

            // With MultiExpansion set to true, several panels can stay open at once. Set to false,
            // opening one panel would collapse the others.
            paper.OpenComponent<MudExpansionPanels>(27);
            paper.AddComponentParameter(28, "MultiExpansion", true);
            paper.AddAttribute(29, "ChildContent", (RenderFragment)(panels =>
            {
                panels.OpenComponent<MudExpansionPanel>(30);
                panels.AddComponentParameter(31, "Text", "1. Consultar o Extrato do Sistema");
                // Icon takes raw SVG inner markup rather than a file or URL. The string is placed
                // inside the icon's svg element, so it must stay well-formed SVG with its quotes
                // escaped.
                panels.AddComponentParameter(32, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                panels.AddAttribute(33, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.OpenComponent<MudText>(34);
                    panel.AddComponentParameter(35, "Typo", Typo.body2);
                    panel.AddComponentParameter(36, "Class", "mb-2");
                    panel.AddAttribute(37, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddMarkupContent(38, "\n                Para começar, tem de indicar qual conta e qual período pretende auditar.\n            ");
                    }));
                    panel.CloseComponent();
                    panel.AddMarkupContent(39, "\n            ");
                    // The whole bullet list is one markup string, added as a single frame, so it
                    // cannot contain Blazor components. Each panel follows this shape: a MudText
                    // lead-in, then a list.
                    panel.AddMarkupContent(40, "<ul><li><strong>Conta a Conciliar (Obrigatório):</strong> Selecione a <em>Conta Banco</em> ou a <em>Conta Caixa</em>. O sistema apenas permite auditar uma conta de cada vez.</li>\n                <li><strong>Período (Início e Fim):</strong> Por norma, a conciliação faz-se ao mês ou à semana (ex: de 1 a 31 do mês passado).</li>\n                <li><strong>Filtros Avançados:</strong> Se procura um erro específico, pode refinar a pesquisa indicando uma <em>Titularidade</em>, <em>Centro de Custo</em>, tipo de <em>Documento</em> ou <em>Plano Financeiro</em>. Atenção: ao usar filtros, o extrato mostrará apenas linhas com essa característica.</li></ul>");
                }));
                panels.CloseComponent();
                panels.AddMarkupContent(41, "\n\n        ");

                panels.OpenComponent<MudExpansionPanel>(42);
                panels.AddComponentParameter(43, "Text", "2. Entender a Matemática do Saldo");
                panels.AddComponentParameter(44, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M19,3H5C3.9,3,3,3.9,3,5v14c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.1,3,19,3z M13.03,7.06L14.09,6l1.41,1.41 L16.91,6l1.06,1.06l-1.41,1.41l1.41,1.41l-1.06,1.06L15.5,9.54l-1.41,1.41l-1.06-1.06l1.41-1.41L13.03,7.06z M6.25,7.72h5v1.5h-5 V7.72z M11.5,16h-2v2H8v-2H6v-1.5h2v-2h1.5v2h2V16z M18,17.25h-5v-1.5h5V17.25z M18,14.75h-5v-1.5h5V14.75z\"/></g>");
                panels.AddAttribute(45, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.OpenComponent<MudText>(46);
                    panel.AddComponentParameter(47, "Typo", Typo.body2);
                    panel.AddComponentParameter(48, "Class", "mb-2");
                    panel.AddAttribute(49, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddMarkupContent(50, "\n                Após clicar em ");
                        text.AddMarkupContent(51, "<em>Consultar Extrato</em>, o sistema exibe três blocos principais com valores:\n            ");
                    }));
                    panel.CloseComponent();
                    panel.AddMarkupContent(52, "\n            ");
                    // The three items describe a balance identity that the reconciliation screen
                    // applies; this page only displays it. Worked example: a previous balance of
                    // 1,000 plus 250 moved in the period gives a final balance of 1,250.
                    panel.AddMarkupContent(53, "<ul><li><strong>Saldo Anterior ao Período:</strong> É a soma do Saldo Inicial configurado no cadastro da conta, mais tudo o que aconteceu até um dia antes do período que está a pesquisar. <em>(Se não colocar filtros, deve bater com o \"Saldo Anterior\" do seu extrato bancário físico)</em>.</li>\n                <li><strong>Movimentado no Período:</strong> É o total das entradas e saídas que ocorreram nas datas que filtrou.</li>\n                <li><strong>Saldo Final do Período:</strong> É o valor com que a conta terminou o período (Saldo Anterior + Movimentado). <em>(Deve bater exatamente com o \"Saldo Final\" do extrato físico)</em>.</li></ul>");
                }));
                panels.CloseComponent();
                panels.AddMarkupContent(54, "\n\n        ");

                panels.OpenComponent<MudExpansionPanel>(55);
                panels.AddComponentParameter(56, "Text", "3. Como Conciliar (Dar 'Check')");
                panels.AddComponentParameter(57, "Icon", "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M22,7h-9v2h9V7z M22,15h-9v2h9V15z M5.54,11L2,7.46l1.41-1.41l2.12,2.12l4.24-4.24l1.41,1.41L5.54,11z M5.54,19L2,15.46 l1.41-1.41l2.12,2.12l4.24-4.24l1.41,1.41L5.54,19z\"/>");
                panels.AddAttribute(58, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.OpenComponent<MudText>(59);
                    panel.AddComponentParameter(60, "Typo", Typo.body2);
                    panel.AddComponentParameter(61, "Class", "mb-2");
                    panel.AddAttribute(62, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddMarkupContent(63, "\n                Na grelha de lançamentos, cada linha representa uma operação:\n            ");
                    }));
                    panel.CloseComponent();
                    panel.AddMarkupContent(64, "\n            ");
                    // This ordered list is built with OpenElement rather than as one markup
                    // string. Its third item embeds a MudIcon component, and markup content frames
                    // cannot host components. The two items before it can still be plain markup
                    // strings.
                    panel.OpenElement(65, "ol");
                    panel.AddMarkupContent(66, "<li>Pegue no seu extrato real do banco.</li>\n                ");
                    panel.AddMarkupContent(67, "<li>Verifique se o lançamento da grelha (Data, Valor, Histórico) existe no extrato real.</li>\n                ");
                    // The li is opened as an element so that text, the MudIcon and more text can
                    // sit side by side inside it. It must be closed before the next markup item,
                    // or that item would nest inside it.
                    panel.OpenElement(68, "li");
                    panel.AddMarkupContent(69, "Se estiver correto, assinale a caixa de seleção (");
                    // Size.Small keeps the icon near the text height, so it sits inline between
                    // the surrounding parentheses.
                    panel.OpenComponent<MudIcon>(70);
                    panel.AddComponentParameter(71, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.11 0 2-.9 2-2V5c0-1.1-.89-2-2-2zm-9 14l-5-5 1.41-1.41L10 14.17l7.59-7.59L19 8l-9 9z\"/>");
                    panel.AddComponentParameter(72, "Size", Size.Small);
                    panel.CloseComponent();
                    panel.AddMarkupContent(73, ") ao lado do item. Pode assinalar vários em simultâneo.");
                    panel.CloseElement();
                    panel.AddMarkupContent(74, "\n                ");
                    panel.AddMarkupContent(75, "<li>No fundo da página, selecione a <em>Data da Conciliação</em> (normalmente o dia de hoje) e clique em <strong>Confirmar Selecionados</strong>.</li>");
                    // Closes the ol opened above. Removing or moving this call would pull the
                    // following MudText and MudAlert inside the list.
                    panel.CloseElement();
                    panel.AddMarkupContent(76, "\n            ");

                    panel.OpenComponent<MudText>(77);
                    panel.AddComponentParameter(78, "Typo", Typo.body2);
                    panel.AddComponentParameter(79, "Class", "mt-2 text-muted");
                    panel.AddAttribute(80, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddMarkupContent(81, "<strong>Status Visual:</strong> As linhas confirmadas mudam o status para \"Conciliado\" e ganham um fundo verde claro. Os itens pendentes mantêm o aviso \"Pendente\".\n            ");
                    }));
                    panel.CloseComponent();
                    panel.AddMarkupContent(82, "\n            \n            ");

                    // Severity.Warning gives this alert warning styling, setting the undo
                    // instructions apart from the neutral status note above.
                    panel.OpenComponent<MudAlert>(83);
                    panel.AddComponentParameter(84, "Severity", Severity.Warning);
                    panel.AddComponentParameter(85, "Class", "mt-3");
                    panel.AddAttribute(86, "ChildContent", (RenderFragment)(alert =>
                    {
                        // The alert's text is split over two markup frames, and the first ends
                        // mid-sentence just before the button name. Both render as consecutive
                        // HTML, so the sentence reads as one.
                        alert.AddMarkupContent(87, "<strong>Cometi um erro! Como desfaço?</strong><br>\n                Se validou uma linha errada, basta selecioná-la novamente (a checkbox) e clicar no botão vermelho ");
                        alert.AddMarkupContent(88, "<strong>Desconciliar Selecionados</strong> no final da página. Ela voltará a ficar \"Pendente\".\n            ");
                    }));
                    panel.CloseComponent();
                }));
                panels.CloseComponent();
                panels.AddMarkupContent(89, "\n\n        ");

                // The numbered prefix in each Text header is plain text. The panels impose no
                // order and can be opened in any sequence.
                panels.OpenComponent<MudExpansionPanel>(90);
                panels.AddComponentParameter(91, "Text", "4. Análise Detalhada (Rateio)");
                panels.AddComponentParameter(92, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11 2v20c-5.07-.5-9-4.79-9-10s3.93-9.5 9-10zm2.03 0v8.99H22c-.47-4.74-4.24-8.52-8.97-8.99zm0 11.01V22c4.74-.47 8.5-4.25 8.97-8.99h-8.97z\"/>");
                panels.AddAttribute(93, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.OpenComponent<MudText>(94);
                    panel.AddComponentParameter(95, "Typo", Typo.body2);
                    panel.AddComponentParameter(96, "Class", "mb-2");
                    panel.AddAttribute(97, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddMarkupContent(98, "\n                Muitas vezes, ao olhar para uma saída global de dinheiro (ex: R$ 5.000 de Folha de Pagamento), o gestor precisa saber como esse valor foi distribuído contabilisticamente sem ter de sair da página.\n            ");
                    }));
                    panel.CloseComponent();
                    panel.AddMarkupContent(99, "\n            ");
                    panel.AddMarkupContent(100, "<ul><li>Clique no botão <strong>Rateio</strong> ao lado de qualquer lançamento na grelha.</li>\n                <li>Um painel abrir-se-á detalhando como aquele valor específico foi subdividido entre <em>Planos Financeiros</em> (ex: 50% Salários, 50% Encargos) e <em>Centros de Custo</em> (ex: 30% Obra A, 70% Obra B).</li></ul>");
                }));
                panels.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        // Closes the MudPaper opened for the card; every frame inside it was written through the
        // paper fragment's builder.
        builder.CloseComponent();
        builder.AddMarkupContent(101, "\n\n");

        // A plain div forms the action row. "d-flex justify-content-end" pushes its contents to
        // the right edge, and "gap-2" spaces any further buttons added beside this one.
        builder.OpenElement(102, "div");
        builder.AddAttribute(103, "class", "d-flex justify-content-end gap-2");
        builder.OpenComponent<MudButton>(104);
        builder.AddComponentParameter(105, "Variant", Variant.Text);
        builder.AddComponentParameter(106, "Color", Color.Primary);
        // Setting Href makes the MudButton navigate to "/conciliacao" when clicked, so this
        // component needs no click handler.
        builder.AddComponentParameter(107, "Href", "/conciliacao");
        builder.AddComponentParameter(108, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>");
        builder.AddAttribute(109, "ChildContent", (RenderFragment)(button =>
        {
            button.AddMarkupContent(110, "\n        Ir para Conciliação\n    ");
        }));
        builder.CloseComponent();
        // Closes the div. The button was already closed, so the method ends with every Open
        // matched by a Close.
        builder.CloseElement();
    }
}
