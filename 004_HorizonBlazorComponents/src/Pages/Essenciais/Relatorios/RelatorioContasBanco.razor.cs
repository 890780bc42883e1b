/*
 * A Blazor page where an authorized user filters bank accounts and downloads the result as a PDF
 * or CSV file. The render tree is built by hand: a heading, a divider, and a paper panel that
 * holds a grid of filter inputs and two buttons. Every input writes straight into the shared
 * filtro object through its ValueChanged callback, so the export handlers always read the latest
 * values. Both handlers send the same five filter values to the query service and stop with a
 * warning when no rows come back. Otherwise they encode the exported bytes as base64 and pass them
 * to a JavaScript downloadFile function.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using Horizon.Application.Services.Essenciais.Relatorios;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using MudBlazor;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Blazor.Components.Pages.Essenciais.Relatorios;

/// <summary>
/// The roles are separated by commas, so a user in either role may open the page.
/// </summary>
[Authorize(Roles = "Essenciais.RelatorioContasBanco,Administrador")]
[Route("/relatoriocontasbanco")]
public class RelatorioContasBanco : ComponentBase
{
    [Inject] private IJSRuntime JS { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private ContaBancoRelatorioExportService ExportService { get; set; } = default!;
    [Inject] private ContaBancoRelatorioQueryService RelatorioService { get; set; } = default!;

    private class FiltroRelatorio
    {
        public string? NomeAgencia { get; set; }
        public string? Banco { get; set; }
        public string? Titularidade { get; set; }
        public string? NumeroConta { get; set; }
        public string? Status { get; set; } = "Todos";
    }

    /// <summary>
    /// One instance is shared by every field callback and both export handlers. Replacing it would
    /// detach the inputs that were already rendered until the next render.
    /// </summary>
    private FiltroRelatorio filtro = new();

    /// <summary>
    /// Sequence numbers restart at 0 inside each nested RenderFragment, because each lambda writes
    /// to its own builder scope. They only need to be unique and stable within one callback.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Relatório de Contas Bancárias")));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(6);
        builder.AddComponentParameter(7, "Class", "pa-4");
        builder.AddComponentParameter(8, "Elevation", 3);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudText>(0);
            paper.AddComponentParameter(1, "Typo", Typo.h6);
            paper.AddComponentParameter(2, "Class", "mb-4");
            paper.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Filtros")));
            paper.CloseComponent();

            paper.OpenComponent<MudGrid>(4);
            paper.AddComponentParameter(5, "ChildContent", (RenderFragment)(grid =>
            {
                // The md widths 3+3+2+2+2 add up to 12, so all five filters fit on one row at
                // medium size. Item's xs of 12 stacks them on small screens.
                grid.AddContent(0, Item(3, CampoTexto("Banco", filtro.Banco, valor => filtro.Banco = valor)));
                grid.AddContent(1, Item(3, CampoTexto("Titularidade", filtro.Titularidade, valor => filtro.Titularidade = valor)));
                grid.AddContent(2, Item(2, CampoTexto("Nome da Agência", filtro.NomeAgencia, valor => filtro.NomeAgencia = valor)));
                grid.AddContent(3, Item(2, CampoTexto("Nº da Conta", filtro.NumeroConta, valor => filtro.NumeroConta = valor)));
                grid.AddContent(4, Item(2, SelecaoStatus()));
            }));
            paper.CloseComponent();

            paper.OpenElement(6, "div");
            paper.AddAttribute(7, "class", "mt-4 d-flex gap-2");

            paper.OpenComponent<MudButton>(8);
            paper.AddComponentParameter(9, "Variant", Variant.Filled);
            paper.AddComponentParameter(10, "Color", Color.Error);
            // Passing this as the receiver makes the component re-render after the async handler
            // finishes, so the snackbar and filter state stay in step.
            paper.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarPdfAsync));
            paper.AddComponentParameter(12, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Gerar PDF")));
            paper.CloseComponent();

            paper.OpenComponent<MudButton>(13);
            paper.AddComponentParameter(14, "Variant", Variant.Filled);
            paper.AddComponentParameter(15, "Color", Color.Success);
            paper.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarCsvAsync));
            paper.AddComponentParameter(17, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Gerar CSV")));
            paper.CloseComponent();

            paper.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps any fragment in a grid cell that is full width on xs and md columns wide from medium
    /// screens up.
    /// </summary>
    private static RenderFragment Item(int md, RenderFragment conteudo) => b =>
    {
        b.OpenComponent<MudItem>(0);
        b.AddComponentParameter(1, "xs", 12);
        b.AddComponentParameter(2, "md", md);
        b.AddComponentParameter(3, "ChildContent", conteudo);
        b.CloseComponent();
    };

    /// <summary>
    /// valor is captured when the fragment is built, so the field shows the filtro value from the
    /// last render. The callback updates filtro, and the re-render it triggers feeds the new value
    /// back in.
    /// </summary>
    private RenderFragment CampoTexto(string label, string? valor, Action<string> atualizar) => b =>
    {
        b.OpenComponent<MudTextField<string>>(0);
        b.AddComponentParameter(1, "Label", label);
        b.AddComponentParameter(2, "Variant", Variant.Outlined);
        b.AddComponentParameter(3, "Clearable", true);
        b.AddComponentParameter(4, "Value", valor);
        b.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, atualizar));
        b.CloseComponent();
    };

    private RenderFragment SelecaoStatus() => b =>
    {
        b.OpenComponent<MudSelect<string>>(0);
        b.AddComponentParameter(1, "Label", "Status");
        b.AddComponentParameter(2, "Variant", Variant.Outlined);
        b.AddComponentParameter(3, "Value", filtro.Status);
        // Same two-way pattern as CampoTexto, but bound directly to filtro.Status.
        b.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.Status = valor));
        b.AddComponentParameter(5, "ChildContent", (RenderFragment)(itens =>
        {
            // Each string is both the stored value and the visible label, so exactly these texts
            // reach the query service.
            itens.AddContent(0, ItemStatus("Todos"));
            itens.AddContent(1, ItemStatus("Ativos"));
            itens.AddContent(2, ItemStatus("Inativos"));
        }));
        b.CloseComponent();
    };

    private static RenderFragment ItemStatus(string valor) => b =>
    {
        b.OpenComponent<MudSelectItem<string>>(0);
        b.AddComponentParameter(1, "Value", valor);
        b.AddComponentParameter(2, "ChildContent", (RenderFragment)(t => t.AddContent(0, valor)));
        b.CloseComponent();
    };

    private async Task GerarPdfAsync()
    {
        var dados = await RelatorioService.ObterRelatorioContasBancoAsync(
            filtro.NomeAgencia, filtro.Banco, filtro.Titularidade, filtro.NumeroConta, filtro.Status);

        // An empty result only shows a warning; no file is built or downloaded.
        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var pdfBytes = ExportService.GerarPdf(dados);
        // The PDF bytes go to the browser as a base64 string. downloadFile receives file name,
        // MIME type and data in that order.
        var base64 = Convert.ToBase64String(pdfBytes);

        // The success message appears only after the interop call returns. If it throws, the
        // exception propagates and no snackbar is shown.
        await JS.InvokeVoidAsync("downloadFile", "Relatorio_ContasBancarias.pdf", "application/pdf", base64);
        Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }

    private async Task GerarCsvAsync()
    {
        // Same query and argument order as the PDF path, so both exports cover the same rows for a
        // given filter.
        var dados = await RelatorioService.ObterRelatorioContasBancoAsync(
            filtro.NomeAgencia, filtro.Banco, filtro.Titularidade, filtro.NumeroConta, filtro.Status);

        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var csvBytes = ExportService.GerarCsv(dados);
        var base64 = Convert.ToBase64String(csvBytes);

        // The CSV uses its own file name and text/csv MIME type but goes through the same
        // downloadFile call.
        await JS.InvokeVoidAsync("downloadFile", "Relatorio_ContasBancarias_BI.csv", "text/csv", base64);
        Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }
}
