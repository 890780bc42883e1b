/*
 * Renders a fixed help page, in Portuguese, that explains how to list, create, schedule and delete
 * planning records. BuildRenderTree is the only member, and it takes no input. It emits a heading,
 * a divider, a card with an intro paragraph and four expansion panels, and then a row of two link
 * buttons. Nested content is passed as RenderFragment lambdas, and each lambda writes into its own
 * builder when the component it belongs to renders. The component holds no state and injects no
 * services, so every render produces the same tree.
 */
namespace Horizon.Blazor.Components.Pages.Ajuda.Projetos;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

/// <summary>
/// The route template has no parameters, so only this exact path reaches the page; the router finds
/// the class through this attribute, and changing the string breaks any link that targets it.
/// </summary>
[Route("/ajudaplanejamento")]
public class AjudaPlanejamentoPage
    : ComponentBase
{
    /// <summary>
    /// Blazor calls this on each render, and every Open call must be matched by a Close on the same
    /// builder so the frame tree stays balanced. The first argument of each call is a sequence
    /// number that the diff uses to identify the call site; they run from 0 to 95 in source order
    /// through all the nested lambdas, so any added call needs its own increasing number and must
    /// not reuse one.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Component parameters have to be added right after OpenComponent and before any child
        // frames, because the builder accepts attribute frames only in that position; here the
        // heading gets Typo h4, a bottom-margin class and the Primary color.
        __builder.OpenComponent<MudBlazor.MudText>(0);
        // TypeCheck returns its argument unchanged and only forces the value to have the stated
        // type at compile time, so a value of the wrong type fails the build instead of failing at
        // render; the result is then boxed to object for the parameter call.
        __builder.AddComponentParameter(1, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.h4));
        __builder.AddComponentParameter(2, "Class", (object?)"mb-4");
        __builder.AddComponentParameter(3, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Primary));
        // ChildContent goes in through AddAttribute but still binds to the component's
        // ChildContent parameter; the lambda gets a separate builder whose sequence numbers carry
        // on from the parent's (4 here, then 5 inside).
        __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder2) =>
        {
            // AddMarkupContent inserts its string as raw markup without escaping, which is why the
            // tags inside later strings in this method render as real elements instead of literal
            // text.
            __builder2.AddMarkupContent(5, "Manual de Uso: Gestão de Planejamento e Cronogramas");
        }));
        __builder.CloseComponent();
        // A whitespace-only text node between the heading and the divider; it holds no content.
        __builder.AddMarkupContent(6, "\n");
        __builder.OpenComponent<MudBlazor.MudDivider>(7);
        __builder.AddComponentParameter(8, "Class", (object?)"mb-6");
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\n\n");
        // The card wraps all the help text, with padding and bottom-margin classes; everything up
        // to its CloseComponent belongs to its ChildContent.
        __builder.OpenComponent<MudBlazor.MudPaper>(10);
        __builder.AddComponentParameter(11, "Class", (object?)"pa-6 mb-6");
        // Elevation takes an int, and 3 sets the card's shadow depth.
        __builder.AddComponentParameter(12, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
        __builder.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<MudBlazor.MudText>(14);
            __builder2.AddComponentParameter(15, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body1));
            __builder2.AddComponentParameter(16, "Class", (object?)"mb-4");
            __builder2.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder3) =>
            {
                // One paragraph is split across markup frames 18, 19 and 20, which render one
                // after another inside the same MudText so they read as a single sentence; each
                // frame carries whole elements, such as the strong and em tags.
                __builder3.AddMarkupContent(18, "\n        O módulo de ");
                __builder3.AddMarkupContent(19, "<strong>Planejamento</strong> é onde o Projeto ganha um calendário. Enquanto no ecrã de \"Projetos\" cria a Estrutura Analítica do Projeto (EAP) com os montantes orçamentais globais, aqui é onde define ");
                __builder3.AddMarkupContent(20, "<em>quando</em> cada uma dessas tarefas será executada (início, fim e duração) e vincula essa execução a um cronograma de trabalho.\n    ");
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(21, "\n\n    ");
            // With MultiExpansion set to true, several panels can stay open at once; with false,
            // opening one panel would collapse the others.
            __builder2.OpenComponent<MudBlazor.MudExpansionPanels>(22);
            __builder2.AddComponentParameter(23, "MultiExpansion", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder2.AddAttribute(24, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder3) =>
            {
                __builder3.OpenComponent<MudBlazor.MudExpansionPanel>(25);
                // Text is the panel header. The number is part of the literal, so reordering the
                // panels also means editing these strings by hand.
                __builder3.AddComponentParameter(26, "Text", (object)"1. Consultar os Planejamentos");
                // Icon is an SVG markup string, checked as a string; each of the four panels
                // passes its own.
                __builder3.AddComponentParameter(27, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 10H7v2h10v-2zm2-7h-1V1h-2v2H8V1H6v2H5c-1.11 0-1.99.9-1.99 2L3 19c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm0 16H5V8h14v11zm-5-5H7v2h7v-2z\"/>"));
                __builder3.AddAttribute(28, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudText>(29);
                    __builder4.AddComponentParameter(30, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(31, "Class", (object?)"mb-2");
                    __builder4.AddAttribute(32, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder5) =>
                    {
                        // Each panel opens with a body2 paragraph that has a small bottom margin,
                        // and then a raw markup list follows.
                        __builder5.AddMarkupContent(33, "\n                O ecrã inicial apresenta a lista de todos os cronogramas (Planejamentos) criados no sistema[cite: 79].\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(34, "\n            ");
                    // The whole list is one raw string. The newline inside it is just whitespace
                    // between the list items and does not change the output.
                    __builder4.AddMarkupContent(35, "<ul><li><strong>Grelha:</strong> Pode visualizar rapidamente o Código do Planejamento, o Nome descritivo (ex: \"Infraestrutura de Rede\"), a qual <strong>Projeto</strong> ele pertence e as datas globais previstas[cite: 79].</li>\n                <li><strong>Filtros:</strong> Utilize a barra superior para pesquisar por Código, Nome ou pelo Nome do Projeto associado[cite: 79].</li></ul>");
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(36, "\n\n        ");
                __builder3.OpenComponent<MudBlazor.MudExpansionPanel>(37);
                __builder3.AddComponentParameter(38, "Text", (object)"2. Criar um Novo Planejamento");
                __builder3.AddComponentParameter(39, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M7.88 3.39L6.6 1.86 2 5.71l1.29 1.53 4.59-3.85zM22 5.72l-4.6-3.86-1.29 1.53 4.6 3.86L22 5.72zM12 4c-4.97 0-9 4.03-9 9s4.02 9 9 9c4.97 0 9-4.03 9-9s-4.03-9-9-9zm0 16c-3.87 0-7-3.13-7-7s3.13-7 7-7 7 3.13 7 7-3.13 7-7 7zm1-11h-2v3H8v2h3v3h2v-3h3v-2h-3V9z\"/>"));
                __builder3.AddAttribute(40, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudText>(41);
                    __builder4.AddComponentParameter(42, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(43, "Class", (object?)"mb-2");
                    __builder4.AddAttribute(44, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(45, "\n                Para começar a agendar as tarefas, clique em ");
                        __builder5.AddMarkupContent(46, "<strong>Novo Planejamento</strong>[cite: 79].\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(47, "\n            ");
                    // An ordered list, so the creation steps show as numbered items in the order
                    // written.
                    __builder4.AddMarkupContent(48, "<ol><li><strong>Projeto Vinculado (Obrigatório):</strong> Selecione o projeto \"pai\". Um Planejamento tem de estar sempre subordinado a um Projeto ativo[cite: 79].</li>\n                <li><strong>Nome e Datas Globais:</strong> Dê um nome ao cronograma e defina o período global (ex: \"Fase 1 - Fundações\", com Início em Janeiro e Término em Março). Por padrão, o sistema sugere um cronograma de 3 meses[cite: 79].</li>\n                <li>Clique em <strong>Salvar</strong>[cite: 79].</li></ol>\n            ");
                    // The alert sits inside the second panel's content, after the list, with a top
                    // margin; Severity.Success sets its color and icon style.
                    __builder4.OpenComponent<MudBlazor.MudAlert>(49);
                    __builder4.AddComponentParameter(50, "Severity", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Severity>(MudBlazor.Severity.Success));
                    __builder4.AddComponentParameter(51, "Class", (object?)"mt-3");
                    __builder4.AddAttribute(52, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder5) =>
                    {
                        // The text describes what happens when a planning record is saved
                        // elsewhere in the application; this component only displays the
                        // description and performs none of it.
                        __builder5.AddMarkupContent(53, "<strong>Sincronização Automática (Magia da EAP):</strong> Assim que clica em \"Salvar\" num novo Planejamento, o sistema vai ao projeto que selecionou, recolhe todas as \"Tarefas\" (da EAP) que ainda não foram agendadas e cria automaticamente um rascunho de cronograma para elas, herdando as datas base[cite: 79, 81]. Não precisa de recriar a estrutura!\n            ");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(54, "\n\n        ");
                // The third and fourth panels follow the same shape as the first: header text,
                // icon, a body2 paragraph and a raw markup list.
                __builder3.OpenComponent<MudBlazor.MudExpansionPanel>(55);
                __builder3.AddComponentParameter(56, "Text", (object)"3. Alterar ou Agendar as Tarefas");
                __builder3.AddComponentParameter(57, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M12,22H5c-1.11,0-2-0.9-2-2L3.01,6c0-1.1,0.88-2,1.99-2h1V2h2v2h8V2h2v2h1c1.1,0,2,0.9,2,2v6h-2v-2H5v10h7V22z M22.13,16.99 l0.71-0.71c0.39-0.39,0.39-1.02,0-1.41l-0.71-0.71c-0.39-0.39-1.02-0.39-1.41,0l-0.71,0.71L22.13,16.99z M21.42,17.7l-5.3,5.3H14 v-2.12l5.3-5.3L21.42,17.7z\"/>"));
                __builder3.AddAttribute(58, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudText>(59);
                    __builder4.AddComponentParameter(60, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(61, "Class", (object?)"mb-2");
                    __builder4.AddAttribute(62, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(63, "\n                Apesar de a documentação não mostrar o ecrã detalhado de GANTT, nos bastidores o sistema grava os seguintes dados para cada Tarefa planeada[cite: 79]:\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(64, "\n            ");
                    // This list describes stored fields such as start and end dates, duration and
                    // a daily value; the page renders the text and computes none of them.
                    __builder4.AddMarkupContent(65, "<ul><li><strong>Data de Início e Término:</strong> Quando a tarefa específica vai começar e acabar (ex: \"Escavação\" de 1 a 15 de Abril)[cite: 79].</li>\n                <li><strong>Duração (Dias):</strong> O número de dias úteis ou corridos previstos[cite: 79].</li>\n                <li><strong>Valor Diário Planejado:</strong> O sistema pode dividir o montante da EAP pelos dias de duração para lhe dar uma estimativa do custo diário da obra[cite: 79].</li></ul>");
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(66, "\n\n        ");
                // The fourth panel holds the deletion rules. The blocking and cascade behavior it
                // describes lives outside this component.
                __builder3.OpenComponent<MudBlazor.MudExpansionPanel>(67);
                __builder3.AddComponentParameter(68, "Text", (object)"4. Regras de Exclusão");
                __builder3.AddComponentParameter(69, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M1 21h22L12 2 1 21zm12-3h-2v-2h2v2zm0-4h-2v-4h2v4z\"/>"));
                __builder3.AddAttribute(70, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudText>(71);
                    __builder4.AddComponentParameter(72, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(73, "Class", (object?)"mb-2");
                    __builder4.AddAttribute(74, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(75, "\n                Pode excluir Planejamentos, mas existem salvaguardas[cite: 79, 80]:\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(76, "\n            ");
                    __builder4.AddMarkupContent(77, "<ul><li><strong>Bloqueio:</strong> Se o cronograma da tarefa já tiver \"lançamentos financeiros associados\", o sistema bloqueia a exclusão para não criar furos orçamentais[cite: 79]. Emitirá um aviso a sugerir que verifique as dependências[cite: 79].</li>\n                <li><strong>Exclusão Segura:</strong> Se não houver amarras financeiras, pode apagá-lo. Ao excluir o Planejamento, o sistema limpa automaticamente os agendamentos \"filhos\" (Tarefas de Planejamento) sem apagar as Tarefas da EAP (que continuam seguras no ecrã de Projetos)[cite: 81].</li></ul>");
                }));
                __builder3.CloseComponent();
            }));
            // Closes the MudExpansionPanels opened at sequence 22, inside the card's fragment.
            __builder2.CloseComponent();
        }));
        // Closes the MudPaper opened at sequence 10, which returns output to the top-level builder
        // for the button row.
        __builder.CloseComponent();
        __builder.AddMarkupContent(78, "\n\n");
        // A plain HTML div instead of a component. Its attribute is added with AddAttribute right
        // after OpenElement, and the flex classes push the two buttons to the right edge with a
        // gap between them.
        __builder.OpenElement(79, "div");
        __builder.AddAttribute(80, "class", "d-flex justify-content-end gap-2");
        // Setting Href makes the button navigate to that path instead of raising a click handler;
        // the Text variant draws it with no background.
        __builder.OpenComponent<MudBlazor.MudButton>(81);
        __builder.AddComponentParameter(82, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(MudBlazor.Variant.Text));
        __builder.AddComponentParameter(83, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Primary));
        __builder.AddComponentParameter(84, "Href", (object?)"/projeto");
        // StartIcon puts the icon before the label, while the second button uses EndIcon to place
        // its icon after the label.
        __builder.AddComponentParameter(85, "StartIcon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>"));
        __builder.AddAttribute(86, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder2) =>
        {
            __builder2.AddMarkupContent(87, "\n        Ir para Projetos\n    ");
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(88, "\n    ");
        // The filled Success variant makes this the more prominent of the two buttons. It links to
        // the planning list route, which is not this help page's route.
        __builder.OpenComponent<MudBlazor.MudButton>(89);
        __builder.AddComponentParameter(90, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(MudBlazor.Variant.Filled));
        __builder.AddComponentParameter(91, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Success));
        __builder.AddComponentParameter(92, "Href", (object?)"/planejamento");
        __builder.AddComponentParameter(93, "EndIcon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M19,4h-1V2h-2v2H8V2H6v2H5C3.89,4,3.01,4.9,3.01,6L3,20c0,1.1,0.89,2,2,2h14c1.1,0,2-0.9,2-2V6C21,4.9,20.1,4,19,4z M19,20 H5V10h14V20z M9,14H7v-2h2V14z M13,14h-2v-2h2V14z M17,14h-2v-2h2V14z M9,18H7v-2h2V18z M13,18h-2v-2h2V18z M17,18h-2v-2h2V18z\"/></g>"));
        __builder.AddAttribute(94, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder2) =>
        {
            __builder2.AddMarkupContent(95, "\n        Ir para Planejamentos\n    ");
        }));
        __builder.CloseComponent();
        // Closes the div after both buttons have been closed, which leaves the top-level builder
        // balanced at the end of the render.
        __builder.CloseElement();
    }
}
