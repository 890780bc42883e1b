/*
 * Builds a report page by hand in BuildRenderTree. The page has a filter form for code, name,
 * CPF/CNPJ, type and status, and two buttons that export the matching titularidade records as PDF
 * or CSV. Every input writes straight into the single shared filtro object through its
 * ValueChanged callback. Each export handler reads the current filtro, queries RelatorioService,
 * and shows a warning snackbar and stops when nothing matches. Otherwise it asks ExportService for
 * the file bytes, base64-encodes them and calls the browser function "downloadFile" to start the
 * download.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Horizon.Application.Services.Essenciais.Relatorios;

namespace Horizon.Blazor.Components.Pages.Essenciais.Relatorios;

/// <summary>
/// The roles are comma-separated, so a user in either role can open the page.
/// </summary>
[Authorize(Roles = "Essenciais.RelatorioTitularidades,Administrador")]
[Route("/relatoriotitularidades")]
public class RelatorioTitularidades : ComponentBase
{
    [Inject] private IJSRuntime JS { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private TitularidadeRelatorioExportService ExportService { get; set; } = default!;
    [Inject] private TitularidadeRelatorioQueryService RelatorioService { get; set; } = default!;

    /// <summary>
    /// One mutable instance is shared by rendering and both export handlers. It is never reset, so
    /// filter values stay in place between exports and re-renders.
    /// </summary>
    private FiltroRelatorio filtro = new();

    /// <summary>
    /// Blazor diffs frames by sequence number, so each number must stay fixed for its position. The
    /// helper methods reserve fixed ranges. CampoTexto at 25 uses 25 to 30, so the next item can
    /// safely start at 32. OpcaoSelecao at 64 uses 64 to 67, so the next option starts at 69.
    /// Changing a helper's frame count means re-spacing these literals.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddMarkupContent(4, "Relatório de Titularidades")));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(6);
        builder.AddComponentParameter(7, "Class", "mb-4");
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(9);
        builder.AddComponentParameter(10, "Class", "pa-4");
        builder.AddComponentParameter(11, "Elevation", 3);
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudText>(13);
            paper.AddComponentParameter(14, "Typo", Typo.h6);
            paper.AddComponentParameter(15, "Class", "mb-4");
            paper.AddComponentParameter(16, "ChildContent", (RenderFragment)(b => b.AddContent(17, "Filtros")));
            paper.CloseComponent();

            paper.OpenComponent<MudGrid>(19);
            paper.AddComponentParameter(20, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(21);
                grid.AddComponentParameter(22, "xs", 12);
                grid.AddComponentParameter(23, "md", 2);
                // The lambda assigns the typed text into filtro.Codigo. The current value is read
                // back on every render, which keeps the field and the filter in sync.
                grid.AddComponentParameter(24, "ChildContent", (RenderFragment)(item =>
                    CampoTexto(item, 25, "Código", filtro.Codigo, v => filtro.Codigo = v)));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(32);
                grid.AddComponentParameter(33, "xs", 12);
                grid.AddComponentParameter(34, "md", 4);
                grid.AddComponentParameter(35, "ChildContent", (RenderFragment)(item =>
                    CampoTexto(item, 36, "Nome", filtro.Nome, v => filtro.Nome = v)));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(43);
                grid.AddComponentParameter(44, "xs", 12);
                grid.AddComponentParameter(45, "md", 3);
                grid.AddComponentParameter(46, "ChildContent", (RenderFragment)(item =>
                    CampoTexto(item, 47, "CPF/CNPJ", filtro.CpfCnpj, v => filtro.CpfCnpj = v)));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(54);
                grid.AddComponentParameter(55, "xs", 12);
                grid.AddComponentParameter(56, "md", 1);
                grid.AddComponentParameter(57, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudSelect<string>>(58);
                    item.AddComponentParameter(59, "Label", "Tipo");
                    item.AddComponentParameter(60, "Variant", Variant.Outlined);
                    item.AddComponentParameter(61, "Value", filtro.Tipo);
                    // Creating the callback with this as receiver makes the component re-render
                    // after the selection changes, so Value then shows the new filtro.Tipo.
                    item.AddComponentParameter(62, "ValueChanged", EventCallback.Factory.Create<string>(this, v => filtro.Tipo = v));
                    item.AddComponentParameter(63, "ChildContent", (RenderFragment)(select =>
                    {
                        // The first argument is the value stored in filtro.Tipo and passed
                        // unchanged to the query. The second is only display text, so picking
                        // "Física" stores "F".
                        OpcaoSelecao(select, 64, "Todos", "Todos");
                        OpcaoSelecao(select, 69, "F", "Física");
                        OpcaoSelecao(select, 74, "J", "Jurídica");
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(79);
                grid.AddComponentParameter(80, "xs", 12);
                grid.AddComponentParameter(81, "md", 2);
                grid.AddComponentParameter(82, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudSelect<string>>(83);
                    item.AddComponentParameter(84, "Label", "Status");
                    item.AddComponentParameter(85, "Variant", Variant.Outlined);
                    item.AddComponentParameter(86, "Value", filtro.Status);
                    item.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<string>(this, v => filtro.Status = v));
                    item.AddComponentParameter(88, "ChildContent", (RenderFragment)(select =>
                    {
                        OpcaoSelecao(select, 89, "Todos", "Todos");
                        OpcaoSelecao(select, 94, "Ativos", "Ativos");
                        OpcaoSelecao(select, 99, "Inativos", "Inativos");
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            paper.CloseComponent();

            // A plain div groups the two buttons in a flex row with spacing.
            paper.OpenElement(104, "div");
            paper.AddAttribute(105, "class", "mt-4 d-flex gap-2");

            paper.OpenComponent<MudButton>(106);
            paper.AddComponentParameter(107, "Variant", Variant.Filled);
            paper.AddComponentParameter(108, "Color", Color.Error);
            // The handler takes no arguments, so the factory drops the MouseEventArgs. The task is
            // awaited by Blazor, and the component re-renders when it finishes.
            paper.AddComponentParameter(109, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarPdfAsync));
            paper.AddComponentParameter(110, "ChildContent", (RenderFragment)(b => b.AddMarkupContent(111, "Gerar PDF")));
            paper.CloseComponent();

            paper.OpenComponent<MudButton>(113);
            paper.AddComponentParameter(114, "Variant", Variant.Filled);
            paper.AddComponentParameter(115, "Color", Color.Success);
            paper.AddComponentParameter(116, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarCsvAsync));
            paper.AddComponentParameter(117, "ChildContent", (RenderFragment)(b => b.AddMarkupContent(118, "Gerar CSV")));
            paper.CloseComponent();

            paper.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits one outlined, clearable text field that takes six sequence numbers, from sequencia to
    /// sequencia + 5. The alterar delegate receives each new value and decides which filter
    /// property it updates.
    /// </summary>
    private void CampoTexto(RenderTreeBuilder builder, int sequencia, string label, string? valor, Action<string> alterar)
    {
        builder.OpenComponent<MudTextField<string>>(sequencia);
        builder.AddComponentParameter(sequencia + 1, "Label", label);
        builder.AddComponentParameter(sequencia + 2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(sequencia + 3, "Clearable", true);
        builder.AddComponentParameter(sequencia + 4, "Value", valor);
        builder.AddComponentParameter(sequencia + 5, "ValueChanged", EventCallback.Factory.Create<string>(this, alterar));
        builder.CloseComponent();
    }

    /// <summary>
    /// Static because it reads no instance state. The label text is captured by the nested
    /// fragment, and sequencia + 3 numbers the content frame inside that child fragment.
    /// </summary>
    private static void OpcaoSelecao(RenderTreeBuilder builder, int sequencia, string valor, string texto)
    {
        builder.OpenComponent<MudSelectItem<string>>(sequencia);
        builder.AddComponentParameter(sequencia + 1, "Value", valor);
        builder.AddComponentParameter(sequencia + 2, "ChildContent", (RenderFragment)(b => b.AddContent(sequencia + 3, texto)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Re-queries with the current filter values on every click, so the PDF reflects whatever is on
    /// screen at that moment, not an earlier search.
    /// </summary>
    private async Task GerarPdfAsync()
    {
        var titularidades = await RelatorioService.ObterRelatorioTitularidadesAsync(
            filtro.Codigo, filtro.Nome, filtro.CpfCnpj, filtro.Tipo, filtro.Status);

        // An empty result ends here, before any export or download call, with only the warning
        // snackbar shown.
        if (!titularidades.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var fileBytes = ExportService.GerarPdf(titularidades);
        // The bytes travel to JavaScript as a base64 string, which is about a third larger. For
        // example, 3 bytes become 4 characters.
        var base64 = Convert.ToBase64String(fileBytes);
        // The page's JavaScript must define downloadFile taking the file name, MIME type and
        // base64 data in that order. The file name is fixed, so repeated downloads get the same
        // name.
        await JS.InvokeVoidAsync("downloadFile", "Relatorio_Titularidades.pdf", "application/pdf", base64);
        // The success message is added only after the interop call returns.
        Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }

    /// <summary>
    /// Follows the same flow as GerarPdfAsync. Only the export method, file name and MIME type
    /// differ.
    /// </summary>
    private async Task GerarCsvAsync()
    {
        var titularidades = await RelatorioService.ObterRelatorioTitularidadesAsync(
            filtro.Codigo, filtro.Nome, filtro.CpfCnpj, filtro.Tipo, filtro.Status);

        if (!titularidades.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var fileBytes = ExportService.GerarCsv(titularidades);
        var base64 = Convert.ToBase64String(fileBytes);
        await JS.InvokeVoidAsync("downloadFile", "Relatorio_Titularidades_BI.csv", "text/csv", base64);
        Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }

    // Filtro
    private class FiltroRelatorio
    {
        /// <summary>
        /// The text filters start as null and hold whatever the text fields last reported.
        /// </summary>
        public string? Codigo { get; set; }
        public string? Nome { get; set; }
        public string? CpfCnpj { get; set; }
        /// <summary>
        /// Defaults to a non-null value that equals an option value, so the select has a matching
        /// item on first render.
        /// </summary>
        public string Tipo { get; set; } = "Todos"; // Todos, F, J
        public string Status { get; set; } = "Todos"; // Todos, Inativos, Ativos
    }
}
