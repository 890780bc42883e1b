/*
 * Renders a static help page for the accounts-payable screen. It writes render frames directly
 * against RenderTreeBuilder instead of using markup. BuildRenderTree emits a heading, a divider, a
 * MudPaper and a back button. The paper's content comes from BuildPaperContent, which nests
 * BuildPanels inside MudExpansionPanels, and each panel body comes from one of the static
 * Build*Panel methods, passed as RenderFragment delegates. AddText and AddPanel wrap each
 * component in its own region so every caller can number its frames independently, and Text and
 * Markup turn strings into fragments.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.ContasPagar
{
    /// <summary>
    /// Makes the component routable at this path with no route parameters, so it is reached only by
    /// direct navigation or links.
    /// </summary>
    [Route("/ajudacontaspagar")]
    public class AjudaContasPagarPage : ComponentBase
    {
        /// <summary>
        /// Sequence numbers here are fixed literals that increase in source order, which Blazor's
        /// diff uses to match frames between renders. New frames must take new constant numbers,
        /// never values computed at runtime.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence 0 is taken by the region AddText opens, so the MudText inside can restart
            // at 0 without clashing. Only this heading passes a color; every other AddText call
            // leaves it null.
            AddText(builder, 0, Typo.h4, "mb-4", Text("Manual de Uso: Contas a Pagar"), Color.Primary);
            // Whitespace-only markup frames between components only separate the rendered elements
            // and carry no content.
            builder.AddMarkupContent(1, "\n");

            builder.OpenComponent<MudDivider>(2);
            builder.AddComponentParameter(3, "Class", "mb-6");
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\n\n");

            builder.OpenComponent<MudPaper>(5);
            builder.AddComponentParameter(6, "Class", "pa-6 mb-6");
            builder.AddComponentParameter(7, "Elevation", 3);
            // The method group is cast to RenderFragment and runs when MudPaper renders its child
            // content, with a builder scoped to that fragment, so BuildPaperContent's numbering
            // starts again at 0.
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)BuildPaperContent);
            builder.CloseComponent();
            builder.AddMarkupContent(9, "\n\n");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "d-flex justify-content-end gap-2");
            builder.OpenComponent<MudButton>(12);
            builder.AddComponentParameter(13, "Variant", Variant.Text);
            builder.AddComponentParameter(14, "Color", Color.Primary);
            // Href makes the MudButton render as a link that navigates to the accounts-payable
            // screen instead of raising a click handler.
            builder.AddComponentParameter(15, "Href", "/contaspagar");
            builder.AddComponentParameter(16, "StartIcon", Icons.Material.Filled.ArrowBack);
            // Markup keeps the surrounding newlines and spaces verbatim as the button's label
            // content.
            builder.AddComponentParameter(17, "ChildContent", Markup("\n        Ir para Contas a Pagar\n    "));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Static because the page has no instance state: every string it renders is constant.
        /// </summary>
        private static void BuildPaperContent(RenderTreeBuilder builder)
        {
            // Markup is needed here because the string contains strong tags that must render as
            // HTML; Text would show them as literal characters.
            AddText(builder, 0, Typo.body1, "mb-4", Markup(
                "\n        A Tela de <strong>Contas a Pagar</strong> é o coração da gestão de despesas da sua empresa. Aqui regista as notas fiscais, faturas e recibos enviados pelos fornecedores (Credores), aplica as retenções de impostos e distribui (rateia) a despesa pelas obras (Centros de Custo) e categorias financeiras corretas.\n    "));
            builder.AddMarkupContent(1, "\n\n    ");

            builder.OpenComponent<MudExpansionPanels>(2);
            // With MultiExpansion enabled, opening one panel does not collapse the others, so a
            // reader can keep several sections open.
            builder.AddComponentParameter(3, "MultiExpansion", true);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildPanels);
            builder.CloseComponent();
        }

        private static void BuildPanels(RenderTreeBuilder builder)
        {
            // Panels take even sequence numbers and separators odd ones; each AddPanel call
            // consumes only its one number because everything it emits sits inside a region.
            AddPanel(builder, 0, "1. Consultar Títulos Existentes", Icons.Material.Filled.Search, BuildSearchPanel);
            builder.AddMarkupContent(1, "\n\n        ");
            AddPanel(builder, 2, "2. Criar ou Editar um Título", Icons.Material.Filled.NoteAdd, BuildEditPanel);
            builder.AddMarkupContent(3, "\n\n        ");
            AddPanel(builder, 4, "3. Gerenciador de Parcelas", Icons.Material.Filled.ViewList, BuildInstallmentsPanel);
        }

        private static void BuildSearchPanel(RenderTreeBuilder builder)
        {
            AddText(builder, 0, Typo.body2, "mb-2", Markup(
                "\n                Na primeira Tela, encontra os filtros para localizar rapidamente qualquer despesa:\n            "));
            builder.AddMarkupContent(1, "\n            ");
            // Raw HTML is inserted without encoding, so this concatenated string must stay
            // well-formed; an unclosed tag would break the surrounding layout.
            builder.AddMarkupContent(2,
                "<ul><li><strong>Entidades:</strong> Pode procurar pelo nome do <em>Credor</em> (Fornecedor), pelo <em>Documento</em> (ex: Nota Fiscal, Fatura) ou pela <em>Titularidade</em> (qual das suas empresas vai pagar a conta).</li>\n" +
                "                <li><strong>Numeração e Datas:</strong> Pode inserir diretamente o <em>Nº do Documento</em> ou filtrar por um intervalo de <em>Datas de Emissão</em>.</li></ul>\n            ");
            AddText(builder, 3, Typo.body2, "mt-2 text-muted", Markup(
                "\n                A grelha apresenta os títulos encontrados. O <strong>Valor Líquido</strong> (que aparece a vermelho) é o que efetivamente sairá da sua conta bancária, após a dedução de impostos e descontos.\n            "));
        }

        private static void BuildEditPanel(RenderTreeBuilder builder)
        {
            AddText(builder, 0, Typo.body2, "mb-2", Markup(
                "\n                Clique em <strong>Novo Título</strong> para registar uma nova despesa ou em <strong>Editar</strong> para alterar um registo existente. O formulário está dividido em blocos estratégicos:\n            "));
            builder.AddMarkupContent(1, "\n            \n            ");

            // Text is used for this plain title, while the titles at 86 and 93 use Markup. With no
            // tags in the string, both render the same visible text.
            AddText(builder, 2, Typo.subtitle2, "mt-3 mb-1", Text("Bloco 1: Dados do Documento"));
            builder.AddMarkupContent(3, "\n            ");
            builder.AddMarkupContent(4,
                "<ul><li><strong>Documento, Credor e Titularidade:</strong> São de preenchimento <strong>obrigatório</strong>. Utilize as lupas para os localizar no seu cadastro.</li>\n" +
                "                <li><strong>Datas:</strong> Introduza a <em>Data de Emissão</em> da nota e a data do <em>1º Vencimento</em>.</li>\n" +
                "                <li><strong>Valores e Parcelas:</strong> Insira o <em>Valor Bruto</em> (o total da fatura). Indique em quantas <em>Parcelas</em> a despesa será dividida. O sistema dividirá o valor e projetará os vencimentos a cada 30 dias automaticamente.</li></ul>\n\n            ");

            AddText(builder, 5, Typo.subtitle2, "mt-3 mb-1", Markup("Bloco 2: Retenções e Descontos (Opcional)"));
            builder.AddMarkupContent(6, "\n            ");
            builder.AddMarkupContent(7,
                "<ul><li>Se a fatura tiver impostos retidos na fonte (ISS, IR, INSS), clique em <strong>Adicionar Retenção</strong>.</li>\n" +
                "                <li>Escolha o <em>Tipo</em> (Imposto ou Desconto), vincule um <em>Plano Financeiro</em> correspondente ao imposto e informe o <em>Valor</em>.</li>\n" +
                "                <li><strong style=\"color: var(--mud-palette-warning);\">Atenção:</strong> Estes valores reduzem automaticamente o <em>Valor Líquido</em> a pagar ao fornecedor.</li></ul>\n\n            ");

            AddText(builder, 8, Typo.subtitle2, "mt-3 mb-1", Markup("Blocos 3 e 4: Rateios (Obrigatórios)"));
            builder.AddMarkupContent(9, "\n            ");
            AddText(builder, 10, Typo.body2, "mb-2", Markup(
                "\n                Para que a contabilidade gerencial funcione, o sistema exige que classifique a despesa em duas vertentes. A soma dos valores de ambos os rateios deve ser <strong>exatamente igual ao Valor Bruto do título</strong>.\n            "));
            builder.AddMarkupContent(11, "\n            ");
            builder.AddMarkupContent(12,
                "<ul><li><strong>Rateio por Plano Financeiro:</strong> Responde à pergunta \"O que estou a pagar?\". Adicione o plano (ex: \"Compra de Material\", \"Serviços de Terceiros\"). Pode informar a percentagem e o sistema calcula o valor, ou vice-versa.</li>\n" +
                "                <li><strong>Rateio por Centro de Custo:</strong> Responde à pergunta \"Para onde foi a despesa?\". Adicione a obra, empreendimento ou departamento (ex: \"Obra Edifício Alpha\"). Funciona da mesma forma com percentagens ou valores.</li></ul>\n\n            ");

            // A warning-severity MudAlert sets this caution apart from the surrounding lists; its
            // body is Markup so the strong and em tags render.
            builder.OpenComponent<MudAlert>(13);
            builder.AddComponentParameter(14, "Severity", Severity.Warning);
            builder.AddComponentParameter(15, "Class", "mt-3");
            builder.AddComponentParameter(16, "ChildContent", Markup(
                "<strong>Ao Editar um Título:</strong> Se alterar o <em>Valor Bruto</em>, os valores das <em>Retenções</em> ou o número de <em>Parcelas</em>, o sistema terá de regenerar todas as parcelas. Isto <strong>apagará</strong> informações de baixa ou acréscimos/descontos que já estivessem registados nessas parcelas.\n            "));
            builder.CloseComponent();
        }

        private static void BuildInstallmentsPanel(RenderTreeBuilder builder)
        {
            AddText(builder, 0, Typo.body2, "mb-2", Markup(
                "\n                Como o sistema projeta as parcelas sempre para 30 dias com valores idênticos, muitas vezes o fornecedor negociou vencimentos diferentes (ex: entrada + 15 + 45 dias) ou valores irregulares.\n            "));
            builder.AddMarkupContent(1, "\n            ");
            builder.AddMarkupContent(2,
                "<ul><li>Na lista de pesquisa, clique no botão azul <strong>Parcelas</strong> na linha do título.</li>\n" +
                "                <li>Na nova Tela, verá a lista de parcelas geradas. Pode <strong>alterar a Data de Vencimento</strong> e o <strong>Valor</strong> de cada uma (desde que não estejam já pagas/quitadas).</li>\n" +
                "                <li>O alerta no topo avisará se a soma das parcelas que editou bater certo com o <em>Valor Líquido</em> do título. <strong>O sistema só permite guardar se a diferença for zero</strong>.</li></ul>");
        }

        /// <summary>
        /// Shared builder for MudText. The caller's sequence opens a region, and inside it the
        /// frames use 0 to 4. When color is null, sequence 3 is skipped, which is allowed because
        /// numbers only need to increase, not be contiguous. For example, AddText(builder, 5, ...)
        /// puts the whole MudText under region 5, independent of its neighbours.
        /// </summary>
        private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string cssClass, RenderFragment content, Color? color = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", typo);
            builder.AddComponentParameter(2, "Class", cssClass);
            // Without a value, no Color parameter is set at all, so MudText keeps its own default
            // color instead of receiving an explicit one.
            if (color.HasValue)
            {
                builder.AddComponentParameter(3, "Color", color.Value);
            }
            builder.AddComponentParameter(4, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same region pattern as AddText. Each expansion panel gets a title, an icon name and a
        /// body fragment, and its internal sequences 0 to 3 are isolated from the caller's.
        /// </summary>
        private static void AddPanel(RenderTreeBuilder builder, int sequence, string title, string icon, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudExpansionPanel>(0);
            builder.AddComponentParameter(1, "Text", title);
            builder.AddComponentParameter(2, "Icon", icon);
            builder.AddComponentParameter(3, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// AddContent with a string emits a text frame, which Blazor HTML-encodes, so any angle
        /// brackets appear literally.
        /// </summary>
        private static RenderFragment Text(string text) => builder => builder.AddContent(0, text);

        /// <summary>
        /// Emits the string as raw markup with no encoding; every caller in this class passes a
        /// constant literal.
        /// </summary>
        private static RenderFragment Markup(string markup) => builder => builder.AddMarkupContent(0, markup);
    }
}
