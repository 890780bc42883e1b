/*
 * Renders a static help page, in Portuguese, that explains how advance-payment credits are used to
 * settle new payables, and links to the screen where that is done. The class overrides
 * BuildRenderTree directly and emits MudBlazor components and raw HTML through RenderTreeBuilder
 * calls instead of a Razor template. It has no parameters, fields, injected services or event
 * handlers, so every render produces the same tree. The tree holds a heading, a divider, a paper
 * panel with an intro paragraph and three expansion panels, and a right-aligned navigation button.
 */
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.ContasPagar;

/// <summary>
/// The Route attribute registers the component with Blazor's router, so navigating to this path
/// renders the page with no parameters.
/// </summary>
[Microsoft.AspNetCore.Components.Route("/ajudaabatimentocontaspagar")]
public class AjudaAbatimentoContasPagarPage : Microsoft.AspNetCore.Components.ComponentBase
{
    /// <summary>
    /// The framework calls this on each render. The integer first arguments are sequence numbers
    /// that the diff uses to match frames between renders. They are literals that rise in source
    /// order and are never reused in the method, so the diff treats each frame as the same one
    /// every time. Renumbering them out of order would make it rebuild frames instead of reusing
    /// them.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        // Every OpenComponent must be matched by a CloseComponent. Its parameters and attributes
        // must be added right after the open call and before any child frames, or the builder
        // throws.
        builder.OpenComponent<MudBlazor.MudText>(0);
        // Parameter names are plain strings matched against MudText's public parameters when the
        // component is set up. A misspelled name compiles but fails at runtime. The cast to object
        // selects the object overload of AddComponentParameter.
        builder.AddComponentParameter(1, "Typo", (object)global::MudBlazor.Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "Color", (object)global::MudBlazor.Color.Primary);
        // ChildContent is passed as a RenderFragment delegate. The lambda runs later, when MudText
        // renders its content, and writes into its own builder. Its sequence numbers continue from
        // the outer ones (5 after 4), so numbers stay unique across the whole method.
        builder.AddAttribute(4, "ChildContent", (object)(global::Microsoft.AspNetCore.Components.RenderFragment)((builder2) => {
            // AddMarkupContent inserts the string as raw HTML without encoding. This is what lets
            // the strong, em, ul and ol tags in later strings render as formatting.
            builder2.AddMarkupContent(5, "Manual de Uso: Gestão de Abatimentos");
        }));
        builder.CloseComponent();
        // These whitespace-only markup frames only reproduce the line breaks between elements and
        // do not change the layout.
        builder.AddMarkupContent(6, "\n");
        builder.OpenComponent<MudBlazor.MudDivider>(7);
        builder.AddComponentParameter(8, "Class", "mb-6");
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\n\n");
        builder.OpenComponent<MudBlazor.MudPaper>(10);
        builder.AddComponentParameter(11, "Class", "pa-6 mb-6");
        // Elevation takes an int, so 3 is boxed here to pass through the object overload.
        builder.AddComponentParameter(12, "Elevation", (object)3);
        builder.AddAttribute(13, "ChildContent", (object)(global::Microsoft.AspNetCore.Components.RenderFragment)((builder2) => {
            builder2.OpenComponent<MudBlazor.MudText>(14);
            builder2.AddComponentParameter(15, "Typo", (object)global::MudBlazor.Typo.body1);
            builder2.AddComponentParameter(16, "Class", "mb-4");
            builder2.AddAttribute(17, "ChildContent", (object)(global::Microsoft.AspNetCore.Components.RenderFragment)((builder3) => {
                builder3.AddMarkupContent(18, "\n        A ");
                // The embedded quotes are escaped for C#, and the strong tag is real markup, so
                // any edit must keep the tags balanced.
                builder3.AddMarkupContent(19, "<strong>Gestão de Abatimentos</strong> é utilizada quando a empresa pagou antecipadamente a um fornecedor (Credor) através da baixa \"Adiantamento\", e agora precisa de usar esse saldo (crédito) para pagar (\"abater\") faturas ou notas fiscais recém-chegadas desse ou de outro credor.\n    ");
            }));
            builder2.CloseComponent();
            builder2.AddMarkupContent(20, "\n\n    ");
            builder2.OpenComponent<MudBlazor.MudExpansionPanels>(21);
            // With MultiExpansion set to true, several panels can stay open at once. If it were
            // false, opening one panel would collapse the others.
            builder2.AddComponentParameter(22, "MultiExpansion", (object)true);
            builder2.AddAttribute(23, "ChildContent", (object)(global::Microsoft.AspNetCore.Components.RenderFragment)((builder3) => {
                builder3.OpenComponent<MudBlazor.MudExpansionPanel>(24);
                builder3.AddComponentParameter(25, "Text", (object)"1. Consultar Créditos Disponíveis");
                // Icon receives an SVG path fragment as a string. MudBlazor places it inside its
                // own svg element, so the string must stay valid SVG markup.
                builder3.AddComponentParameter(26, "Icon", (object)"<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                builder3.AddAttribute(27, "ChildContent", (object)(global::Microsoft.AspNetCore.Components.RenderFragment)((builder4) => {
                    builder4.OpenComponent<MudBlazor.MudText>(28);
                    builder4.AddComponentParameter(29, "Typo", (object)global::MudBlazor.Typo.body2);
                    builder4.AddComponentParameter(30, "Class", "mb-2");
                    builder4.AddAttribute(31, "ChildContent", (object)(global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        builder5.AddMarkupContent(32, "\n                O primeiro passo é verificar os saldos (créditos) que a empresa tem a favor, originados por adiantamentos não consumidos na totalidade.\n            ");
                    }));
                    builder4.CloseComponent();
                    builder4.AddMarkupContent(33, "\n            ");
                    // The whole list is one raw HTML string, so the \n escapes only add whitespace
                    // inside the markup and do not create visible line breaks.
                    builder4.AddMarkupContent(34, "<ul><li><strong>Filtros de Pesquisa:</strong> Utilize o filtro <em>Credor</em> para procurar adiantamentos em nome de um fornecedor específico. Pode também limitar a pesquisa pelas datas em que o adiantamento foi registado.</li>\n                <li><strong>Grelha de Saldos:</strong> A tabela exibirá a <em>Data de Registo</em> do crédito, o <em>Credor</em>, a empresa (<em>Titularidade</em>) dona do saldo e a <em>Observação de Origem</em> (ex: \"Adiantamento ref. Título X\").</li>\n                <li>O campo mais importante é o <strong>Saldo de Crédito</strong>. É este valor (a verde) que está disponível para pagar (abater) outras faturas.</li></ul>");
                }));
                builder3.CloseComponent();
                builder3.AddMarkupContent(35, "\n\n        ");
                builder3.OpenComponent<MudBlazor.MudExpansionPanel>(36);
                builder3.AddComponentParameter(37, "Text", (object)"2. Consumir um Crédito (Abater)");
                builder3.AddComponentParameter(38, "Icon", (object)"<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M21 18v1c0 1.1-.9 2-2 2H5c-1.11 0-2-.9-2-2V5c0-1.1.89-2 2-2h14c1.1 0 2 .9 2 2v1h-9c-1.11 0-2 .9-2 2v8c0 1.1.89 2 2 2h9zm-9-2h10V8H12v8zm4-2.5c-.83 0-1.5-.67-1.5-1.5s.67-1.5 1.5-1.5 1.5.67 1.5 1.5-.67 1.5-1.5 1.5z\"/>");
                builder3.AddAttribute(39, "ChildContent", (object)(global::Microsoft.AspNetCore.Components.RenderFragment)((builder4) => {
                    builder4.OpenComponent<MudBlazor.MudText>(40);
                    builder4.AddComponentParameter(41, "Typo", (object)global::MudBlazor.Typo.body2);
                    builder4.AddComponentParameter(42, "Class", "mb-2");
                    builder4.AddAttribute(43, "ChildContent", (object)(global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        // The paragraph is split across two markup frames (44 and 45). Both land
                        // inside the same MudText, so together they render as one sentence.
                        builder5.AddMarkupContent(44, "\n                Quando recebe uma Nota Fiscal (fatura) do fornecedor e pretende não a pagar com dinheiro do banco, mas sim usando o saldo de um adiantamento, clique em ");
                        builder5.AddMarkupContent(45, "<strong>Utilizar Crédito</strong> na linha do saldo correspondente.\n            ");
                    }));
                    builder4.CloseComponent();
                    builder4.AddMarkupContent(46, "\n\n            ");
                    builder4.OpenComponent<MudBlazor.MudAlert>(47);
                    // Severity.Info gives the alert MudBlazor's informational colour and icon. The
                    // text inside is static and is not tied to any data.
                    builder4.AddComponentParameter(48, "Severity", (object)global::MudBlazor.Severity.Info);
                    builder4.AddComponentParameter(49, "Class", "mb-3");
                    builder4.AddAttribute(50, "ChildContent", (object)(global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        builder5.AddMarkupContent(51, "\n                O sistema permite que um crédito gerado pelo Fornecedor \"A\" seja utilizado para abater um título do Fornecedor \"B\", permitindo assim resolver situações como \"transferências de obrigações\" ou \"fomento mercantil\" (\"factoring\").\n            ");
                    }));
                    builder4.CloseComponent();
                    builder4.AddMarkupContent(52, "\n\n            ");
                    builder4.OpenComponent<MudBlazor.MudText>(53);
                    builder4.AddComponentParameter(54, "Typo", (object)global::MudBlazor.Typo.subtitle2);
                    builder4.AddComponentParameter(55, "Class", "mt-3 mb-1");
                    builder4.AddAttribute(56, "ChildContent", (object)(global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        // AddContent, unlike AddMarkupContent, HTML-encodes its text, so this
                        // subtitle is always plain text even if it contains angle brackets.
                        builder5.AddContent(57, "Passo a Passo para Abater");
                    }));
                    builder4.CloseComponent();
                    builder4.AddMarkupContent(58, "\n            ");
                    // The rule that the amount must be greater than zero and no more than the
                    // available balance appears here only as help text. This page does not check
                    // any value.
                    builder4.AddMarkupContent(59, "<ol><li><strong>Credor Destino:</strong> Indique em nome de quem será gerada a nova fatura (pode ser o mesmo fornecedor do crédito ou não).</li>\n                <li><strong>Dados do Título:</strong> Insira o <em>Documento</em> (tipo), o <em>Número do Documento</em> (ex: o número da Nota Fiscal que acabou de chegar), e as datas de emissão e vencimento.</li>\n                <li><strong>Valor a Abater:</strong> Indique quanto do saldo deseja usar.\n                    <ul><li>O valor preenchido gerará a nova fatura e consumirá <strong>exatamente esse montante</strong> do saldo do adiantamento.</li>\n                        <li><em>Regra:</em> Este valor tem de ser maior que zero e nunca pode ultrapassar o <strong>Saldo Disponível</strong>.</li></ul></li></ol>");
                }));
                builder3.CloseComponent();
                builder3.AddMarkupContent(60, "\n\n        ");
                builder3.OpenComponent<MudBlazor.MudExpansionPanel>(61);
                builder3.AddComponentParameter(62, "Text", (object)"3. O Que Acontece no Fundo do Sistema?");
                builder3.AddComponentParameter(63, "Icon", (object)"<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16h6.5c1.38 0 2.5-1.12 2.5-2.5S16.88 11 15.5 11h-.05c-.24-1.69-1.69-3-3.45-3-1.4 0-2.6.83-3.16 2.02h-.16C7.17 10.18 6 11.45 6 13c0 1.66 1.34 3 3 3zM21 3H3c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h18c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm0 16.01H3V4.99h18v14.02z\"/>");
                builder3.AddAttribute(64, "ChildContent", (object)(global::Microsoft.AspNetCore.Components.RenderFragment)((builder4) => {
                    builder4.OpenComponent<MudBlazor.MudText>(65);
                    builder4.AddComponentParameter(66, "Typo", (object)global::MudBlazor.Typo.body2);
                    // The extra text-muted class is appended after mb-2 in a single class string
                    // and passed to MudText through its Class parameter.
                    builder4.AddComponentParameter(67, "Class", "mb-2 text-muted");
                    builder4.AddAttribute(68, "ChildContent", (object)(global::Microsoft.AspNetCore.Components.RenderFragment)((builder5) => {
                        builder5.AddMarkupContent(69, "\n                Ao clicar em ");
                        // The button label quoted in this sentence is plain text inside em. It
                        // only describes the action and does not trigger anything on this page.
                        builder5.AddMarkupContent(70, "<em>Gerar Título e Abater</em>, o sistema automatiza vários passos contabilísticos num segundo:\n            ");
                    }));
                    builder4.CloseComponent();
                    builder4.AddMarkupContent(71, "\n            ");
                    // Like the other lists, this one is a raw HTML string, so the quoted terms and
                    // nested strong and em tags render as formatting, not as literal text.
                    builder4.AddMarkupContent(72, "<ul><li><strong>Criação do Título:</strong> Gera o novo <em>Contas a Pagar</em> com o Valor a Abater.</li>\n                <li><strong>Baixa Automática:</strong> Paga instantaneamente o título recém-criado, lançando uma baixa do tipo \"Abatimento\" com origem na \"Conta Abatimento\" da titularidade.</li>\n                <li><strong>Atualização de Saldo:</strong> Deduz o Valor a Abater do saldo que a empresa tinha com o credor. O restante (se houver) continua disponível para ser abatido no futuro.</li></ul>");
                }));
                builder3.CloseComponent();
            }));
            builder2.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(73, "\n\n");
        // OpenElement creates a plain HTML div, not a component, so the AddAttribute that follows
        // sets an ordinary HTML class attribute. The div stays open until the CloseElement at the
        // end, which makes the button its only child.
        builder.OpenElement(74, "div");
        builder.AddAttribute(75, "class", "d-flex justify-content-end gap-2");
        builder.OpenComponent<MudBlazor.MudButton>(76);
        builder.AddComponentParameter(77, "Variant", (object)global::MudBlazor.Variant.Text);
        builder.AddComponentParameter(78, "Color", (object)global::MudBlazor.Color.Primary);
        // Setting Href makes MudButton render as a link to the management route instead of raising
        // a click event. The path must match that page's Route attribute to resolve.
        builder.AddComponentParameter(79, "Href", "/abatimentocontaspagar");
        // StartIcon, like the panel icons, is an SVG path string that is drawn before the label.
        builder.AddComponentParameter(80, "StartIcon", (object)"<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>");
        builder.AddAttribute(81, "ChildContent", (object)(global::Microsoft.AspNetCore.Components.RenderFragment)((builder2) => {
            builder2.AddMarkupContent(82, "\n        Ir para Gestão de Abatimentos\n    ");
        }));
        builder.CloseComponent();
        // CloseElement closes the div opened at sequence 74. It is the last frame, which leaves
        // every open call in the method balanced.
        builder.CloseElement();
    }
}
