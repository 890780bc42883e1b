/*
 * Renders a static, read-only help page in Portuguese. It explains how a customer's credit from an
 * advance payment is used up by creating a receivable that is already settled. The component has
 * no parameters, state or event handlers, so BuildRenderTree builds the whole tree from constants
 * and literal markup on every render. The output is a heading, a divider, a card with an
 * introduction and two expansion panels, and a right-aligned link button to the management screen
 * at /abatimentocontasreceber. The three icon constants are SVG inner markup that MudBlazor
 * components receive as icon strings.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.ContasReceber
{
    /// <summary>
    /// Maps the component to this URL. It is a different route from /abatimentocontasreceber, which
    /// the bottom button links to, so the help page and the screen it describes are separate pages.
    /// </summary>
    [Route("/ajudaabatimentocontasreceber")]
    public class AjudaAbatimentoContasReceberPage : ComponentBase
    {
        /// <summary>
        /// Holds SVG child elements with no outer svg tag; the MudBlazor component that receives it
        /// as an Icon string supplies the enclosing svg element. Because it is const, every render
        /// shares it.
        /// </summary>
        private const string IconeCarteira = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M21 18v1c0 1.1-.9 2-2 2H5c-1.11 0-2-.9-2-2V5c0-1.1.89-2 2-2h14c1.1 0 2 .9 2 2v1h-9c-1.11 0-2 .9-2 2v8c0 1.1.89 2 2 2h9zm-9-2h10V8H12v8zm4-2.5c-.83 0-1.5-.67-1.5-1.5s.67-1.5 1.5-1.5 1.5.67 1.5 1.5-.67 1.5-1.5 1.5z\"/>";
        private const string IconeRecibo = "<path d=\"M0,0h24v24H0V0z\" fill=\"none\"/><g><path d=\"M19.5,3.5L18,2l-1.5,1.5L15,2l-1.5,1.5L12,2l-1.5,1.5L9,2L7.5,3.5L6,2v14H3v3c0,1.66,1.34,3,3,3h12c1.66,0,3-1.34,3-3V2 L19.5,3.5z M19,19c0,0.55-0.45,1-1,1s-1-0.45-1-1v-3H8V5h11V19z\"/><rect height=\"2\" width=\"6\" x=\"9\" y=\"7\"/><rect height=\"2\" width=\"2\" x=\"16\" y=\"7\"/><rect height=\"2\" width=\"6\" x=\"9\" y=\"10\"/><rect height=\"2\" width=\"2\" x=\"16\" y=\"10\"/></g>";
        private const string IconeVoltar = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>";

        /// <summary>
        /// Writes every frame by hand. Each Open call must be matched by a Close on the same
        /// builder. Sequence numbers are literals that rise in source order, including inside the
        /// nested lambdas, so Blazor's diff can match frames between renders. Computing them at
        /// runtime, or reusing one for two call sites, would break that matching. Nothing here
        /// varies, so a re-render produces an identical tree and the diff finds no changes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The title MudText gets Typo, Class and Color as parameters before ChildContent. A
            // frame's attributes must be added directly after its Open call, before any child
            // frame.
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "Color", Color.Primary);
            // ChildContent goes through AddAttribute with an explicit RenderFragment cast, so the
            // lambda becomes the delegate type MudText expects. The lambda writes into its own
            // builder, titulo, not the outer one.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(titulo =>
            {
                titulo.AddMarkupContent(5, "Manual de Uso: Gestão de Abatimentos");
            }));
            builder.CloseComponent();
            // Whitespace-only markup between sibling components keeps the spacing between them in
            // the rendered HTML. Removing it does not change the component structure.
            builder.AddMarkupContent(6, "\n");

            builder.OpenComponent<MudDivider>(7);
            builder.AddComponentParameter(8, "Class", "mb-6");
            builder.CloseComponent();
            builder.AddMarkupContent(9, "\n\n");

            // Elevation 3 gives the card a shadow. pa-6 and mb-6 are padding and bottom-margin
            // utility classes.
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
                    intro.AddMarkupContent(18, "\n        A tela de ");
                    // AddMarkupContent inserts the string as raw HTML, so tags such as strong are
                    // rendered rather than escaped. Any text placed here must already be valid
                    // markup.
                    intro.AddMarkupContent(19, "<strong>Gestão de Abatimentos</strong> permite utilizar o saldo de crédito gerado quando um cliente efetua um adiantamento. Através desta rotina, pode converter esse saldo num novo título a receber já quitado (abatido), que servirá para compensar o saldo financeiro sem necessidade de nova movimentação bancária.\n    ");
                }));
                papel.CloseComponent();
                papel.AddMarkupContent(20, "\n\n    ");

                papel.OpenComponent<MudExpansionPanels>(21);
                // MultiExpansion set to true lets both panels stay open together instead of one
                // closing when the other opens.
                papel.AddComponentParameter(22, "MultiExpansion", true);
                papel.AddAttribute(23, "ChildContent", (RenderFragment)(paineis =>
                {
                    paineis.OpenComponent<MudExpansionPanel>(24);
                    paineis.AddComponentParameter(25, "Text", "1. Consultar Créditos Disponíveis");
                    // The icon markup is passed unchanged, and the panel shows it beside the Text
                    // header.
                    paineis.AddComponentParameter(26, "Icon", IconeCarteira);
                    paineis.AddAttribute(27, "ChildContent", (RenderFragment)(painel =>
                    {
                        painel.OpenComponent<MudText>(28);
                        painel.AddComponentParameter(29, "Typo", Typo.body2);
                        painel.AddComponentParameter(30, "Class", "mb-2");
                        painel.AddAttribute(31, "ChildContent", (RenderFragment)(texto =>
                        {
                            texto.AddMarkupContent(32, "\n                O primeiro passo é localizar o saldo que o cliente tem a seu favor.\n            ");
                        }));
                        painel.CloseComponent();
                        painel.AddMarkupContent(33, "\n            ");
                        // The whole list is one markup block, so its items are not separate frames
                        // and cannot be bound or changed one by one.
                        painel.AddMarkupContent(34, "<ul><li><strong>Filtros:</strong> Pode pesquisar pelo nome do <em>Cliente (Origem do Adiantamento)</em> ou filtrar pelo período em que o adiantamento foi registado.</li>\n                <li><strong>Grelha de Resultados:</strong> O sistema exibirá todos os créditos cujo valor seja <strong>maior que zero</strong>. Verá a Titularidade, a Observação original (que explica de onde veio o crédito) e, a verde, o <strong>Saldo de Crédito (R$)</strong> disponível.</li>\n                <li>Para iniciar o processo de abatimento, clique no botão <strong>Utilizar Crédito</strong> na linha correspondente.</li></ul>");
                    }));
                    paineis.CloseComponent();
                    paineis.AddMarkupContent(35, "\n\n        ");

                    paineis.OpenComponent<MudExpansionPanel>(36);
                    paineis.AddComponentParameter(37, "Text", "2. Como Lançar o Título e Abater");
                    paineis.AddComponentParameter(38, "Icon", IconeRecibo);
                    paineis.AddAttribute(39, "ChildContent", (RenderFragment)(painel =>
                    {
                        painel.OpenComponent<MudText>(40);
                        painel.AddComponentParameter(41, "Typo", Typo.body2);
                        painel.AddComponentParameter(42, "Class", "mb-2");
                        painel.AddAttribute(43, "ChildContent", (RenderFragment)(texto =>
                        {
                            texto.AddMarkupContent(44, "\n                Ao decidir utilizar um crédito, será direcionado para o formulário de ");
                            texto.AddMarkupContent(45, "<em>Lançamento de Título a Receber (Consumo de Adiantamento)</em>. O sistema manterá visível no topo, em destaque, o nome do cliente e o saldo total disponível que pode ser consumido.\n            ");
                        }));
                        painel.CloseComponent();
                        painel.AddMarkupContent(46, "\n            \n            ");

                        painel.OpenComponent<MudText>(47);
                        painel.AddComponentParameter(48, "Typo", Typo.subtitle2);
                        painel.AddComponentParameter(49, "Class", "mt-3 mb-1");
                        painel.AddAttribute(50, "ChildContent", (RenderFragment)(texto =>
                        {
                            texto.AddMarkupContent(51, "Preenchimento dos Dados do Novo Título:");
                        }));
                        painel.CloseComponent();
                        painel.AddMarkupContent(52, "\n            ");
                        // The inline style reads MudBlazor's theme CSS variable, so the warning
                        // word follows the active palette's error color. The limit on the amount
                        // is only text; this component validates nothing.
                        painel.AddMarkupContent(53, "<ul><li><strong>Cliente (Destino do Abatimento):</strong> Selecione na lupa o cliente para o qual este novo título será emitido. (Muitas vezes é o próprio cliente que detém o crédito, mas o sistema permite flexibilidade).</li>\n                <li><strong>Documento (Tipo) e Nº Doc:</strong> Selecione o tipo de documento (ex: Recibo, NF) e introduza o número.</li>\n                <li><strong>Data de Emissão:</strong> A data do título (o vencimento será preenchido internamente com a mesma data).</li>\n                <li><strong>Observações do Título:</strong> Descreva o motivo do abatimento.</li>\n                <li><strong>Valor a Abater (R$):</strong> Introduza o montante que deseja consumir do crédito. <strong style=\"color: var(--mud-palette-error);\">Atenção:</strong> Este valor não pode ser superior ao saldo disponível no alerta superior.</li></ul>\n            \n            ");

                        painel.OpenComponent<MudText>(54);
                        painel.AddComponentParameter(55, "Typo", Typo.body2);
                        painel.AddComponentParameter(56, "Class", "mt-3");
                        painel.AddAttribute(57, "ChildContent", (RenderFragment)(texto =>
                        {
                            texto.AddMarkupContent(58, "\n                Ao clicar em ");
                            texto.AddMarkupContent(59, "<strong>Gerar Título e Abater</strong>, o sistema executa automaticamente os seguintes passos em segundo plano:\n                ");
                            // Ordered list describing the four steps the action performs. The page
                            // itself runs none of them.
                            texto.AddMarkupContent(60, "<ol><li>Gera um novo Título a Receber de parcela única com o valor indicado.</li>\n                    <li>Efetua a <strong>Baixa Automática</strong> dessa parcela (tipo Abatimento).</li>\n                    <li>Deduz o valor na Conta Caixa virtual transitória de Abatimento (iniciada por \"ABT-\") vinculada à Titularidade.</li>\n                    <li>Subtrai o valor utilizado do Saldo de Crédito original do cliente.</li></ol>");
                        }));
                        painel.CloseComponent();
                    }));
                    paineis.CloseComponent();
                }));
                papel.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(61, "\n\n");

            // A plain div whose flex utility classes push the button to the right. Its class
            // attribute must be added before the MudButton frame opens.
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "d-flex justify-content-end gap-2");
            builder.OpenComponent<MudButton>(64);
            builder.AddComponentParameter(65, "Variant", Variant.Text);
            builder.AddComponentParameter(66, "Color", Color.Primary);
            // Href makes MudButton render as a link, so a click navigates to the management route
            // without any click handler.
            builder.AddComponentParameter(67, "Href", "/abatimentocontasreceber");
            builder.AddComponentParameter(68, "StartIcon", IconeVoltar);
            builder.AddAttribute(69, "ChildContent", (RenderFragment)(botao =>
            {
                botao.AddMarkupContent(70, "\n        Ir para Gestão de Abatimentos\n    ");
            }));
            builder.CloseComponent();
            // Closes the div after the button has been closed; reversing these two calls would
            // leave the frames unbalanced.
            builder.CloseElement();
        }
    }
}
