/*
 * Renders a static help page in Portuguese explaining how open receivable instalments are
 * searched, quickly edited and settled. It has no parameters or state. BuildRenderTree emits a
 * heading, a divider, a card with an introduction and three expansion panels, and a link button to
 * /baixatituloreceber. The four icon constants are SVG inner markup used as panel and button
 * icons. The third panel ends with an error-severity alert about the ABT- and CNC- cash accounts
 * that Adiantamento and Cancelamento settlements depend on.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.ContasReceber
{
    /// <summary>
    /// Route for the help page. It differs from the settlement screen's /baixatituloreceber, the
    /// button's target, only by the ajuda prefix.
    /// </summary>
    [Route("/ajudabaixatituloreceber")]
    public class AjudaBaixaContasReceberPage : ComponentBase
    {
        /// <summary>
        /// Each constant holds SVG child elements only, and the consuming component supplies the
        /// surrounding svg element.
        /// </summary>
        private const string IconePesquisa = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
        private const string IconeEdicao = "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M3,10h11v2H3V10z M3,8h11V6H3V8z M3,16h7v-2H3V16z M18.01,12.87l0.71-0.71c0.39-0.39,1.02-0.39,1.41,0l0.71,0.71 c0.39,0.39,0.39,1.02,0,1.41l-0.71,0.71L18.01,12.87z M17.3,13.58l-5.3,5.3V21h2.12l5.3-5.3L17.3,13.58z\"/>";
        private const string IconeConfirmacao = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm-2 15-5-5 1.41-1.41L10 14.17l7.59-7.59L19 8l-9 9z\"/>";
        /// <summary>
        /// Same markup as IconeVoltar on the rebate help page. Each class keeps its own private
        /// copy, so changing one leaves the other as it is.
        /// </summary>
        private const string IconeVoltar = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>";

        /// <summary>
        /// Sequence numbers run from 0 to 87 in source order across all nested fragments, and this
        /// class's numbering is separate from any other component's. Each literal must stay unique
        /// and keep to that order, so a new frame needs a number that fits between its neighbours.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The heading uses Typo.h4 in the primary theme color. Its parameters come before
            // ChildContent because attributes must directly follow the Open call.
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "Color", Color.Primary);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(titulo =>
            {
                titulo.AddMarkupContent(5, "Manual de Uso: Baixa de Títulos a Receber");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(6, "\n");

            builder.OpenComponent<MudDivider>(7);
            builder.AddComponentParameter(8, "Class", "mb-6");
            builder.CloseComponent();
            builder.AddMarkupContent(9, "\n\n");

            builder.OpenComponent<MudPaper>(10);
            builder.AddComponentParameter(11, "Class", "pa-6 mb-6");
            builder.AddComponentParameter(12, "Elevation", 3);
            // The card's content is a lambda with its own builder, papel. Frames written to it
            // become MudPaper's child content, not part of this component's top level.
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(papel =>
            {
                papel.OpenComponent<MudText>(14);
                papel.AddComponentParameter(15, "Typo", Typo.body1);
                papel.AddComponentParameter(16, "Class", "mb-4");
                papel.AddAttribute(17, "ChildContent", (RenderFragment)(intro =>
                {
                    intro.AddMarkupContent(18, "\n        A tela de ");
                    // Raw HTML fragment. Its inner quotes are escaped for C#, and its tags reach
                    // the page unencoded.
                    intro.AddMarkupContent(19, "<strong>Baixa de Títulos a Receber</strong> é onde regista efetivamente que o dinheiro entrou na conta bancária ou caixa da empresa. Ao realizar a baixa, a parcela é marcada como \"Quitada\" e o saldo da conta de destino é atualizado imediatamente.\n    ");
                }));
                papel.CloseComponent();
                papel.AddMarkupContent(20, "\n\n    ");

                papel.OpenComponent<MudExpansionPanels>(21);
                // With MultiExpansion true, opening one of the three panels leaves the others as
                // they are.
                papel.AddComponentParameter(22, "MultiExpansion", true);
                papel.AddAttribute(23, "ChildContent", (RenderFragment)(paineis =>
                {
                    paineis.OpenComponent<MudExpansionPanel>(24);
                    paineis.AddComponentParameter(25, "Text", "1. Como Pesquisar Parcelas em Aberto");
                    paineis.AddComponentParameter(26, "Icon", IconePesquisa);
                    paineis.AddAttribute(27, "ChildContent", (RenderFragment)(painel =>
                    {
                        painel.OpenComponent<MudText>(28);
                        painel.AddComponentParameter(29, "Typo", Typo.body2);
                        painel.AddComponentParameter(30, "Class", "mb-2");
                        painel.AddAttribute(31, "ChildContent", (RenderFragment)(texto =>
                        {
                            texto.AddMarkupContent(32, "\n                O primeiro formulário é dedicado exclusivamente a encontrar parcelas que ainda não foram pagas:\n            ");
                        }));
                        painel.CloseComponent();
                        painel.AddMarkupContent(33, "\n            ");
                        // One markup block holds the whole list. The trailing newline and spaces
                        // are part of the same string, so no separate whitespace frame sits
                        // between it and the note.
                        painel.AddMarkupContent(34, "<ul><li><strong>Entidades:</strong> Clique na lupa para selecionar o Cliente, Titularidade ou Documento específicos.</li>\n                <li><strong>Vencimento (Inicial/Final):</strong> Muito útil para filtrar tudo o que o cliente deveria ter pago na semana ou no mês passado.</li>\n                <li><strong>Forma de Recebimento:</strong> Pode buscar por parcelas já marcadas com PIX, Boleto, etc. Ou usar a opção <strong>\"Sem forma associada\"</strong> para ver tudo o que falta definir.</li></ul>\n            ");

                        painel.OpenComponent<MudText>(35);
                        painel.AddComponentParameter(36, "Typo", Typo.body2);
                        // Class holds two utility classes in one space-separated string: a top
                        // margin and text-muted.
                        painel.AddComponentParameter(37, "Class", "mt-2 text-muted");
                        painel.AddAttribute(38, "ChildContent", (RenderFragment)(texto =>
                        {
                            // The note begins directly with markup, so this fragment needs only
                            // one AddMarkupContent call, unlike the panels' intro texts.
                            texto.AddMarkupContent(39, "<strong>Nota:</strong> A grelha só exibe parcelas cujo status é \"Em Aberto\". Títulos 100% quitados não aparecem nesta tela.\n            ");
                        }));
                        painel.CloseComponent();
                    }));
                    paineis.CloseComponent();
                    paineis.AddMarkupContent(40, "\n\n        ");

                    paineis.OpenComponent<MudExpansionPanel>(41);
                    paineis.AddComponentParameter(42, "Text", "2. Edição Rápida de Títulos");
                    paineis.AddComponentParameter(43, "Icon", IconeEdicao);
                    paineis.AddAttribute(44, "ChildContent", (RenderFragment)(painel =>
                    {
                        painel.OpenComponent<MudText>(45);
                        painel.AddComponentParameter(46, "Typo", Typo.body2);
                        painel.AddComponentParameter(47, "Class", "mb-2");
                        painel.AddAttribute(48, "ChildContent", (RenderFragment)(texto =>
                        {
                            texto.AddMarkupContent(49, "\n                Se durante a baixa você notar que o valor bruto ou a data de emissão estão errados, não precisa voltar para a tela de Contas a Receber:\n            ");
                        }));
                        painel.CloseComponent();
                        painel.AddMarkupContent(50, "\n            ");
                        // The Alerta label gets its color inline from the theme's warning palette
                        // variable, so it follows the active MudBlazor theme.
                        painel.AddMarkupContent(51, "<ul><li>Na lista de resultados, clique no botão amarelo <strong>Editar Título</strong> ao lado da parcela.</li>\n                <li>Um modal surgirá permitindo alterar rapidamente a <strong>Data de Emissão</strong>, <strong>Valor Bruto</strong> e <strong>Observações</strong>.</li>\n                <li><strong style=\"color: var(--mud-palette-warning);\">Alerta:</strong> Se a alteração for complexa (mudar os rateios, centros de custo, impostos retidos), deverá usar a tela padrão de Títulos a Receber. Não é possível editar títulos se eles já tiverem sofrido acréscimos ou juros nas suas parcelas.</li></ul>");
                    }));
                    paineis.CloseComponent();
                    paineis.AddMarkupContent(52, "\n\n        ");

                    paineis.OpenComponent<MudExpansionPanel>(53);
                    paineis.AddComponentParameter(54, "Text", "3. Como Efetuar a Baixa (Liquidação)");
                    paineis.AddComponentParameter(55, "Icon", IconeConfirmacao);
                    paineis.AddAttribute(56, "ChildContent", (RenderFragment)(painel =>
                    {
                        painel.OpenComponent<MudText>(57);
                        painel.AddComponentParameter(58, "Typo", Typo.body2);
                        painel.AddComponentParameter(59, "Class", "mb-2");
                        painel.AddAttribute(60, "ChildContent", (RenderFragment)(texto =>
                        {
                            // Text only. The summing of the selected instalments' net values that
                            // it describes does not happen in this component.
                            texto.AddMarkupContent(61, "\n                Selecione as parcelas que deseja dar baixa usando as caixas de seleção (checkboxes) à esquerda. O sistema somará o valor líquido atual de todas elas. De seguida, vá até ao painel inferior de Efetuar Baixa:\n            ");
                        }));
                        painel.CloseComponent();
                        painel.AddMarkupContent(62, "\n\n            ");

                        painel.OpenComponent<MudText>(63);
                        painel.AddComponentParameter(64, "Typo", Typo.subtitle2);
                        painel.AddComponentParameter(65, "Class", "mt-3 mb-1");
                        painel.AddAttribute(66, "ChildContent", (RenderFragment)(texto =>
                        {
                            texto.AddMarkupContent(67, "Passos Obrigatórios:");
                        }));
                        painel.CloseComponent();
                        painel.AddMarkupContent(68, "\n            ");
                        // Nested lists: an ordered list of the four required steps, with the three
                        // settlement types as an unordered list inside the first item. Each type
                        // is colored by a different palette variable: success, info or error.
                        painel.AddMarkupContent(69, "<ol><li><strong>Tipo de Baixa:</strong>\n                    <ul><li><span style=\"color: var(--mud-palette-success);\">Recebimento:</span> É o pagamento normal. O dinheiro entra como saldo positivo na Conta de Origem selecionada.</li>\n                        <li><span style=\"color: var(--mud-palette-info);\">Adiantamento:</span> Quando o cliente paga um valor antecipado. O saldo entra na Conta selecionada, mas o sistema debita do fundo transitório da empresa (Conta que começa com \"ABT-\") para manter a provisão correta e cria um crédito na ficha do Cliente.</li>\n                        <li><span style=\"color: var(--mud-palette-error);\">Cancelamento:</span> Utilizado para perdas, calotes ou estornos. Não exige selecionar Conta Origem. O sistema debita a perda automaticamente no fundo transitório de cancelamento (Conta que começa com \"CNC-\").</li></ul></li>\n                <li><strong>Conta Origem:</strong> Selecione o Caixa Físico ou a Conta Bancária onde o dinheiro de facto entrou (Fica desativado se o tipo for \"Cancelamento\").</li>\n                <li><strong>Data da Baixa:</strong> A data real em que o dinheiro compensou na conta (que aparecerá no extrato do banco).</li>\n                <li><strong>Observação:</strong> Um campo de texto livre (Ex: \"Depósito feito na boca do caixa pelo portador X\").</li></ol>\n            \n            ");

                        // Severity.Error gives the alert MudBlazor's error styling. Its
                        // ChildContent adds four markup pieces in a row that render as one
                        // continuous sentence, so their order must be kept.
                        painel.OpenComponent<MudAlert>(70);
                        painel.AddComponentParameter(71, "Severity", Severity.Error);
                        painel.AddComponentParameter(72, "Class", "mt-3");
                        painel.AddAttribute(73, "ChildContent", (RenderFragment)(alerta =>
                        {
                            alerta.AddMarkupContent(74, "<strong>Verificação de Fundos ABT- e CNC-:</strong> Se escolher ");
                            alerta.AddMarkupContent(75, "<em>Adiantamento</em> ou ");
                            alerta.AddMarkupContent(76, "<em>Cancelamento</em>, a Titularidade associada ao título ");
                            // Closes the sentence begun in the three calls above. The rule it
                            // states, that the Titularidade needs ABT- or CNC- cash accounts, is
                            // only shown here and not checked by this page.
                            alerta.AddMarkupContent(77, "<strong>precisa de ter</strong> contas caixa configuradas previamente começando por \"ABT-\" ou \"CNC-\", respetivamente. Caso não tenha, o sistema bloqueará a baixa.\n            ");
                        }));
                        painel.CloseComponent();
                    }));
                    paineis.CloseComponent();
                }));
                papel.CloseComponent();
            }));
            builder.CloseComponent();
            // Whitespace markup between the card and the button container, matching the spacing
            // used between the earlier top-level siblings.
            builder.AddMarkupContent(78, "\n\n");

            // Flex container that aligns the button to the right edge. Its class is added before
            // the child component opens, as attributes must be.
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "d-flex justify-content-end gap-2");
            builder.OpenComponent<MudButton>(81);
            builder.AddComponentParameter(82, "Variant", Variant.Text);
            builder.AddComponentParameter(83, "Color", Color.Primary);
            // Href turns the button into a navigation link to the settlement screen, with no event
            // handler attached.
            builder.AddComponentParameter(84, "Href", "/baixatituloreceber");
            builder.AddComponentParameter(85, "StartIcon", IconeVoltar);
            builder.AddAttribute(86, "ChildContent", (RenderFragment)(botao =>
            {
                botao.AddMarkupContent(87, "\n        Ir para a tela de Baixas a Receber\n    ");
            }));
            builder.CloseComponent();
            // Closes the div after the button, mirroring the open order. Every Open needs its
            // matching Close, or the render tree is left unbalanced.
            builder.CloseElement();
        }
    }
}
