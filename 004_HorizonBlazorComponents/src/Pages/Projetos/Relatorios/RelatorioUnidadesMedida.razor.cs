/*
 * Exports the report that RelatorioService returns for the current filter as a PDF or CSV
 * download. Both handlers run the same query and stop with a warning snackbar when the result is
 * empty. Otherwise ExportService builds the file bytes, which go to the downloadFile script as
 * Base64 with a file name and MIME type, and a success snackbar follows.
 */
using Horizon.Application.Services.Projetos.Relatorios;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Projetos.Relatorios
{
    public partial class RelatorioUnidadesMedida
    {
        [Inject]
        private IJSRuntime JS { get; set; } = default!;

        [Inject]
        private ISnackbar Snackbar { get; set; } = default!;

        [Inject]
        private UnidadeMedidaRelatorioExportService ExportService { get; set; } = default!;

        [Inject]
        private UnidadeMedidaRelatorioQueryService RelatorioService { get; set; } = default!;

        /// <summary>
        /// Each handler reads this afresh on every call; the two text filters go to the query as
        /// they stand, null included.
        /// </summary>
        private FiltroRelatorio filtro = new FiltroRelatorio();

        private async Task GerarPdfAsync()
        {
            var dados = await RelatorioService.ObterRelatorioUnidadesMedidaAsync(filtro.Codigo, filtro.Descricao, filtro.Status);

            if (!dados.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            byte[] pdfBytes = ExportService.GerarPdf(dados);
            string base64 = Convert.ToBase64String(pdfBytes);

            // The success message waits for the script call to return; if that call throws, the
            // exception leaves the handler and no message appears.
            await JS.InvokeVoidAsync("downloadFile", "Relatorio_UnidadesMedida.pdf", "application/pdf", base64);
            Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        private async Task GerarCsvAsync()
        {
            var dados = await RelatorioService.ObterRelatorioUnidadesMedidaAsync(filtro.Codigo, filtro.Descricao, filtro.Status);

            if (!dados.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            byte[] csvBytes = ExportService.GerarCsv(dados);
            string base64 = Convert.ToBase64String(csvBytes);

            await JS.InvokeVoidAsync("downloadFile", "Relatorio_UnidadesMedida_BI.csv", "text/csv", base64);
            Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        private class FiltroRelatorio
        {
            public string? Codigo { get; set; }
            public string? Descricao { get; set; }
            public string Status { get; set; } = "Todos";
        }
    }
}
