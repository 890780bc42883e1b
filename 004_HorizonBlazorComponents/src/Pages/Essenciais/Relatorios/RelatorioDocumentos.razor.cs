/*
 * Renders a document report page with filter fields and two buttons that export the matching
 * records as a PDF or a CSV download. The render tree is built by hand. BuildRenderTree lays out a
 * title, a divider and a panel, and RenderConteudo fills that panel. RenderConteudo hands the
 * filter grid to RenderFiltros and its static helpers. Each input writes into the shared filtro
 * object through its ValueChanged callback. Both export handlers read that same object to query
 * the report service, turn the result into bytes and pass them to the JavaScript function
 * "downloadFile" as base64.
 */
using Horizon.Application.Services.Essenciais.Relatorios;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Essenciais.Relatorios;

/// <summary>
/// Roles is a comma-separated list, so a user in either role can open the page.
/// </summary>
[Authorize(Roles = "Essenciais.RelatorioDocumentos,Administrador")]
[Route("/relatoriodocumentos")]
public class RelatorioDocumentos : ComponentBase
{
    private class FiltroRelatorio
    {
        public string? Codigo { get; set; }
        public string? Nome { get; set; }
        public string Status { get; set; } = "Todos";
    }

    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private DocumentoRelatorioExportService ExportService { get; set; } = null!;
    [Inject] private DocumentoRelatorioQueryService RelatorioService { get; set; } = null!;

    /// <summary>
    /// One instance is shared by the render callbacks and the export handlers, so an export uses
    /// whatever the inputs last wrote, with no separate submit step.
    /// </summary>
    private FiltroRelatorio filtro = new();

    /// <summary>
    /// Sequence numbers are constant literals, so Blazor's diffing can match each element to the
    /// same call site on every render; generating them at runtime would break that matching.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(titulo => titulo.AddMarkupContent(0, "Relatório de Documentos")));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(6);
        builder.AddComponentParameter(7, "Class", "pa-4");
        builder.AddComponentParameter(8, "Elevation", 3);
        // The method group becomes a RenderFragment, so RenderConteudo runs whenever MudPaper
        // renders its child content.
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderConteudo);
        builder.CloseComponent();
    }

    private void RenderConteudo(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h6);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Filtros")));
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(4);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)RenderFiltros);
        builder.CloseComponent();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "mt-4 d-flex gap-2");

        builder.OpenComponent<MudButton>(8);
        builder.AddComponentParameter(9, "Variant", Variant.Filled);
        builder.AddComponentParameter(10, "Color", Color.Error);
        // The callback is created with this as its receiver, so the component re-renders after the
        // async handler finishes.
        builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarPdfAsync));
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(botao => botao.AddMarkupContent(0, "Gerar PDF")));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(13);
        builder.AddComponentParameter(14, "Variant", Variant.Filled);
        builder.AddComponentParameter(15, "Color", Color.Success);
        builder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarCsvAsync));
        builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(botao => botao.AddMarkupContent(0, "Gerar CSV")));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderFiltros(RenderTreeBuilder builder)
    {
        // Each callback assigns the typed value into filtro, and the re-render that follows passes
        // the new value back as Value. Without the assignment, the field would be reset to the old
        // value.
        RenderItem(builder, 0, 3, item => RenderCampoTexto(item, "Código", filtro.Codigo,
            EventCallback.Factory.Create<string>(this, valor => filtro.Codigo = valor)));

        RenderItem(builder, 1, 6, item => RenderCampoTexto(item, "Nome", filtro.Nome,
            EventCallback.Factory.Create<string>(this, valor => filtro.Nome = valor)));

        // The md widths 3, 6 and 3 add up to the 12-column grid, so the three filters share one
        // row on medium screens; xs 12 stacks them on small screens.
        RenderItem(builder, 2, 3, item =>
        {
            item.OpenComponent<MudSelect<string>>(0);
            item.AddComponentParameter(1, "Label", "Status");
            item.AddComponentParameter(2, "Variant", Variant.Outlined);
            item.AddComponentParameter(3, "Value", filtro.Status);
            item.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.Status = valor));
            item.AddComponentParameter(5, "ChildContent", (RenderFragment)(opcoes =>
            {
                RenderOpcaoStatus(opcoes, 0, "Todos");
                RenderOpcaoStatus(opcoes, 1, "Ativos");
                RenderOpcaoStatus(opcoes, 2, "Inativos");
            }));
            item.CloseComponent();
        });
    }

    /// <summary>
    /// The region gives the sequence numbers inside it their own scope, so every item can start at
    /// 0; regiao tells sibling items apart.
    /// </summary>
    private static void RenderItem(RenderTreeBuilder builder, int regiao, int md, RenderFragment conteudo)
    {
        builder.OpenRegion(regiao);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", md);
        builder.AddComponentParameter(3, "ChildContent", conteudo);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void RenderCampoTexto(RenderTreeBuilder builder, string label, string? valor, EventCallback<string> valorAlterado)
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Label", label);
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "Clearable", true);
        builder.AddComponentParameter(4, "Value", valor);
        builder.AddComponentParameter(5, "ValueChanged", valorAlterado);
        builder.CloseComponent();
    }

    private static void RenderOpcaoStatus(RenderTreeBuilder builder, int regiao, string status)
    {
        builder.OpenRegion(regiao);
        builder.OpenComponent<MudSelectItem<string>>(0);
        builder.AddComponentParameter(1, "Value", status);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, status)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private async Task GerarPdfAsync()
    {
        // Codigo and Nome may be null here if the user never typed into those fields.
        var dados = await RelatorioService.ObterRelatorioDocumentosAsync(filtro.Codigo, filtro.Nome, filtro.Status);
        // An empty result ends with a warning before the export service is called, so no empty
        // file is downloaded.
        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var bytes = ExportService.GerarPdf(dados);
        // The file goes through JS interop as a base64 string, together with its file name and
        // MIME type.
        var base64 = Convert.ToBase64String(bytes);
        await JS.InvokeVoidAsync("downloadFile", "Relatorio_Documentos.pdf", "application/pdf", base64);
        Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }

    /// <summary>
    /// Follows the same steps as GerarPdfAsync, but uses GerarCsv, a different file name and the
    /// text/csv MIME type.
    /// </summary>
    private async Task GerarCsvAsync()
    {
        var dados = await RelatorioService.ObterRelatorioDocumentosAsync(filtro.Codigo, filtro.Nome, filtro.Status);
        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var bytes = ExportService.GerarCsv(dados);
        var base64 = Convert.ToBase64String(bytes);
        await JS.InvokeVoidAsync("downloadFile", "Relatorio_Documentos_BI.csv", "text/csv", base64);
        Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }
}
