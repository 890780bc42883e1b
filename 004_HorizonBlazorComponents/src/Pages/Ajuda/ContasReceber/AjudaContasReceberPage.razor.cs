/*
 * Renders a fixed Portuguese help page for the receivables screen by building the Blazor render
 * tree directly in C#. The page has a heading, a divider, a paper card holding an intro, an info
 * alert and four expansion panels, and a button linking back to the receivables screen. Three
 * static helpers each wrap one MudBlazor component in its own region, so a caller passes one outer
 * sequence number and the helper numbers its inner frames from zero. Nested content is passed as
 * RenderFragment lambdas that get their own builder, so numbering restarts at zero inside each
 * fragment. The class keeps no state beyond constants, so every render produces the same tree.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.ContasReceber;

/// <summary>
/// The Route attribute is what lets the router reach this component as a page at this path; the
/// back button further down links to a different path, /contasreceber.
/// </summary>
[Route("/ajudacontasreceber")]
public class AjudaContasReceberPage : ComponentBase
{
    /// <summary>
    /// These icon constants hold SVG inner markup only (paths and groups with no outer svg
    /// element), which is the string form MudBlazor icon parameters take; they feed the panel Icon
    /// and button StartIcon parameters.
    /// </summary>
    private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
    private const string AddCardIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M20,4H4C2.89,4,2.01,4.89,2.01,6L2,18c0,1.11,0.89,2,2,2h10v-2H4v-6h18V6C22,4.89,21.11,4,20,4z M20,8H4V6h16V8z M24,17v2 h-3v3h-2v-3h-3v-2h3v-3h2v3H24z\"/></g>";
    private const string CalendarIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M19,4h-1V2h-2v2H8V2H6v2H5C3.89,4,3.01,4.9,3.01,6L3,20c0,1.1,0.89,2,2,2h14c1.1,0,2-0.9,2-2V6C21,4.9,20.1,4,19,4z M19,20 H5V10h14V20z M9,14H7v-2h2V14z M13,14h-2v-2h2V14z M17,14h-2v-2h2V14z M9,18H7v-2h2V18z M13,18h-2v-2h2V18z M17,18h-2v-2h2V18z\"/></g>";
    private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zm2.46-7.12l1.41-1.41L12 12.59l2.12-2.12 1.41 1.41L13.41 14l2.12 2.12-1.41 1.41L12 15.41l-2.12 2.12-1.41-1.41L10.59 14l-2.13-2.12zM15.5 4l-1-1h-5l-1 1H5v2h14V4z\"/>";
    private const string BackIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>";

    /// <summary>
    /// Top-level sequence numbers are fixed literals that rise in source order, from 0 to 14;
    /// Blazor's diff matches frames between renders by these numbers, so when adding frames give
    /// them new numbers and leave each existing number tied to its call.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The helper opens a region at sequence 0, which keeps its inner frame numbers from
        // clashing with the divider at sequence 1 that follows.
        AddText(builder, 0, Typo.h4, "mb-4", "Manual de Uso: Contas a Receber", Color.Primary);

        builder.OpenComponent<MudDivider>(1);
        builder.AddComponentParameter(2, "Class", "mb-6");
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(3);
        builder.AddComponentParameter(4, "Class", "pa-6 mb-6");
        builder.AddComponentParameter(5, "Elevation", 3);
        // ChildContent goes through AddAttribute with an explicit RenderFragment cast; the
        // lambda's builder, named paper, starts a fresh numbering scope at 0.
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(paper =>
        {
            AddText(paper, 0, Typo.body1, "mb-4",
                "\n        O <strong>Contas a Receber</strong> é o coração das entradas financeiras da empresa. É nesta tela que regista tudo o que tem a receber (Títulos a Receber), como pagamentos de clientes, recebimentos de empréstimos bancários, aportes de diretores, entre outras receitas. \n    ");

            AddAlert(paper, 1, Severity.Info, "mb-4",
                "\n        O sistema exige um padrão de organização estrito. Antes de criar uma conta a receber, garanta que já tem cadastrado o <strong>Cliente</strong>, o <strong>Documento</strong> (ex: Boleto, Recibo), a <strong>Titularidade</strong> (a quem pertence a receita), o <strong>Plano Financeiro</strong> e o <strong>Centro de Custo</strong> adequados.\n    ");

            // Sequence 2 follows the two helper regions at 0 and 1 within the paper fragment.
            paper.OpenComponent<MudExpansionPanels>(2);
            // MultiExpansion set to true lets several panels stay open at once instead of closing
            // the others.
            paper.AddComponentParameter(3, "MultiExpansion", true);
            paper.AddAttribute(4, "ChildContent", (RenderFragment)(panels =>
            {
                // Each panel gets region sequence 0 to 3 inside the panels fragment, and its body
                // lambda becomes that panel's ChildContent unchanged.
                AddPanel(panels, 0, "1. Como Consultar Títulos a Receber", SearchIcon, body =>
                {
                    AddText(body, 0, Typo.body2, "mb-2",
                        "\n                Utilize o painel de <strong>Filtros de Pesquisa</strong> no topo para localizar faturas e recebimentos:\n            ");
                    // AddMarkupContent inserts the string as raw HTML without escaping, so the
                    // list and strong tags render as elements rather than text.
                    body.AddMarkupContent(1,
                        "<ul><li><strong>Cliente, Documento e Titularidade:</strong> Clique no ícone de lupa nestes campos para abrir a pesquisa avançada e selecionar o cadastro correto.</li>\n                <li><strong>Nº do Documento:</strong> Pesquise pelo número da fatura ou recibo.</li>\n                <li><strong>Número do Título:</strong> Busca pelo código interno gerado pelo sistema (ex: 000001).</li>\n                <li><strong>Emissão (Início/Fim):</strong> Defina um intervalo de datas para ver o que foi faturado ou gerado nesse período.</li></ul>\n            ");
                    AddText(body, 2, Typo.body2, "mt-2",
                        "\n                O valor exibido na tabela é o <strong>Valor Líquido</strong> (Valor Bruto subtraído de impostos e descontos gerais).\n            ");
                });

                AddPanel(panels, 1, "2. Como Cadastrar e Gerar Títulos", AddCardIcon, body =>
                {
                    AddText(body, 0, Typo.body2, "mb-2",
                        "\n                Clique em <strong>Novo Título</strong>. O formulário de cadastro é dividido em blocos obrigatórios:\n            ");
                    AddText(body, 1, Typo.subtitle2, "mt-3 mb-1", "Dados Principais:");
                    body.AddMarkupContent(2,
                        "<ul><li>O sistema preenche o <strong>Código</strong> automaticamente.</li>\n                <li>Selecione as obrigações cadastrais nas lupas: <strong>Documento</strong>, <strong>Cliente</strong> e <strong>Titularidade</strong>.</li>\n                <li>Defina o <strong>Nº de Parcelas</strong> e a <strong>Data do 1º Vencimento</strong>. O sistema irá projetar as parcelas futuras a cada 30 dias automaticamente (ex: 3 parcelas vão vencer no dia 10, dia 10 do mês seguinte, etc.).</li></ul>\n            \n            ");
                    AddText(body, 3, Typo.subtitle2, "mt-3 mb-1", "Retenções e Rateios:");
                    body.AddMarkupContent(4,
                        "<ul><li><strong>Retenções / Descontos:</strong> Caso haja impostos retidos na fonte ou descontos que afetem o que de facto vai receber no banco, lance-os aqui para o sistema calcular o Valor Líquido.</li>\n                <li><strong>Rateio por Plano Financeiro:</strong> É <strong>obrigatório</strong>. Defina a que categoria de receita (Conta Analítica) este valor pertence. A soma dos valores de rateio tem de bater exatamente com o Valor Bruto.</li>\n                <li><strong>Rateio por Centro de Custo:</strong> É <strong>obrigatório</strong>. Informe para qual \"Unidade de Negócio\" ou Obra esta receita se destina. A soma também tem de ser igual ao Valor Bruto.</li></ul>");
                });

                AddPanel(panels, 2, "3. Gestão de Parcelas", CalendarIcon, body =>
                {
                    AddText(body, 0, Typo.body2, "mb-2",
                        "\n                Ao clicar em Salvar, o sistema gera o plano de parcelamento automático (Ex: Valor líquido a dividir por 3). Para ver as datas de pagamento de um título existente, clique no botão azul <strong>Parcelas</strong> na tabela.\n            ");
                    AddAlert(body, 1, Severity.Warning, "mt-2 mb-2",
                        "<strong>Edição de Valores e Datas:</strong> Pode ajustar os valores e datas de vencimento de cada parcela manualmente. Contudo, a barra de alerta no topo vai informá-lo se a <strong>soma das parcelas</strong> estiver diferente do <strong>Valor Líquido do Título</strong>. O botão de confirmar só ficará ativo quando a diferença for zero.\n            ");
                    // Passing null for the CSS class makes AddText skip the Class parameter, so
                    // this MudText keeps its default styling.
                    AddText(body, 2, Typo.body2, null,
                        "\n                Se tentar editar o <em>Valor Bruto</em>, o <em>1º Vencimento</em> ou o <em>Nº de Parcelas</em> na tela principal, o sistema tentará apagar e recriar as parcelas. <strong>Isto será bloqueado com um erro</strong> caso as parcelas já tenham sofrido acréscimos (juros) ou já tenham pagamentos (recebimentos e conciliações) registados noutras telas do financeiro.\n            ");
                });

                AddPanel(panels, 3, "4. Regras de Exclusão", DeleteIcon, body =>
                {
                    AddText(body, 0, Typo.body2, "mb-3",
                        "\n                Ao clicar no ícone de exclusão vermelho, o sistema alertará que esta é uma ação destrutiva. Ao confirmar a eliminação de um título a receber, o sistema apagará em cascata todas as parcelas, rateios de plano financeiro, rateios de centros de custo e as retenções de impostos associados a ele.\n            ");
                });
            }));
            // Closes MudExpansionPanels; every Open call must be matched by a Close on the same
            // builder, or the frame tree ends up malformed.
            paper.CloseComponent();
        }));
        builder.CloseComponent();

        // The wrapper is a plain HTML element, so its class is set with AddAttribute rather than
        // as a component parameter.
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex justify-content-end");
        builder.OpenComponent<MudButton>(9);
        builder.AddComponentParameter(10, "Variant", Variant.Text);
        builder.AddComponentParameter(11, "Color", Color.Primary);
        builder.AddComponentParameter(12, "Href", "/contasreceber");
        builder.AddComponentParameter(13, "StartIcon", BackIcon);
        // The button label is static markup supplied through its own fragment builder, numbered
        // from 0.
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(0, "\n        Ir para a tela de Contas a Receber\n    ")));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Wraps one MudText in a region at the caller's sequence number; inside, frames are numbered 0
    /// to 4, and the optional Class and Color frames are left out when not supplied. Gaps in
    /// numbering are allowed: AddText(body, 2, Typo.body2, null, markup) emits only Typo at 1 and
    /// ChildContent at 4.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string? cssClass, string markup, Color? color = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", typo);
        // A null cssClass leaves the Class parameter out entirely rather than setting it to null.
        if (cssClass != null)
        {
            builder.AddComponentParameter(2, "Class", cssClass);
        }
        // Color is nullable, so only the page heading, which passes Color.Primary, sets a color.
        if (color.HasValue)
        {
            builder.AddComponentParameter(3, "Color", color.Value);
        }
        // The lambda captures markup, so the fragment renders the text given at this call whenever
        // it runs.
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, markup)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Same region pattern as AddText, but Class is always set because cssClass is not nullable
    /// here.
    /// </summary>
    private static void AddAlert(RenderTreeBuilder builder, int sequence, Severity severity, string cssClass, string markup)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudAlert>(0);
        builder.AddComponentParameter(1, "Severity", severity);
        builder.AddComponentParameter(2, "Class", cssClass);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, markup)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Passes the caller's RenderFragment as the panel body unchanged; text sets the panel's Text
    /// parameter and icon its Icon parameter.
    /// </summary>
    private static void AddPanel(RenderTreeBuilder builder, int sequence, string text, string icon, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudExpansionPanel>(0);
        builder.AddComponentParameter(1, "Text", text);
        builder.AddComponentParameter(2, "Icon", icon);
        builder.AddAttribute(3, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
