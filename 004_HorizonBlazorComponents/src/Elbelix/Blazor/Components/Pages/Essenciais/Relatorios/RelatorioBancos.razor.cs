/*
 * Renders a bank report page with MudBlazor components built by hand in BuildRenderTree, and
 * exports the filtered data as a PDF or CSV download. The filter fields write straight into the
 * shared filtro object through ValueChanged callbacks, so each export reads whatever the user last
 * entered. Each export button sends the three filter values to the query service and stops with a
 * warning snackbar when nothing comes back. Otherwise it asks the export service for the file
 * bytes, Base64-encodes them and passes them to the JavaScript function downloadFile with a file
 * name and MIME type.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Horizon.Application.Services.Essenciais.Relatorios;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Essenciais.Relatorios;

/// <summary>
/// A comma-separated Roles list lets a user with any one of the listed roles open the page.
/// </summary>
[Authorize(Roles = "Essenciais.RelatorioBancos,Administrador")]
[Route("/relatoriobancos")]
public class RelatorioBancos : ComponentBase
{
    [Inject] private IJSRuntime JS { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private BancoRelatorioExportService ExportService { get; set; } = default!;
    [Inject] private BancoRelatorioQueryService RelatorioService { get; set; } = default!;

    /// <summary>
    /// A single instance lives as long as the component. The input callbacks change its properties,
    /// and both export handlers read them at click time.
    /// </summary>
    private FiltroRelatorio filtro = new();

    private class FiltroRelatorio
    {
        public string? Codigo { get; set; }
        public string? Nome { get; set; }
        public string Status { get; set; } = "Todos";
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can match frames between renders. Each
    /// nested fragment restarts at 0 because it is a separate sequence scope.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        // The cast is required because AddComponentParameter takes an object, and a bare lambda
        // has no type until it is converted.
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Relatório de Bancos")));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(6);
        builder.AddComponentParameter(7, "Class", "pa-4");
        builder.AddComponentParameter(8, "Elevation", 3);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderConteudo);
        builder.CloseComponent();
    }

    private void RenderConteudo(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h6);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Filtros")));
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(4);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)RenderFiltros);
        builder.CloseComponent();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "mt-4 d-flex gap-2");

        builder.OpenComponent<MudButton>(8);
        builder.AddComponentParameter(9, "Variant", Variant.Filled);
        builder.AddComponentParameter(10, "Color", Color.Error);
        // Creating the callback with this as receiver makes ComponentBase re-render after the
        // handler's task finishes.
        builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarPdfAsync));
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Gerar PDF")));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(13);
        builder.AddComponentParameter(14, "Variant", Variant.Filled);
        builder.AddComponentParameter(15, "Color", Color.Success);
        builder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarCsvAsync));
        builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Gerar CSV")));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderFiltros(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        // Full width on small screens. On medium and larger screens the widths 3 + 6 + 3 add up to
        // 12 and fill one row.
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", 3);
        builder.AddComponentParameter(3, "ChildContent", CampoTexto("Código", filtro.Codigo, valor => filtro.Codigo = valor));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(4);
        builder.AddComponentParameter(5, "xs", 12);
        builder.AddComponentParameter(6, "md", 6);
        builder.AddComponentParameter(7, "ChildContent", CampoTexto("Nome", filtro.Nome, valor => filtro.Nome = valor));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(8);
        builder.AddComponentParameter(9, "xs", 12);
        builder.AddComponentParameter(10, "md", 3);
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)RenderStatus);
        builder.CloseComponent();
    }

    /// <summary>
    /// The current value is captured when RenderFiltros runs, and the Action writes edits back into
    /// filtro. The re-render that follows the callback then shows the updated value.
    /// </summary>
    private RenderFragment CampoTexto(string label, string? valor, Action<string> alterar) => builder =>
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Label", label);
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "Clearable", true);
        builder.AddComponentParameter(4, "Value", valor);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, alterar));
        builder.CloseComponent();
    };

    private void RenderStatus(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<string>>(0);
        builder.AddComponentParameter(1, "Label", "Status");
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "Value", filtro.Status);
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.Status = valor));
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(b =>
        {
            OpcaoStatus(b, "Todos");
            OpcaoStatus(b, "Ativos");
            OpcaoStatus(b, "Inativos");
        }));
        builder.CloseComponent();
    }

    private static void OpcaoStatus(RenderTreeBuilder builder, string opcao)
    {
        builder.OpenComponent<MudSelectItem<string>>(0);
        // Every option is emitted from the same call site with sequence 0, so the key, the option
        // text, is what lets diffing tell the three items apart.
        builder.SetKey(opcao);
        builder.AddComponentParameter(1, "Value", opcao);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(b => b.AddContent(0, opcao)));
        builder.CloseComponent();
    }

    private async Task GerarPdfAsync()
    {
        // The filters go through unchanged: the text fields may be null if never edited, and
        // Status is one of the three option strings.
        var dados = await RelatorioService.ObterRelatorioBancosAsync(filtro.Codigo, filtro.Nome, filtro.Status);

        // An empty result shows only a warning. No file is built and no interop call is made.
        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var pdf = ExportService.GerarPdf(dados);
        // The bytes cross JS interop as a Base64 string. downloadFile takes the file name, the
        // MIME type and this string, in that order.
        var base64 = Convert.ToBase64String(pdf);

        await JS.InvokeVoidAsync("downloadFile", "Relatorio_Bancos.pdf", "application/pdf", base64);

        // Shown only after the interop call returns. An exception from the query, the export or
        // JavaScript skips this message.
        Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }

    private async Task GerarCsvAsync()
    {
        // Same path as the PDF export. Only the exporter method, the file name and the MIME type
        // differ.
        var dados = await RelatorioService.ObterRelatorioBancosAsync(filtro.Codigo, filtro.Nome, filtro.Status);

        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var csv = ExportService.GerarCsv(dados);
        var base64 = Convert.ToBase64String(csv);

        await JS.InvokeVoidAsync("downloadFile", "Relatorio_Bancos_BI.csv", "text/csv", base64);

        Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }
}
