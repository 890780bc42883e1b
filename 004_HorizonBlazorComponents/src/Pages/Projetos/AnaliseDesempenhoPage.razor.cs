/*
 * Shows a page where the user picks a planning record (`Planejamento`) and gets a day-by-day
 * report of planned, spent and earned amounts, with totals. `OnInitializedAsync` loads the
 * planning records into a select box, and the chosen Id is kept in `planejamentoSelecionadoId`.
 * The button runs `GerarAnaliseAsync`, which asks `AnaliseDesempenhoService` for a
 * `List<ResultadoDiarioEVM>` and stores it in `relatorio`. `BuildRenderTree` then reads
 * `relatorio` to draw four total cards and a daily table, or a warning when the list is empty. The
 * flag `isCarregando` is shared by the click handler and the render code, so the button is
 * disabled and shows a spinner while a request runs.
 */
using Horizon.Application.DTOs.Planejamentos;
using Horizon.Application.Services.Projetos;
using Horizon.Domain.Entities.Projetos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Globalization;
using System.Linq;

namespace Horizon.Blazor.Components.Pages.Projetos;

/// <summary>
/// The page is served at /analisedesempenho and builds its markup by hand in `BuildRenderTree`
/// instead of from a template.
/// </summary>
[Route("/analisedesempenho")]
public class AnaliseDesempenhoPage : ComponentBase
{
    /// <summary>
    /// SVG inner markup, not an icon name, is passed to `MudIcon` as its `Icon` parameter and drawn
    /// on the "Gerar Dashboard" button when no load is running.
    /// </summary>
    private const string IconeGrafico = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"11\" width=\"4\" x=\"4\" y=\"9\"/><rect height=\"7\" width=\"4\" x=\"16\" y=\"13\"/><rect height=\"16\" width=\"4\" x=\"10\" y=\"4\"/></g></g>";

    /// <summary>
    /// Used only in `GerarAnaliseAsync` to show the message of any exception the analysis service
    /// throws.
    /// </summary>
    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;

    /// <summary>
    /// Produces the per-day rows for the selected planning record. It is called once per click on
    /// the generate button.
    /// </summary>
    [Inject]
    private AnaliseDesempenhoService AnaliseService { get; set; } = default!;

    /// <summary>
    /// Read only once, in `OnInitializedAsync`, to fill the options of the select box.
    /// </summary>
    [Inject]
    private PlanejamentoService PlanejamentoService { get; set; } = default!;

    /// <summary>
    /// Stays null until `OnInitializedAsync` finishes. Until then the select box offers only the
    /// "-- Selecione --" entry.
    /// </summary>
    private List<Planejamento>? listaPlanejamentos;
    /// <summary>
    /// Zero means "nothing chosen". It starts at zero and the placeholder option also has value 0.
    /// While it is zero, the button is disabled and `GerarAnaliseAsync` returns at once.
    /// </summary>
    private int planejamentoSelecionadoId;

    // Lista tipada corretamente com o DTO
    private List<ResultadoDiarioEVM>? relatorio;

    /// <summary>
    /// Set only by `GerarAnaliseAsync`. While true, the button is disabled and shows a spinner, and
    /// the empty-result warning is held back.
    /// </summary>
    private bool isCarregando = false;

    /// <summary>
    /// The totals are read from the accumulated fields of the last row, so that row is treated as
    /// the closing balance. With no report, or an empty one, they fall back to 0.
    /// </summary>
    private decimal ValorTotalPlanejado => relatorio?.LastOrDefault()?.PlanejadoAcumulado ?? 0;
    private decimal ValorTotalDespesa => relatorio?.LastOrDefault()?.DespesaRealizadaAcumulada ?? 0;
    private decimal ValorTotalReceita => relatorio?.LastOrDefault()?.ReceitaRealizadaAcumulada ?? 0;
    /// <summary>
    /// Worked case: two rows with accumulated revenue 100 then 250 and accumulated expense 80 then
    /// 300 give revenue 250, expense 300 and profit -50. The profit card then turns to the error
    /// colour.
    /// </summary>
    private decimal LucroTotal => ValorTotalReceita - ValorTotalDespesa;

    /// <summary>
    /// The UI has three parts: a fixed selection card, then either the totals grid and daily table
    /// (when `relatorio` has rows) or a warning (when it is empty). When `relatorio` is null,
    /// nothing is drawn below the card. Sequence numbers are fixed literals so Blazor's diff can
    /// match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Page heading. The text is added as markup, so any tags in it would be rendered rather
        // than escaped.
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(titulo =>
            titulo.AddMarkupContent(4, "Análise de Desempenho (Curva S / EVM)")));
        builder.CloseComponent();
        // Whitespace text between sibling components keeps the spacing that the same layout would
        // have in markup.
        builder.AddMarkupContent(5, "\n");

        builder.OpenComponent<MudDivider>(6);
        builder.AddComponentParameter(7, "Class", "mb-4");
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n\n");

        // Selection card: a select box (8 of 12 columns on medium screens) next to the generate
        // button (4 of 12). On small screens both take full width.
        builder.OpenComponent<MudCard>(9);
        builder.AddComponentParameter(10, "Elevation", 3);
        builder.AddComponentParameter(11, "Class", "mb-6");
        builder.AddComponentParameter(12, "Style", "border: 1px solid var(--mud-palette-dark);");
        // `ChildContent`, `CardHeaderContent` and the like are passed as `RenderFragment`
        // delegates. Each lambda receives its own builder, and nested content must be written
        // through that builder, not the outer one.
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(cartao =>
        {
            cartao.OpenComponent<MudCardHeader>(14);
            cartao.AddComponentParameter(15, "Style", "background-color: var(--mud-palette-dark); color: white;");
            // The card header uses the palette's dark colour as background, matching the card's
            // border.
            cartao.AddComponentParameter(16, "CardHeaderContent", (RenderFragment)(cabecalho =>
            {
                cabecalho.OpenComponent<MudText>(17);
                cabecalho.AddComponentParameter(18, "Typo", Typo.h6);
                cabecalho.AddComponentParameter(19, "ChildContent", (RenderFragment)(texto =>
                    texto.AddMarkupContent(20, "<strong>1. Selecione o Planejamento para Análise</strong>")));
                cabecalho.CloseComponent();
            }));
            cartao.CloseComponent();
            cartao.AddMarkupContent(21, "\n    ");

            cartao.OpenComponent<MudCardContent>(22);
            cartao.AddComponentParameter(23, "ChildContent", (RenderFragment)(conteudo =>
            {
                conteudo.OpenComponent<MudGrid>(24);
                conteudo.AddComponentParameter(25, "Class", "align-items-center");
                conteudo.AddComponentParameter(26, "ChildContent", (RenderFragment)(grade =>
                {
                    grade.OpenComponent<MudItem>(27);
                    grade.AddComponentParameter(28, "xs", 12);
                    grade.AddComponentParameter(29, "md", 8);
                    grade.AddComponentParameter(30, "ChildContent", (RenderFragment)(item =>
                    {
                        // The select is bound to an int: the option values are planning Ids, and 0
                        // is the placeholder.
                        item.OpenComponent<MudSelect<int>>(31);
                        item.AddComponentParameter(32, "Label", "Planejamento");
                        item.AddComponentParameter(33, "Variant", Variant.Outlined);
                        item.AddComponentParameter(34, "AnchorOrigin", Origin.BottomCenter);
                        // Manual two-way binding: `Value` pushes the current Id down, and
                        // `ValueChanged` writes the user's choice back.
                        item.AddComponentParameter(35, "Value", planejamentoSelecionadoId);
                        // Because the callback is created with `this` as receiver, Blazor
                        // re-renders this page after the Id changes. That is how the button's
                        // `Disabled` state is recomputed on selection.
                        item.AddComponentParameter(36, "ValueChanged",
                            EventCallback.Factory.Create<int>(this, valor => planejamentoSelecionadoId = valor));
                        item.AddComponentParameter(37, "ChildContent", (RenderFragment)(opcoes =>
                        {
                            // The placeholder option is always emitted first, even when no
                            // planning records have loaded.
                            opcoes.OpenComponent<MudSelectItem<int>>(38);
                            opcoes.AddComponentParameter(39, "Value", 0);
                            opcoes.AddComponentParameter(40, "ChildContent", (RenderFragment)(texto =>
                                texto.AddContent(41, "-- Selecione --")));
                            opcoes.CloseComponent();

                            // Skipped while the list is still loading, or if the service returned
                            // null.
                            if (listaPlanejamentos != null)
                            {
                                foreach (var plan in listaPlanejamentos)
                                {
                                    // Every option in the loop reuses the same sequence numbers
                                    // 42–45. This is the normal pattern for frames emitted inside
                                    // a loop.
                                    opcoes.OpenComponent<MudSelectItem<int>>(42);
                                    opcoes.AddComponentParameter(43, "Value", plan.Id);
                                    opcoes.AddComponentParameter(44, "ChildContent", (RenderFragment)(texto =>
                                        texto.AddContent(45, $"{plan.Codigo} - {plan.Nome} (Projeto: {plan.Projeto?.Nome})")));
                                    opcoes.CloseComponent();
                                }
                            }
                        }));
                        item.CloseComponent();
                    }));
                    grade.CloseComponent();
                    grade.AddMarkupContent(46, "\n            ");

                    grade.OpenComponent<MudItem>(47);
                    grade.AddComponentParameter(48, "xs", 12);
                    grade.AddComponentParameter(49, "md", 4);
                    grade.AddComponentParameter(50, "Class", "d-flex align-items-end");
                    grade.AddComponentParameter(51, "ChildContent", (RenderFragment)(item =>
                    {
                        // A full-width filled button that starts the analysis for the selected Id.
                        item.OpenComponent<MudButton>(52);
                        item.AddComponentParameter(53, "Color", Color.Primary);
                        item.AddComponentParameter(54, "Variant", Variant.Filled);
                        item.AddComponentParameter(55, "FullWidth", true);
                        item.AddComponentParameter(56, "Size", Size.Large);
                        // The handler is wrapped as an `EventCallback` bound to this component, so
                        // the page re-renders when the returned task completes.
                        item.AddComponentParameter(57, "OnClick",
                            EventCallback.Factory.Create<MouseEventArgs>(this, GerarAnaliseAsync));
                        // Disabled in two cases: nothing is selected, or a request is running.
                        // This stops a second click from starting another load while one is in
                        // progress.
                        item.AddComponentParameter(58, "Disabled", planejamentoSelecionadoId == 0 || isCarregando);
                        item.AddComponentParameter(59, "ChildContent", (RenderFragment)(botao =>
                        {
                            // While loading, the button shows a spinner and "Processando Dados..."
                            // instead of the icon and label.
                            if (isCarregando)
                            {
                                botao.OpenComponent<MudProgressCircular>(60);
                                botao.AddComponentParameter(61, "Class", "ms-n1 mr-2");
                                botao.AddComponentParameter(62, "Size", Size.Small);
                                botao.AddComponentParameter(63, "Indeterminate", true);
                                botao.CloseComponent();
                                botao.AddMarkupContent(64, "\n                        ");
                                botao.OpenComponent<MudText>(65);
                                botao.AddComponentParameter(66, "ChildContent", (RenderFragment)(texto =>
                                    texto.AddContent(67, "Processando Dados...")));
                                botao.CloseComponent();
                                // The early return keeps the idle icon and label from also being
                                // added under the spinner.
                                return;
                            }

                            // Idle state: the chart icon followed by the "Gerar Dashboard" label.
                            botao.OpenComponent<MudIcon>(68);
                            botao.AddComponentParameter(69, "Icon", IconeGrafico);
                            botao.AddComponentParameter(70, "Class", "mr-2");
                            botao.CloseComponent();
                            botao.AddMarkupContent(71, "\n                        ");
                            botao.OpenComponent<MudText>(72);
                            botao.AddComponentParameter(73, "ChildContent", (RenderFragment)(texto =>
                                texto.AddContent(74, "Gerar Dashboard")));
                            botao.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    grade.CloseComponent();
                }));
                conteudo.CloseComponent();
            }));
            cartao.CloseComponent();
        }));
        builder.CloseComponent();

        // The results are drawn only when the report has at least one row. An empty list falls
        // through to the warning block below.
        if (relatorio != null && relatorio.Any())
        {
            // Four equal cards (3 of 12 columns on medium screens, 6 on small, 12 on extra small)
            // show total planned, expense, revenue and profit.
            builder.OpenComponent<MudGrid>(75);
            builder.AddComponentParameter(76, "Class", "mb-6");
            builder.AddComponentParameter(77, "ChildContent", (RenderFragment)(grade =>
            {
                grade.OpenComponent<MudItem>(78);
                grade.AddComponentParameter(79, "xs", 12);
                grade.AddComponentParameter(80, "sm", 6);
                grade.AddComponentParameter(81, "md", 3);
                grade.AddComponentParameter(82, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudPaper>(83);
                    item.AddComponentParameter(84, "Class", "pa-4 text-center");
                    item.AddComponentParameter(85, "Style", "border: 1px solid var(--mud-palette-secondary);");
                    item.AddComponentParameter(86, "ChildContent", (RenderFragment)(papel =>
                    {
                        papel.OpenComponent<MudText>(87);
                        papel.AddComponentParameter(88, "Typo", Typo.caption);
                        papel.AddComponentParameter(89, "Color", Color.Secondary);
                        papel.AddComponentParameter(90, "Style", "text-transform: uppercase;");
                        papel.AddComponentParameter(91, "ChildContent", (RenderFragment)(texto =>
                            texto.AddContent(92, "Total Planejado (EAP)")));
                        papel.CloseComponent();
                        papel.AddMarkupContent(93, "\n                ");
                        papel.OpenComponent<MudText>(94);
                        papel.AddComponentParameter(95, "Typo", Typo.h4);
                        papel.AddComponentParameter(96, "Style", "font-weight: bold;");
                        papel.AddComponentParameter(97, "ChildContent", (RenderFragment)(texto =>
                            texto.AddContent(98, ValorTotalPlanejado.ToString("C2", new CultureInfo("pt-BR")))));
                        papel.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grade.CloseComponent();
                grade.AddMarkupContent(99, "\n        ");

                grade.OpenComponent<MudItem>(100);
                grade.AddComponentParameter(101, "xs", 12);
                grade.AddComponentParameter(102, "sm", 6);
                grade.AddComponentParameter(103, "md", 3);
                grade.AddComponentParameter(104, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudPaper>(105);
                    item.AddComponentParameter(106, "Class", "pa-4 text-center");
                    item.AddComponentParameter(107, "Style", "border: 1px solid var(--mud-palette-error);");
                    item.AddComponentParameter(108, "ChildContent", (RenderFragment)(papel =>
                    {
                        papel.OpenComponent<MudText>(109);
                        papel.AddComponentParameter(110, "Typo", Typo.caption);
                        papel.AddComponentParameter(111, "Color", Color.Error);
                        papel.AddComponentParameter(112, "Style", "text-transform: uppercase;");
                        papel.AddComponentParameter(113, "ChildContent", (RenderFragment)(texto =>
                            texto.AddContent(114, "Despesa Realizada")));
                        papel.CloseComponent();
                        papel.AddMarkupContent(115, "\n                ");
                        papel.OpenComponent<MudText>(116);
                        papel.AddComponentParameter(117, "Typo", Typo.h4);
                        papel.AddComponentParameter(118, "Color", Color.Error);
                        papel.AddComponentParameter(119, "Style", "font-weight: bold;");
                        papel.AddComponentParameter(120, "ChildContent", (RenderFragment)(texto =>
                            texto.AddContent(121, ValorTotalDespesa.ToString("C2", new CultureInfo("pt-BR")))));
                        papel.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grade.CloseComponent();
                grade.AddMarkupContent(122, "\n        ");

                grade.OpenComponent<MudItem>(123);
                grade.AddComponentParameter(124, "xs", 12);
                grade.AddComponentParameter(125, "sm", 6);
                grade.AddComponentParameter(126, "md", 3);
                grade.AddComponentParameter(127, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudPaper>(128);
                    item.AddComponentParameter(129, "Class", "pa-4 text-center");
                    item.AddComponentParameter(130, "Style", "border: 1px solid var(--mud-palette-success);");
                    item.AddComponentParameter(131, "ChildContent", (RenderFragment)(papel =>
                    {
                        papel.OpenComponent<MudText>(132);
                        papel.AddComponentParameter(133, "Typo", Typo.caption);
                        papel.AddComponentParameter(134, "Color", Color.Success);
                        papel.AddComponentParameter(135, "Style", "text-transform: uppercase;");
                        papel.AddComponentParameter(136, "ChildContent", (RenderFragment)(texto =>
                            texto.AddContent(137, "Receita Realizada")));
                        papel.CloseComponent();
                        papel.AddMarkupContent(138, "\n                ");
                        papel.OpenComponent<MudText>(139);
                        papel.AddComponentParameter(140, "Typo", Typo.h4);
                        papel.AddComponentParameter(141, "Color", Color.Success);
                        papel.AddComponentParameter(142, "Style", "font-weight: bold;");
                        papel.AddComponentParameter(143, "ChildContent", (RenderFragment)(texto =>
                            texto.AddContent(144, ValorTotalReceita.ToString("C2", new CultureInfo("pt-BR")))));
                        papel.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grade.CloseComponent();
                grade.AddMarkupContent(145, "\n        ");

                grade.OpenComponent<MudItem>(146);
                grade.AddComponentParameter(147, "xs", 12);
                grade.AddComponentParameter(148, "sm", 6);
                grade.AddComponentParameter(149, "md", 3);
                grade.AddComponentParameter(150, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudPaper>(151);
                    item.AddComponentParameter(152, "Class", "pa-4 text-center");
                    // The profit card's background is chosen at render time: success when
                    // `LucroTotal` is zero or more, error when it is negative. Zero therefore
                    // shows as success.
                    item.AddComponentParameter(153, "Style",
                        "background-color: var(--mud-palette-" + (LucroTotal >= 0 ? "success" : "error") + "); color: white;");
                    item.AddComponentParameter(154, "ChildContent", (RenderFragment)(papel =>
                    {
                        papel.OpenComponent<MudText>(155);
                        papel.AddComponentParameter(156, "Typo", Typo.caption);
                        papel.AddComponentParameter(157, "Style", "color: rgba(255,255,255,0.8); text-transform: uppercase;");
                        papel.AddComponentParameter(158, "ChildContent", (RenderFragment)(texto =>
                            texto.AddMarkupContent(159, "Lucro / Prejuízo Real")));
                        papel.CloseComponent();
                        papel.AddMarkupContent(160, "\n                ");
                        papel.OpenComponent<MudText>(161);
                        papel.AddComponentParameter(162, "Typo", Typo.h4);
                        papel.AddComponentParameter(163, "Style", "font-weight: bold;");
                        papel.AddComponentParameter(164, "ChildContent", (RenderFragment)(texto =>
                            texto.AddContent(165, LucroTotal.ToString("C2", new CultureInfo("pt-BR")))));
                        papel.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grade.CloseComponent();
            }));
            builder.CloseComponent();

            // Daily statement card: a header with a day count, then a scrolling table of the rows
            // in the order the service returned them.
            builder.OpenComponent<MudCard>(166);
            builder.AddComponentParameter(167, "Elevation", 3);
            builder.AddComponentParameter(168, "Style", "border: 1px solid var(--mud-palette-primary);");
            builder.AddComponentParameter(169, "ChildContent", (RenderFragment)(cartao =>
            {
                cartao.OpenComponent<MudCardHeader>(170);
                cartao.AddComponentParameter(171, "Style", "background-color: var(--mud-palette-primary); color: white;");
                cartao.AddComponentParameter(172, "Class", "d-flex justify-space-between align-items-center");
                cartao.AddComponentParameter(173, "CardHeaderContent", (RenderFragment)(cabecalho =>
                {
                    cabecalho.OpenComponent<MudText>(174);
                    cabecalho.AddComponentParameter(175, "Typo", Typo.h6);
                    cabecalho.AddComponentParameter(176, "ChildContent", (RenderFragment)(texto =>
                        texto.AddMarkupContent(177, "<strong>Extrato Diário (Curva S)</strong>")));
                    cabecalho.CloseComponent();
                }));
                // The chip on the right of the header shows how many rows (days) the report holds.
                cartao.AddComponentParameter(178, "CardHeaderActions", (RenderFragment)(acoes =>
                {
                    acoes.OpenComponent<MudChip<string>>(179);
                    acoes.AddComponentParameter(180, "Color", (Color?)Color.Surface);
                    acoes.AddComponentParameter(181, "Variant", (Variant?)Variant.Outlined);
                    acoes.AddComponentParameter(182, "Size", (Size?)Size.Small);
                    acoes.AddComponentParameter(183, "Class", "mt-2");
                    acoes.AddComponentParameter(184, "ChildContent", (RenderFragment)(texto =>
                    {
                        // `relatorio` is read when the fragment runs. That happens only inside
                        // this non-empty branch, so it is not null there.
                        texto.AddContent(185, relatorio.Count);
                        texto.AddContent(186, " dias analisados");
                    }));
                    acoes.CloseComponent();
                }));
                cartao.CloseComponent();
                cartao.AddMarkupContent(187, "\n        ");

                cartao.OpenComponent<MudCardContent>(188);
                cartao.AddComponentParameter(189, "Class", "pa-0");
                cartao.AddComponentParameter(190, "ChildContent", (RenderFragment)(conteudo =>
                {
                    conteudo.OpenComponent<MudTable<ResultadoDiarioEVM>>(191);
                    // The table receives the same list instance that holds the report, one row per
                    // `ResultadoDiarioEVM`.
                    conteudo.AddComponentParameter(192, "Items", relatorio);
                    conteudo.AddComponentParameter(193, "Hover", true);
                    conteudo.AddComponentParameter(194, "Dense", true);
                    conteudo.AddComponentParameter(195, "Elevation", 0);
                    // A fixed 500px height with `FixedHeader` makes long reports scroll inside the
                    // card while the column titles stay visible.
                    conteudo.AddComponentParameter(196, "Height", "500px");
                    conteudo.AddComponentParameter(197, "FixedHeader", true);
                    // The row style comes from `EstiloLinhaHoje`, which highlights only the row
                    // whose date is today.
                    conteudo.AddComponentParameter(198, "RowStyleFunc", new Func<ResultadoDiarioEVM, int, string>(EstiloLinhaHoje));
                    conteudo.AddComponentParameter(199, "HeaderContent", (RenderFragment)(cabecalho =>
                    {
                        cabecalho.OpenComponent<MudTh>(200);
                        cabecalho.AddComponentParameter(201, "Style", "border-right: 1px solid var(--mud-palette-lines-default);");
                        cabecalho.AddComponentParameter(202, "ChildContent", (RenderFragment)(texto => texto.AddContent(203, "Data")));
                        cabecalho.CloseComponent();
                        cabecalho.AddMarkupContent(204, "\n                    ");

                        cabecalho.OpenComponent<MudTh>(205);
                        cabecalho.AddComponentParameter(206, "Style", "text-align: right; background-color: var(--mud-palette-background-grey);");
                        cabecalho.AddComponentParameter(207, "ChildContent", (RenderFragment)(texto => texto.AddContent(208, "Plan (Dia)")));
                        cabecalho.CloseComponent();
                        cabecalho.AddMarkupContent(209, "\n                    ");

                        cabecalho.OpenComponent<MudTh>(210);
                        cabecalho.AddComponentParameter(211, "Style", "text-align: right; background-color: var(--mud-palette-background-grey);");
                        cabecalho.AddComponentParameter(212, "ChildContent", (RenderFragment)(texto => texto.AddContent(213, "Despesa (Dia)")));
                        cabecalho.CloseComponent();
                        cabecalho.AddMarkupContent(214, "\n                    ");

                        cabecalho.OpenComponent<MudTh>(215);
                        cabecalho.AddComponentParameter(216, "Style", "text-align: right; background-color: var(--mud-palette-background-grey); border-right: 1px solid var(--mud-palette-lines-default);");
                        cabecalho.AddComponentParameter(217, "ChildContent", (RenderFragment)(texto => texto.AddContent(218, "Receita (Dia)")));
                        cabecalho.CloseComponent();
                        cabecalho.AddMarkupContent(219, "\n                    ");

                        cabecalho.OpenComponent<MudTh>(220);
                        cabecalho.AddComponentParameter(221, "Style", "text-align: right;");
                        cabecalho.AddComponentParameter(222, "ChildContent", (RenderFragment)(texto => texto.AddContent(223, "Acumulado Plan.")));
                        cabecalho.CloseComponent();
                        cabecalho.AddMarkupContent(224, "\n                    ");

                        cabecalho.OpenComponent<MudTh>(225);
                        cabecalho.AddComponentParameter(226, "Style", "text-align: right;");
                        cabecalho.AddComponentParameter(227, "ChildContent", (RenderFragment)(texto => texto.AddContent(228, "Acumulado Despesa")));
                        cabecalho.CloseComponent();
                        cabecalho.AddMarkupContent(229, "\n                    ");

                        cabecalho.OpenComponent<MudTh>(230);
                        cabecalho.AddComponentParameter(231, "Style", "text-align: right;");
                        cabecalho.AddComponentParameter(232, "ChildContent", (RenderFragment)(texto => texto.AddContent(233, "Acumulado Receita")));
                        cabecalho.CloseComponent();
                    }));
                    // `RowTemplate` is a `RenderFragment<T>`: for each row, MudTable calls it with
                    // the row as `context` and gets back a fragment that draws that row's cells.
                    conteudo.AddComponentParameter(234, "RowTemplate", (RenderFragment<ResultadoDiarioEVM>)(context => linha =>
                    {
                        // Compares only the date part with the local `DateTime.Today`, the same
                        // test `EstiloLinhaHoje` uses. The "(Hoje)" label and the highlight
                        // therefore always appear on the same row.
                        bool isHoje = context.Data.Date == DateTime.Today;

                        linha.OpenComponent<MudTd>(235);
                        linha.AddComponentParameter(236, "DataLabel", "Data");
                        linha.AddComponentParameter(237, "Style", "border-right: 1px solid var(--mud-palette-lines-default);");
                        linha.AddComponentParameter(238, "ChildContent", (RenderFragment)(celula =>
                        {
                            // A date such as 5 March 2024 is shown as "05/03/2024". A trailing
                            // space and "(Hoje)" are added, or an empty string on other days.
                            celula.AddContent(239, context.Data.ToString("dd/MM/yyyy"));
                            celula.AddContent(240, " ");
                            celula.AddContent(241, isHoje ? "(Hoje)" : "");
                        }));
                        linha.CloseComponent();
                        linha.AddMarkupContent(242, "\n                    \n                    ");

                        linha.OpenComponent<MudTd>(243);
                        linha.AddComponentParameter(244, "DataLabel", "Plan (Dia)");
                        linha.AddComponentParameter(245, "Style", "text-align: right;");
                        linha.AddComponentParameter(246, "ChildContent", (RenderFragment)(celula =>
                        {
                            celula.OpenComponent<MudText>(247);
                            celula.AddComponentParameter(248, "Color", Color.Default);
                            celula.AddComponentParameter(249, "ChildContent", (RenderFragment)(texto =>
                                texto.AddContent(250, context.PlanejadoDiario > 0 ? context.PlanejadoDiario.ToString("N2", new CultureInfo("pt-BR")) : "-")));
                            celula.CloseComponent();
                        }));
                        linha.CloseComponent();
                        linha.AddMarkupContent(251, "\n                    ");

                        linha.OpenComponent<MudTd>(252);
                        linha.AddComponentParameter(253, "DataLabel", "Despesa (Dia)");
                        linha.AddComponentParameter(254, "Style", "text-align: right;");
                        linha.AddComponentParameter(255, "ChildContent", (RenderFragment)(celula =>
                        {
                            celula.OpenComponent<MudText>(256);
                            celula.AddComponentParameter(257, "Color", Color.Error);
                            celula.AddComponentParameter(258, "ChildContent", (RenderFragment)(texto =>
                                texto.AddContent(259, context.DespesaRealizadaDiaria > 0 ? context.DespesaRealizadaDiaria.ToString("N2", new CultureInfo("pt-BR")) : "-")));
                            celula.CloseComponent();
                        }));
                        linha.CloseComponent();
                        linha.AddMarkupContent(260, "\n                    ");

                        linha.OpenComponent<MudTd>(261);
                        linha.AddComponentParameter(262, "DataLabel", "Receita (Dia)");
                        linha.AddComponentParameter(263, "Style", "text-align: right; border-right: 1px solid var(--mud-palette-lines-default);");
                        linha.AddComponentParameter(264, "ChildContent", (RenderFragment)(celula =>
                        {
                            celula.OpenComponent<MudText>(265);
                            celula.AddComponentParameter(266, "Color", Color.Success);
                            celula.AddComponentParameter(267, "ChildContent", (RenderFragment)(texto =>
                                texto.AddContent(268, context.ReceitaRealizadaDiaria > 0 ? context.ReceitaRealizadaDiaria.ToString("N2", new CultureInfo("pt-BR")) : "-")));
                            celula.CloseComponent();
                        }));
                        linha.CloseComponent();
                        linha.AddMarkupContent(269, "\n\n                    ");

                        linha.OpenComponent<MudTd>(270);
                        linha.AddComponentParameter(271, "DataLabel", "Acumulado Plan.");
                        linha.AddComponentParameter(272, "Style", "text-align: right; font-weight: bold;");
                        // Accumulated columns are always shown as numbers, including zero, with no
                        // dash substitution.
                        linha.AddComponentParameter(273, "ChildContent", (RenderFragment)(celula =>
                            celula.AddContent(274, context.PlanejadoAcumulado.ToString("N2", new CultureInfo("pt-BR")))));
                        linha.CloseComponent();
                        linha.AddMarkupContent(275, "\n                    ");

                        linha.OpenComponent<MudTd>(276);
                        linha.AddComponentParameter(277, "DataLabel", "Acumulado Despesa");
                        linha.AddComponentParameter(278, "Style", "text-align: right; font-weight: bold;");
                        linha.AddComponentParameter(279, "ChildContent", (RenderFragment)(celula =>
                        {
                            celula.OpenComponent<MudText>(280);
                            celula.AddComponentParameter(281, "Color", Color.Error);
                            celula.AddComponentParameter(282, "Style", "font-weight: bold;");
                            celula.AddComponentParameter(283, "ChildContent", (RenderFragment)(texto =>
                                texto.AddContent(284, context.DespesaRealizadaAcumulada.ToString("N2", new CultureInfo("pt-BR")))));
                            celula.CloseComponent();
                        }));
                        linha.CloseComponent();
                        linha.AddMarkupContent(285, "\n                    ");

                        linha.OpenComponent<MudTd>(286);
                        linha.AddComponentParameter(287, "DataLabel", "Acumulado Receita");
                        linha.AddComponentParameter(288, "Style", "text-align: right; font-weight: bold;");
                        linha.AddComponentParameter(289, "ChildContent", (RenderFragment)(celula =>
                        {
                            celula.OpenComponent<MudText>(290);
                            celula.AddComponentParameter(291, "Color", Color.Success);
                            celula.AddComponentParameter(292, "Style", "font-weight: bold;");
                            celula.AddComponentParameter(293, "ChildContent", (RenderFragment)(texto =>
                                texto.AddContent(294, context.ReceitaRealizadaAcumulada.ToString("N2", new CultureInfo("pt-BR")))));
                            celula.CloseComponent();
                        }));
                        linha.CloseComponent();
                    }));
                    conteudo.CloseComponent();
                }));
                cartao.CloseComponent();
            }));
            builder.CloseComponent();
            // The return ends rendering here, so the empty-result warning below is never drawn
            // next to a filled table.
            return;
        }

        // Reached only when the service returned an empty list and no load is running. A null
        // report, before any analysis, shows nothing here.
        if (relatorio != null && !relatorio.Any() && !isCarregando)
        {
            builder.OpenComponent<MudAlert>(295);
            builder.AddComponentParameter(296, "Severity", Severity.Warning);
            builder.AddComponentParameter(297, "Class", "mt-4");
            // The message points the user to the planning data (synchronised detailed tasks and
            // set dates) as the reason the report came back empty.
            builder.AddComponentParameter(298, "ChildContent", (RenderFragment)(alerta =>
                alerta.AddMarkupContent(299, "\n        Nenhum dado encontrado. Verifique se o planejamento possui tarefas analíticas sincronizadas e datas definidas.\n    ")));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Blazor re-renders after this await completes, which fills the select box with the loaded
    /// records.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        listaPlanejamentos = await PlanejamentoService.ObterAsync();
    }

    /// <summary>
    /// Row style callback for MudTable. The row index is not used. A row dated today gets the
    /// warning-hover background and bold text; every other row gets an empty style string.
    /// </summary>
    private string EstiloLinhaHoje(ResultadoDiarioEVM dia, int index)
    {
        if (dia.Data.Date == DateTime.Today)
        {
            return "background-color: var(--mud-palette-warning-hover); font-weight: bold;";
        }
        return "";
    }

    /// <summary>
    /// Request sequence: mark loading and render the spinner, pause briefly, fetch the report, then
    /// clear the flag and render again in `finally`, whether or not the call succeeded.
    /// </summary>
    private async Task GerarAnaliseAsync()
    {
        // Guards calls made while the placeholder is selected. The button is also disabled in that
        // state.
        if (planejamentoSelecionadoId == 0) return;

        // Setting the flag and calling `StateHasChanged` before any await lets the disabled,
        // spinning button be drawn as soon as the handler yields.
        isCarregando = true;
        StateHasChanged();

        // The 300 ms pause lets the spinner render before the service call starts, and keeps it
        // visible for at least that long even when the report returns quickly.
        await Task.Delay(300);

        // On success `relatorio` is replaced. On failure it keeps whatever it held before, so an
        // earlier report stays on screen under the error message.
        try
        {
            // A variável `relatorio` receberá o List<ResultadoDiarioEVM> do serviço
            relatorio = await AnaliseService.GerarAnaliseDiariaAsync(planejamentoSelecionadoId);
        }
        catch (Exception ex)
        {
            // The exception is caught and shown only as a snackbar with its message. It does not
            // propagate out of the click handler.
            Snackbar.Add($"Erro ao gerar análise: {ex.Message}", Severity.Error);
        }
        finally
        {
            // Runs after both success and failure, so the button always becomes usable again and
            // the final state is drawn.
            isCarregando = false;
            StateHasChanged();
        }
    }
}
