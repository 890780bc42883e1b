/*
 * Renders a fixed help page for the credit-card screen by building the Blazor render tree by hand
 * with MudBlazor components instead of Razor markup. BuildRenderTree lays out a title, a divider,
 * an elevated paper and a button that links to the card screen. BuildConteudo becomes the paper's
 * child content and adds three expansion panels, each filled by its own static builder. AddText
 * and AddPanel are shared helpers that each claim a small block of sequence numbers from a base
 * the caller passes in, so callers space their bases ten apart. No instance state is involved, so
 * every builder method can be static.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.CartoesCredito
{
    /// <summary>
    /// The route attribute on a ComponentBase makes this page reachable directly at this path.
    /// </summary>
    [Route("/ajudacartoescredito")]
    public class AjudaCartoesCreditoPage : ComponentBase
    {
        /// <summary>
        /// SVG markup fragments passed unchanged to the Icon and StartIcon parameters of the
        /// expansion panels and button.
        /// </summary>
        private const string IconeConsulta = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
        private const string IconeCartao = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.11 0-1.99.89-1.99 2L2 18c0 1.11.89 2 2 2h16c1.11 0 2-.89 2-2V6c0-1.11-.89-2-2-2zm0 14H4v-6h16v6zm0-10H4V6h16v2z\"/>";
        private const string IconeAviso = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><g><path d=\"M12,5.99L19.53,19H4.47L12,5.99 M12,2L1,21h22L12,2L12,2z\"/><polygon points=\"13,16 11,16 11,18 13,18\"/><polygon points=\"13,10 11,10 11,15 13,15\"/></g></g></g>";
        private const string IconeSeta = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4l-1.41 1.41L16.17 11H4v2h12.17l-5.58 5.59L12 20l8-8z\"/>";

        /// <summary>
        /// Sequence numbers are hard-coded literals so Blazor's diff can match frames between
        /// renders; they must only increase within one builder. AddText at base 0 uses up to 4, so
        /// the divider starts at 10.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            AddText(builder, 0, Typo.h4, "mb-4", "Manual de Uso: Cartões de Crédito", Color.Primary);

            builder.OpenComponent<MudDivider>(10);
            builder.AddComponentParameter(11, "Class", "mb-6");
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(20);
            builder.AddComponentParameter(21, "Class", "pa-6 mb-6");
            builder.AddComponentParameter(22, "Elevation", 3);
            // The method group converts to RenderFragment because its signature is
            // void(RenderTreeBuilder). Its frames go into the paper's own content, so its sequence
            // numbers can start again at 0.
            builder.AddAttribute(23, "ChildContent", (RenderFragment)BuildConteudo);
            builder.CloseComponent();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "d-flex justify-content-end gap-2");
            builder.OpenComponent<MudButton>(32);
            builder.AddComponentParameter(33, "Variant", Variant.Text);
            builder.AddComponentParameter(34, "Color", Color.Primary);
            builder.AddComponentParameter(35, "Href", "/cartaocredito");
            builder.AddComponentParameter(36, "StartIcon", IconeSeta);
            // Inline fragment for the button label, with its own sequence numbering starting at 0.
            builder.AddAttribute(37, "ChildContent", (RenderFragment)(botao => botao.AddMarkupContent(0, "Ir para Cartões de Crédito")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the paper's body: an introductory paragraph followed by the three panels.
        /// </summary>
        private static void BuildConteudo(RenderTreeBuilder builder)
        {
            AddText(builder, 0, Typo.body1, "mb-4",
                "O ecrã de <strong>Cartões de Crédito</strong> permite registar os cartões corporativos utilizados pela empresa. " +
                "Este cadastro é o primeiro passo obrigatório antes de poder registar despesas pagas com cartão ou reconciliar faturas.");

            builder.OpenComponent<MudExpansionPanels>(10);
            // With MultiExpansion on, several panels can be open at the same time, not just one.
            builder.AddComponentParameter(11, "MultiExpansion", true);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(paineis =>
            {
                // Bases 0, 10 and 20 leave room for the four frames AddPanel uses at base through
                // base+3.
                AddPanel(paineis, 0, "1. Consultar Cartões Registados", IconeConsulta, BuildPainelConsulta);
                AddPanel(paineis, 10, "2. Cadastrar um Novo Cartão", IconeCartao, BuildPainelCadastro);
                AddPanel(paineis, 20, "3. Alterações e Exclusões (Avisos de Segurança)", IconeAviso, BuildPainelAlteracoes);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Body of the first panel. Text paragraphs go through AddText, and bulleted lists are
        /// passed as raw HTML through AddMarkupContent.
        /// </summary>
        private static void BuildPainelConsulta(RenderTreeBuilder builder)
        {
            AddText(builder, 0, Typo.body2, "mb-2",
                "Ao aceder ao ecrã, verá a lista de todos os cartões cadastrados. Pode utilizar os filtros no topo para localizar um cartão específico:");

            // Base 10 follows the 0 to 4 range taken by the preceding AddText call.
            builder.AddMarkupContent(10,
                "<ul><li><strong>Filtros por Texto:</strong> Pode pesquisar pelo <em>Apelido do Cartão</em> (ex: \"Cartão do Diretor\"), pelos <em>4 últimos dígitos</em>, pelo <em>Banco</em> ou pela empresa (<em>Titularidade</em>).</li>\n" +
                "<li><strong>Status:</strong> Permite visualizar apenas cartões \"Ativos\", \"Inativos\" ou \"Todos\".</li></ul>");

            AddText(builder, 20, Typo.body2, "mt-2 text-muted",
                "A grelha apresenta de forma imediata o limite de cada cartão e o seu <strong>Saldo Atual</strong> (que representa o valor acumulado da fatura em aberto). " +
                "O saldo a vermelho indica que existem gastos pendentes de pagamento na fatura.");
        }

        /// <summary>
        /// Body of the second panel. Each subtitle is followed by a list, and the bases step by 10
        /// so no AddText range overlaps the next markup frame.
        /// </summary>
        private static void BuildPainelCadastro(RenderTreeBuilder builder)
        {
            AddText(builder, 0, Typo.body2, "mb-2",
                "Para adicionar um cartão, clique no botão verde <strong>Novo Cartão</strong> e preencha os dados:");

            AddText(builder, 10, Typo.subtitle2, "mt-3 mb-1", "Dados de Vínculo (Obrigatórios)");
            builder.AddMarkupContent(20,
                "<ul><li><strong>Instituição Financeira (Banco):</strong> O banco emissor do cartão.</li>\n" +
                "<li><strong>Titularidade Responsável:</strong> A empresa do seu grupo a quem a fatura será cobrada.</li>\n" +
                "<li><strong>Conta Corrente Vinculada:</strong> A conta bancária de onde o dinheiro sairá, por norma, para pagar a fatura deste cartão.</li></ul>");

            AddText(builder, 30, Typo.subtitle2, "mt-3 mb-1", "Identificação do Cartão");
            builder.AddMarkupContent(40,
                "<ul><li><strong>Apelido do Cartão:</strong> Dê um nome fácil de reconhecer (ex: \"Cartão Marketing Nubank\").</li>\n" +
                "<li><strong>Últimos 4 Dígitos:</strong> Registe apenas os 4 números finais por segurança. Isto ajudará a identificar o cartão físico na hora de lançar a despesa.</li>\n" +
                "<li><strong>Bandeira:</strong> Ex: Visa, Mastercard, Elo.</li></ul>");

            AddText(builder, 50, Typo.subtitle2, "mt-3 mb-1", "Controlo Financeiro");
            builder.AddMarkupContent(60,
                "<ul><li><strong>Limite de Crédito:</strong> O teto máximo de gastos aprovado pelo banco.</li>\n" +
                "<li><strong>Saldo Inicial:</strong> Se estiver a registar um cartão que <em>já tem uma fatura em andamento</em>, insira aqui o valor que já está gasto. O sistema assumirá este valor como o ponto de partida do \"Saldo Atual\".</li></ul>");
        }

        /// <summary>
        /// Body of the third panel, rendered the same way as the other two.
        /// </summary>
        private static void BuildPainelAlteracoes(RenderTreeBuilder builder)
        {
            AddText(builder, 0, Typo.body2, "mb-2",
                "O sistema protege a integridade dos dados financeiros associados aos cartões:");

            builder.AddMarkupContent(10,
                "<ul><li><strong>Editar:</strong> Pode alterar o limite, o apelido ou a conta de vínculo a qualquer momento. Note que o <em>Saldo Atual</em> é um campo bloqueado (ReadOnly), pois ele é calculado automaticamente pelas compras efetuadas e pelos pagamentos de fatura.</li>\n" +
                "<li><strong>Inativar vs Excluir:</strong> Se um cartão for cancelado ou expirar, recomendamos que desligue o botão <em>Cartão Ativo</em> (Inativar). O sistema <strong>bloqueará a exclusão definitiva</strong> (botão do caixote do lixo) se o cartão já possuir lançamentos de compras ou faturas associadas no histórico, para não perder a rastreabilidade.</li></ul>");
        }

        /// <summary>
        /// Renders one MudText whose content is inserted with AddMarkupContent, so tags such as
        /// strong in the text show as HTML instead of being encoded. It uses sequence through
        /// sequence+4, which is why callers advance their base by 10.
        /// </summary>
        private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string cssClass, string markup, Color? color = null)
        {
            builder.OpenComponent<MudText>(sequence);
            builder.AddComponentParameter(sequence + 1, "Typo", typo);
            builder.AddComponentParameter(sequence + 2, "Class", cssClass);
            // When no color is given, sequence+3 is simply not emitted. Gaps are allowed, and
            // ChildContent keeps sequence+4 either way, so the numbering stays the same on every
            // render.
            if (color.HasValue)
            {
                builder.AddComponentParameter(sequence + 3, "Color", color.Value);
            }
            builder.AddAttribute(sequence + 4, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(0, markup)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders one expansion panel with a header text, an icon and the body produced by the
        /// given builder. It uses sequence through sequence+3.
        /// </summary>
        private static void AddPanel(RenderTreeBuilder builder, int sequence, string text, string icon, RenderFragment content)
        {
            builder.OpenComponent<MudExpansionPanel>(sequence);
            builder.AddComponentParameter(sequence + 1, "Text", text);
            builder.AddComponentParameter(sequence + 2, "Icon", icon);
            // The content delegate is attached unchanged and runs only when the panel renders its
            // child content.
            builder.AddAttribute(sequence + 3, "ChildContent", content);
            builder.CloseComponent();
        }
    }
}
