/*
 * Backs a Blazor report page that queries financial association records by four filter values and
 * exports them as a PDF or CSV download. Both export handlers run the same query with the shared
 * filter. If nothing comes back, they warn through a snackbar and stop. Otherwise they build file
 * bytes with the export service, base64-encode them and pass them to a JavaScript downloadFile
 * function with a file name and MIME type.
 */
using Horizon.Application.Services.Projetos.Relatorios;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Projetos.Relatorios;

public partial class RelatorioAssociacaoFinanceira : ComponentBase
{
    [Inject] private IJSRuntime JS { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private AssociacaoFinanceiraRelatorioExportService ExportService { get; set; } = default!;
    [Inject] private AssociacaoFinanceiraRelatorioQueryService RelatorioService { get; set; } = default!;

    /// <summary>
    /// One filter instance is shared by both exports, so the values it holds when an export runs
    /// are the ones queried.
    /// </summary>
    private FiltroRelatorio filtro = new();

    private class FiltroRelatorio
    {
        public string? ProjetoNome { get; set; }
        public string? Mascara { get; set; }
        public string? CredorClienteNome { get; set; }
        public string Tipo { get; set; } = "Todos";
    }

    private async Task GerarPdfAsync()
    {
        var dados = await RelatorioService.ObterRelatorioAssociacoesAsync(filtro.ProjetoNome, filtro.Mascara, filtro.CredorClienteNome, filtro.Tipo);
        // An empty result returns before any file is built, so no download is triggered.
        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var pdfBytes = ExportService.GerarPdf(dados);
        // The bytes reach the browser as a base64 string, which downloadFile receives as its third
        // argument.
        var base64 = Convert.ToBase64String(pdfBytes);

        await JS.InvokeVoidAsync("downloadFile", "Relatorio_AssociacaoFinanceira.pdf", "application/pdf", base64);
        Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }

    private async Task GerarCsvAsync()
    {
        // Same query and filter as the PDF path; only the generator, file name and MIME type
        // differ.
        var dados = await RelatorioService.ObterRelatorioAssociacoesAsync(filtro.ProjetoNome, filtro.Mascara, filtro.CredorClienteNome, filtro.Tipo);
        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var csvBytes = ExportService.GerarCsv(dados);
        var base64 = Convert.ToBase64String(csvBytes);

        await JS.InvokeVoidAsync("downloadFile", "Relatorio_AssociacaoFinanceira_BI.csv", "text/csv", base64);
        Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }
}
