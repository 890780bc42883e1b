/*
 * Exports the planning report: each button handler queries the report service with the current
 * filter values and stops with a warning snackbar when no rows come back. Otherwise the export
 * service renders the rows as PDF or CSV bytes, which go Base64-encoded to the browser's
 * downloadFile function before a success snackbar. Both handlers share only the filter object.
 */
using Horizon.Application.Services.Projetos.Relatorios;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Projetos.Relatorios
{
    public partial class RelatorioPlanejamentos
    {
        [Inject]
        private IJSRuntime JS { get; set; } = default!;

        [Inject]
        private ISnackbar Snackbar { get; set; } = default!;

        [Inject]
        private PlanejamentoRelatorioExportService ExportService { get; set; } = default!;

        [Inject]
        private PlanejamentoRelatorioQueryService RelatorioService { get; set; } = default!;

        /// <summary>
        /// Both export methods read this one instance at click time, so the values it holds then
        /// are what gets queried. Nothing resets it after an export.
        /// </summary>
        private FiltroRelatorio filtro = new FiltroRelatorio();

        private async Task GerarPdfAsync()
        {
            var dados = await RelatorioService.ObterRelatorioPlanejamentosAsync(filtro.Codigo, filtro.Nome, filtro.Projeto);

            // An empty result returns before any export or interop call, so no empty file is
            // produced.
            if (!dados.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            byte[] pdfBytes = ExportService.GerarPdf(dados);
            // JS interop passes strings, so the bytes travel as Base64: every 3 bytes become 4
            // characters, making the payload about a third larger.
            string base64 = Convert.ToBase64String(pdfBytes);

            await JS.InvokeVoidAsync("downloadFile", "Relatorio_Planejamentos.pdf", "application/pdf", base64);
            Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        private async Task GerarCsvAsync()
        {
            var dados = await RelatorioService.ObterRelatorioPlanejamentosAsync(filtro.Codigo, filtro.Nome, filtro.Projeto);

            if (!dados.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            byte[] csvBytes = ExportService.GerarCsv(dados);
            string base64 = Convert.ToBase64String(csvBytes);

            // This differs from the PDF path only in exporter, file name and MIME type.
            await JS.InvokeVoidAsync("downloadFile", "Relatorio_Planejamentos_BI.csv", "text/csv", base64);
            Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        private class FiltroRelatorio
        {
            public string? Codigo { get; set; }
            public string? Nome { get; set; }
            public string? Projeto { get; set; }
        }
    }
}
