/*
 * Renders a static Portuguese help page on how transfers between accounts are looked up,
 * registered and applied to balances. BuildRenderTree writes the render tree by hand: a MudText
 * title, a divider, and a MudPaper holding an intro text, an info alert and three expansion
 * panels, followed by a link button to the transfers screen. Nested content is passed as
 * RenderFragment lambdas, each writing into its own builder, while sequence numbers keep rising
 * across all of them. The page has no parameters, state or injected services, so every render
 * emits the same tree.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.CaixasBanco
{
    /// <summary>
    /// This page answers at /ajudatransferencias, while its button leads to /transferencias, so the
    /// two routes change independently.
    /// </summary>
    [Route("/ajudatransferencias")]
    public class AjudaTransferenciaPage : ComponentBase
    {
        /// <summary>
        /// MudBlazor icon parameters take SVG inner markup as a string, and these constants supply
        /// it; each is used once, by panels 1 to 3 and by the button in that order.
        /// </summary>
        private const string IconeConsultar = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
        private const string IconeRegistar = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6.99 11L3 15l3.99 4v-3H14v-2H6.99v-3zM21 9l-3.99-4v3H10v2h7.01v3L21 9z\"/>";
        private const string IconeSistema = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16h6.5c1.38 0 2.5-1.12 2.5-2.5S16.88 11 15.5 11h-.05c-.24-1.69-1.69-3-3.45-3-1.4 0-2.6.83-3.16 2.02h-.16C7.17 10.18 6 11.45 6 13c0 1.66 1.34 3 3 3zM21 3H3c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h18c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm0 16.01H3V4.99h18v14.02z\"/>";
        private const string IconeVoltar = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>";

        /// <summary>
        /// Sequence numbers run from 0 to 110 in source order, and each number is used by exactly
        /// one call. Blazor's diff pairs frames across renders by these numbers, so each call site
        /// must keep its number. A call inserted in the middle needs an unused number rather than a
        /// neighbour's.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each Open call here is closed by the same builder before that builder's lambda
            // returns; keep them paired when adding content, or later frames land under the wrong
            // parent.
            builder.OpenComponent<MudText>(0);
            // Parameter names are plain strings, so a misspelt name is not caught by the compiler,
            // only at run time.
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "Color", Color.Primary);
            // The lambda's parameter is a separate builder, so everything inside the title is
            // written through titulo rather than the outer builder.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(titulo =>
            {
                // AddMarkupContent inserts its string as raw HTML, while AddContent encodes it as
                // text; this title has no tags, so either would render the same.
                titulo.AddMarkupContent(5, "Manual de Uso: Transferências entre Contas");
            }));
            builder.CloseComponent();
            // Newline strings mirror markup whitespace and only add whitespace text nodes between
            // siblings.
            builder.AddMarkupContent(6, "\n");

            builder.OpenComponent<MudDivider>(7);
            builder.AddComponentParameter(8, "Class", "mb-6");
            builder.CloseComponent();
            builder.AddMarkupContent(9, "\n\n");

            // The paper groups the intro text, the alert and the panels, all built inside its
            // ChildContent lambda through papel.
            builder.OpenComponent<MudPaper>(10);
            builder.AddComponentParameter(11, "Class", "pa-6 mb-6");
            builder.AddComponentParameter(12, "Elevation", 3);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(papel =>
            {
                papel.OpenComponent<MudText>(14);
                papel.AddComponentParameter(15, "Typo", Typo.body1);
                papel.AddComponentParameter(16, "Class", "mb-4");
                papel.AddAttribute(17, "ChildContent", (RenderFragment)(texto =>
                {
                    // The sentence is split over two markup calls so the second can carry the
                    // strong tags; each call is its own frame with its own sequence number.
                    texto.AddMarkupContent(18, "\n        A funcionalidade de ");
                    texto.AddMarkupContent(19, "<strong>Transferências entre Contas</strong> foi desenhada especificamente para registar o movimento de dinheiro entre contas pertencentes às empresas do seu grupo. Não deve ser usada para pagamentos a fornecedores nem recebimentos de clientes.\n    ");
                }));
                papel.CloseComponent();
                papel.AddMarkupContent(20, "\n    \n    ");

                papel.OpenComponent<MudAlert>(21);
                papel.AddComponentParameter(22, "Severity", Severity.Info);
                papel.AddComponentParameter(23, "Class", "mb-4");
                papel.AddAttribute(24, "ChildContent", (RenderFragment)(alerta =>
                {
                    alerta.AddMarkupContent(25, "<strong>Exemplos de Uso:</strong> Resgates de aplicações financeiras para a conta corrente, reforço de caixa (transferência do banco para o caixa físico), ou movimentação de valores entre empresas do mesmo grupo (intercompany).\n    ");
                }));
                papel.CloseComponent();
                papel.AddMarkupContent(26, "\n\n    ");

                papel.OpenComponent<MudExpansionPanels>(27);
                // MultiExpansion lets several panels stay open at once instead of closing the
                // others when one opens.
                papel.AddComponentParameter(28, "MultiExpansion", true);
                papel.AddAttribute(29, "ChildContent", (RenderFragment)(paineis =>
                {
                    // Each panel takes its header from Text, its icon from Icon, and its body from
                    // a ChildContent lambda that writes through painel.
                    paineis.OpenComponent<MudExpansionPanel>(30);
                    paineis.AddComponentParameter(31, "Text", "1. Consultar Transferências");
                    paineis.AddComponentParameter(32, "Icon", IconeConsultar);
                    paineis.AddAttribute(33, "ChildContent", (RenderFragment)(painel =>
                    {
                        painel.OpenComponent<MudText>(34);
                        painel.AddComponentParameter(35, "Typo", Typo.body2);
                        painel.AddComponentParameter(36, "Class", "mb-2");
                        painel.AddAttribute(37, "ChildContent", (RenderFragment)(texto =>
                        {
                            texto.AddMarkupContent(38, "\n                O tela inicial apresenta os filtros de pesquisa e a grelha com o histórico de transferências realizadas.\n            ");
                        }));
                        painel.CloseComponent();
                        painel.AddMarkupContent(39, "\n            ");
                        // The list is one raw HTML string, and the builder inserts it without
                        // checking it, so its tags have to stay balanced inside the string.
                        painel.AddMarkupContent(40, "<ul><li><strong>Filtros:</strong> Utilize os campos <em>Data (Início)</em> e <em>Data (Fim)</em> para localizar transferências ocorridas num período específico.</li>\n                <li><strong>Grelha de Resultados:</strong> A listagem apresenta a data efetiva, o valor e, de forma detalhada, os dados da <em>Origem</em> (empresa e conta de onde o dinheiro saiu) e do <em>Destino</em> (empresa e conta para onde o dinheiro foi).</li></ul>");
                    }));
                    paineis.CloseComponent();
                    paineis.AddMarkupContent(41, "\n\n        ");

                    paineis.OpenComponent<MudExpansionPanel>(42);
                    paineis.AddComponentParameter(43, "Text", "2. Registar Nova Transferência");
                    paineis.AddComponentParameter(44, "Icon", IconeRegistar);
                    paineis.AddAttribute(45, "ChildContent", (RenderFragment)(painel =>
                    {
                        painel.OpenComponent<MudText>(46);
                        painel.AddComponentParameter(47, "Typo", Typo.body2);
                        painel.AddComponentParameter(48, "Class", "mb-2");
                        painel.AddAttribute(49, "ChildContent", (RenderFragment)(texto =>
                        {
                            texto.AddMarkupContent(50, "\n                Ao clicar em ");
                            texto.AddMarkupContent(51, "<strong>Nova Transferência</strong>, terá de preencher três blocos principais. O rigor é essencial, pois este lançamento afeta simultaneamente o saldo de duas contas.\n            ");
                        }));
                        painel.CloseComponent();
                        painel.AddMarkupContent(52, "\n\n            ");

                        // Subheadings A, B and C go through AddContent, so their text is
                        // HTML-encoded; angle brackets added here would show literally.
                        painel.OpenComponent<MudText>(53);
                        painel.AddComponentParameter(54, "Typo", Typo.subtitle2);
                        painel.AddComponentParameter(55, "Class", "mt-3 mb-1");
                        painel.AddAttribute(56, "ChildContent", (RenderFragment)(texto =>
                        {
                            texto.AddContent(57, "A. Dados Principais");
                        }));
                        painel.CloseComponent();
                        painel.AddMarkupContent(58, "\n            ");
                        // The quotes around the example are C# escapes inside the string, and the
                        // trailing blank lines become whitespace before the next subheading.
                        painel.AddMarkupContent(59, "<ul><li><strong>Data da Transferência:</strong> A data exata em que a movimentação ocorreu no extrato bancário.</li>\n                <li><strong>Valor Total:</strong> O montante exato transferido (tem de ser maior que zero).</li>\n                <li><strong>Observações:</strong> Opcional, mas recomendado para contexto (ex: \"Reforço de caixa para a Obra X\").</li></ul>\n\n            ");

                        painel.OpenComponent<MudText>(60);
                        painel.AddComponentParameter(61, "Typo", Typo.subtitle2);
                        painel.AddComponentParameter(62, "Class", "mt-3 mb-1");
                        painel.AddAttribute(63, "ChildContent", (RenderFragment)(texto =>
                        {
                            texto.AddContent(64, "B. Origem (De onde o dinheiro sai)");
                        }));
                        painel.CloseComponent();
                        painel.AddMarkupContent(65, "\n            ");
                        // The text says only expense plans (Grupo 2) are offered for the origin,
                        // and only revenue plans (Grupo 1) for the destination; this class just
                        // displays those statements and checks nothing.
                        painel.AddMarkupContent(66, "<ul><li><strong>Titularidade e Documento:</strong> Selecione a empresa dona do dinheiro que saiu e o tipo de documento (ex: Extrato, Recibo).</li>\n                <li><strong>Plano Financeiro:</strong> Identifique a natureza contabilística da <em>Saída</em> (Grupo 2 - Despesas). O sistema exibirá apenas os planos correspondentes a despesas.</li>\n                <li><strong>Centro de Custo:</strong> Indique o centro de custo de origem.</li>\n                <li><strong>Conta de Origem:</strong> Selecione o <em>Banco</em> OU o <em>Caixa</em> de onde o valor foi retirado.</li></ul>\n\n            ");

                        painel.OpenComponent<MudText>(67);
                        painel.AddComponentParameter(68, "Typo", Typo.subtitle2);
                        painel.AddComponentParameter(69, "Class", "mt-3 mb-1");
                        painel.AddAttribute(70, "ChildContent", (RenderFragment)(texto =>
                        {
                            texto.AddContent(71, "C. Destino (Para onde o dinheiro vai)");
                        }));
                        painel.CloseComponent();
                        painel.AddMarkupContent(72, "\n            ");
                        painel.AddMarkupContent(73, "<ul><li><strong>Titularidade e Documento:</strong> Selecione a empresa que recebe o dinheiro e o documento. <em>Nota: A titularidade pode ser diferente da origem, caracterizando um movimento entre empresas.</em></li>\n                <li><strong>Plano Financeiro:</strong> Identifique a natureza contabilística da <em>Entrada</em> (Grupo 1 - Receitas). O sistema exibirá apenas os planos correspondentes a receitas.</li>\n                <li><strong>Centro de Custo:</strong> Indique o centro de custo de destino.</li>\n                <li><strong>Conta de Destino:</strong> Selecione o <em>Banco</em> OU o <em>Caixa</em> que recebeu o valor.</li></ul>\n\n            ");

                        // The warning closes panel 2, and its sentence is split over sequence
                        // numbers 78 to 80 so that em tags can wrap Origem and Destino.
                        painel.OpenComponent<MudAlert>(74);
                        painel.AddComponentParameter(75, "Severity", Severity.Warning);
                        painel.AddComponentParameter(76, "Class", "mt-3");
                        painel.AddAttribute(77, "ChildContent", (RenderFragment)(alerta =>
                        {
                            alerta.AddMarkupContent(78, "<strong>Regra Importante:</strong> A conta bancária ou de caixa definida na ");
                            alerta.AddMarkupContent(79, "<em>Origem</em> não pode ser exatamente a mesma conta definida no ");
                            alerta.AddMarkupContent(80, "<em>Destino</em>.\n            ");
                        }));
                        painel.CloseComponent();
                    }));
                    paineis.CloseComponent();
                    paineis.AddMarkupContent(81, "\n\n        ");

                    paineis.OpenComponent<MudExpansionPanel>(82);
                    paineis.AddComponentParameter(83, "Text", "3. O Que Acontece no Fundo do Sistema?");
                    paineis.AddComponentParameter(84, "Icon", IconeSistema);
                    paineis.AddAttribute(85, "ChildContent", (RenderFragment)(painel =>
                    {
                        painel.OpenComponent<MudText>(86);
                        painel.AddComponentParameter(87, "Typo", Typo.body2);
                        painel.AddComponentParameter(88, "Class", "mb-2 text-muted");
                        painel.AddAttribute(89, "ChildContent", (RenderFragment)(texto =>
                        {
                            // Panel 3 explains the paired update: a 500 transfer from a bank to a
                            // cash account lowers the bank balance by 500 and raises cash by 500.
                            // Editing or deleting the transfer first reverses that before applying
                            // new values.
                            texto.AddMarkupContent(90, "\n                Este processo é uma \"movimentação casada\". Quando clica em ");
                            texto.AddMarkupContent(91, "<em>Salvar Transferência</em>, o sistema acede à base de dados e faz duas operações numa fração de segundo:\n            ");
                        }));
                        painel.CloseComponent();
                        painel.AddMarkupContent(92, "\n            ");
                        painel.AddMarkupContent(93, "<ul><li><strong>Subtrai</strong> o Valor Total do saldo atual da Conta (Banco ou Caixa) de <em>Origem</em>.</li>\n                <li><strong>Soma</strong> o mesmo Valor Total ao saldo atual da Conta (Banco ou Caixa) de <em>Destino</em>.</li></ul>\n            ");

                        painel.OpenComponent<MudText>(94);
                        painel.AddComponentParameter(95, "Typo", Typo.body2);
                        painel.AddComponentParameter(96, "Class", "mt-2 text-muted");
                        painel.AddAttribute(97, "ChildContent", (RenderFragment)(texto =>
                        {
                            texto.AddMarkupContent(98, "\n                Se detetar um erro e ");
                            texto.AddMarkupContent(99, "<strong>excluir</strong> ou ");
                            texto.AddMarkupContent(100, "<strong>editar</strong> a transferência, o sistema é inteligente: ele desfaz a matemática anterior (devolve o dinheiro à origem e tira do destino) antes de aplicar os novos valores.\n            ");
                        }));
                        painel.CloseComponent();
                    }));
                    paineis.CloseComponent();
                }));
                papel.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(101, "\n\n");

            // A plain div rather than a component; its class string reaches the browser unchanged,
            // so the stylesheets that define these names decide where the button sits.
            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "d-flex justify-content-end gap-2");
            builder.OpenComponent<MudButton>(104);
            builder.AddComponentParameter(105, "Variant", Variant.Text);
            builder.AddComponentParameter(106, "Color", Color.Primary);
            // With Href set, MudButton renders as a link and navigates to /transferencias; no
            // click handler is attached.
            builder.AddComponentParameter(107, "Href", "/transferencias");
            builder.AddComponentParameter(108, "StartIcon", IconeVoltar);
            builder.AddAttribute(109, "ChildContent", (RenderFragment)(botao =>
            {
                botao.AddMarkupContent(110, "\n        Ir para Transferências\n    ");
            }));
            builder.CloseComponent();
            // The div closes right after the button component, so the button is its only child.
            builder.CloseElement();
        }
    }
}
