/*
 * Renders a fixed, read-only help page in Portuguese that explains how the units-of-measure
 * register is viewed, filled in and protected from deletion. The class holds no fields and takes
 * no parameters. Its one render method emits, in order: a heading, a divider, a paper panel with
 * an intro paragraph and three expandable sections, and a right-aligned button linking to
 * "/unidademedida". All output goes through RenderTreeBuilder calls, so every Open must be matched
 * by its Close in nested order, and the sequence numbers stay constant so the renderer can diff
 * frames between renders.
 */
#pragma warning disable 0219, 1591
#pragma warning restore 0219, 1591

namespace Horizon.Blazor.Components.Pages.Ajuda.Projetos;

/// <summary>
/// The route attribute registers the component with the Blazor router, so the page can be opened
/// directly at "/ajudaunidadesmedida" as well as placed inside other markup.
/// </summary>
[global::Microsoft.AspNetCore.Components.RouteAttribute("/ajudaunidadesmedida")]
public class AjudaUnidadesMedidaPage : global::Microsoft.AspNetCore.Components.ComponentBase
{
    /// <summary>
    /// Sequence numbers run from 0 to 68 as literal constants, rising in source order even inside
    /// nested fragments; the diff pairs old and new frames by these numbers, so they must not be
    /// computed at runtime or repeated.
    /// </summary>
    protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The page title is a MudText at h4 size in the primary colour; its parameters must be
        // added after OpenComponent and before CloseComponent to attach to this component.
        __builder.OpenComponent<global::MudBlazor.MudText>(0);
        // TypeCheck makes the compiler confirm the value matches the parameter's type; the value
        // is then boxed to object because AddComponentParameter takes object.
        __builder.AddComponentParameter(1, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h4));
        __builder.AddComponentParameter(2, "Class", (object)"mb-4");
        __builder.AddComponentParameter(3, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
        // ChildContent is a RenderFragment lambda with its own builder; it runs when MudText
        // renders its child content, not at this point in the outer method.
        __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // AddContent HTML-encodes its text, which suits a plain title; the markup calls
            // further down insert raw HTML instead.
            __builder2.AddContent(5, "Manual de Uso: Unidades de Medida");
        }
        ));
        __builder.CloseComponent();
        // Markup frames that hold only newlines keep whitespace between sibling components,
        // matching the spacing of the surrounding source layout.
        __builder.AddMarkupContent(6, "\n");
        __builder.OpenComponent<global::MudBlazor.MudDivider>(7);
        __builder.AddComponentParameter(8, "Class", (object)"mb-6");
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\n\n");
        // MudPaper holds the whole manual body; the "pa-6 mb-6" classes add padding and bottom
        // margin, and Elevation 3 sets its shadow depth.
        __builder.OpenComponent<global::MudBlazor.MudPaper>(10);
        __builder.AddComponentParameter(11, "Class", (object)"pa-6 mb-6");
        __builder.AddComponentParameter(12, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
        __builder.AddAttribute(13, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::MudBlazor.MudText>(14);
            __builder2.AddComponentParameter(15, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
            __builder2.AddComponentParameter(16, "Class", (object)"mb-4");
            __builder2.AddAttribute(17, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                // The intro is split into two markup frames; the second carries a strong tag,
                // which is inserted as HTML rather than escaped because it goes through
                // AddMarkupContent.
                __builder3.AddMarkupContent(18, "\n        O cadastro de ");
                __builder3.AddMarkupContent(19, "<strong>Unidades de Medida</strong> é um registo base e auxiliar para os restantes módulos do sistema. Serve para padronizar a forma como medimos as quantidades orçadas (ex: na Estrutura Analítica do Projeto - EAP) e, posteriormente, as quantidades compradas e consumidas.\n    ");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(20, "\n\n    ");
            // MudExpansionPanels groups the three numbered sections that follow.
            __builder2.OpenComponent<global::MudBlazor.MudExpansionPanels>(21);
            // With MultiExpansion set to true, a reader can keep several sections open at once
            // instead of having each opening collapse the others.
            __builder2.AddComponentParameter(22, "MultiExpansion", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder2.AddAttribute(23, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                // The first panel describes the list view and the meaning of the Sigla and
                // Descrição columns.
                __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(24);
                __builder3.AddComponentParameter(25, "Text", (object)"1. Como Consultar as Unidades");
                // Icon receives SVG inner markup as a string, which the panel header passes
                // through unchanged.
                __builder3.AddComponentParameter(26, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M4 10.5c-.83 0-1.5.67-1.5 1.5s.67 1.5 1.5 1.5 1.5-.67 1.5-1.5-.67-1.5-1.5-1.5zm0-6c-.83 0-1.5.67-1.5 1.5S3.17 7.5 4 7.5 5.5 6.83 5.5 6 4.83 4.5 4 4.5zm0 12c-.83 0-1.5.68-1.5 1.5s.68 1.5 1.5 1.5 1.5-.68 1.5-1.5-.67-1.5-1.5-1.5zM7 19h14v-2H7v2zm0-6h14v-2H7v2zm0-8v2h14V5H7z\"/>"));
                __builder3.AddAttribute(27, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<global::MudBlazor.MudText>(28);
                    __builder4.AddComponentParameter(29, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(30, "Class", (object)"mb-2");
                    __builder4.AddAttribute(31, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.AddMarkupContent(32, "\n                O tela inicial apresenta a grelha com todas as unidades ativas e inativas disponíveis no sistema.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(33, "\n            ");
                    // The bullet list is a single static HTML frame, so changing its wording does
                    // not affect any sequence number.
                    __builder4.AddMarkupContent(34, "<ul><li><strong>Sigla:</strong> É a abreviatura padrão que será exibida nos relatórios e nos formulários compactos (ex: M2, KG, L, UN).</li>\n                <li><strong>Descrição:</strong> O nome completo da unidade para evitar dúvidas (ex: Metro Quadrado, Quilograma, Unidade, Metro Cúbico).</li></ul>");
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(35, "\n\n        ");
                // The second panel gives the steps for creating a unit.
                __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(36);
                __builder3.AddComponentParameter(37, "Text", (object)"2. Cadastrar uma Nova Unidade");
                __builder3.AddComponentParameter(38, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>"));
                __builder3.AddAttribute(39, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<global::MudBlazor.MudText>(40);
                    __builder4.AddComponentParameter(41, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(42, "Class", (object)"mb-2");
                    __builder4.AddAttribute(43, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.AddMarkupContent(44, "\n                Para padronizar o trabalho da engenharia e de suprimentos, deve registar antecipadamente as unidades utilizadas.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(45, "\n            ");
                    // The ten-character limit for Sigla appears here only as help text; this page
                    // does not check it.
                    __builder4.AddMarkupContent(46, "<ul><li>Clique em <strong>Nova Unidade</strong>.</li>\n                <li><strong>Sigla (Código):</strong> Insira a abreviatura oficial (máximo 10 caracteres). <em>Dica: Seja padronizado (ex: use sempre \"m2\" ou \"M²\", evite misturar)</em>.</li>\n                <li><strong>Descrição:</strong> Indique o que essa sigla significa para não haver ambiguidades entre as equipas de escritório e de obra.</li>\n                <li>Certifique-se de que a opção <strong>\"Unidade Ativa\"</strong> está ligada para que ela possa ser utilizada de imediato.</li></ul>");
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(47, "\n\n        ");
                // The third panel covers deletion and the inactivation alternative.
                __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(48);
                __builder3.AddComponentParameter(49, "Text", (object)"3. Regras de Exclusão (Segurança de Dados)");
                __builder3.AddComponentParameter(50, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><path d=\"M12,2L4,5v6.09c0,5.05,3.41,9.76,8,10.91c4.59-1.15,8-5.86,8-10.91V5L12,2z M10.94,15.54L7.4,12l1.41-1.41l2.12,2.12 l4.24-4.24l1.41,1.41L10.94,15.54z\"/></g>"));
                __builder3.AddAttribute(51, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<global::MudBlazor.MudText>(52);
                    __builder4.AddComponentParameter(53, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(54, "Class", (object)"mb-2");
                    __builder4.AddAttribute(55, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.AddMarkupContent(56, "\n                O sistema protege a integridade dos dados históricos e orçamentais da empresa:\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(57, "\n            ");
                    // The rule that units already in use cannot be deleted, and the advice to
                    // switch off "Unidade Ativa" instead, are stated here only as text; the page
                    // runs no check of its own.
                    __builder4.AddMarkupContent(58, "<ul><li><strong>Não é possível excluir uma Unidade de Medida que já esteja em uso.</strong> Por exemplo, se registou que a <em>\"Escavação Manual\"</em> no projeto XPTO é medida em <code>m3</code>, não poderá apagar a unidade <code>m3</code> do sistema.</li>\n                <li><strong>Solução: Inativação.</strong> Se criou uma unidade por engano (ex: <code>m4</code>) e depois de a usar decidiu que não quer que a equipa continue a utilizá-la em <em>novos</em> orçamentos, clique em <strong>Editar</strong> e desligue a opção \"Unidade Ativa\". Isto preserva o passado mas oculta a unidade no futuro.</li></ul>");
                }
                ));
                // The panel closes here, followed by the closes for the panels container, the
                // paper fragment and the paper component, in the reverse order they were opened.
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(59, "\n\n");
        // A plain HTML div, not a MudBlazor component, so it is opened with OpenElement and given
        // its classes as an ordinary attribute.
        __builder.OpenElement(60, "div");
        // The flex classes push the button to the right edge, and gap-2 would space out any
        // further buttons added beside it.
        __builder.AddAttribute(61, "class", "d-flex justify-content-end gap-2");
        // A MudButton given Href is rendered as a link, so clicking it moves the user to the
        // units-of-measure screen without any click handler.
        __builder.OpenComponent<global::MudBlazor.MudButton>(62);
        // The Text variant draws the button without a filled background.
        __builder.AddComponentParameter(63, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(global::MudBlazor.Variant.Text));
        __builder.AddComponentParameter(64, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
        __builder.AddComponentParameter(65, "Href", (object)"/unidademedida");
        __builder.AddComponentParameter(66, "StartIcon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4l-1.41 1.41L16.17 11H4v2h12.17l-5.58 5.59L12 20l8-8z\"/>"));
        __builder.AddAttribute(67, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(68, "\n        Ir para Unidades de Medida\n    ");
        }
        ));
        // CloseComponent ends the button before CloseElement ends the div; calling them in the
        // other order would leave the frame tree unbalanced.
        __builder.CloseComponent();
        __builder.CloseElement();
    }
}
