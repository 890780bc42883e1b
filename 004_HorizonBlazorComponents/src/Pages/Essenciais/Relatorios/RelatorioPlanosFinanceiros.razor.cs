/*
 * Builds the financial plans report as a downloadable PDF or CSV for users holding either listed
 * role. Both handlers pass the same filter object to the query service. Each stops with a warning
 * when no rows come back. Otherwise it turns the rows into file bytes with the export service and
 * base64-encodes them. It then has the JavaScript function downloadFile deliver the file under a
 * fixed name and MIME type.
 */
using Horizon.Application.Services.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Essenciais.Relatorios
{
    [Authorize(Roles = "Essenciais.RelatorioPlanosFinanceiros,Administrador")]
    public partial class RelatorioPlanosFinanceiros
    {
        [Inject]
        private IJSRuntime JS { get; set; } = default!;

        [Inject]
        private ISnackbar Snackbar { get; set; } = default!;

        [Inject]
        private PlanoFinanceiroRelatorioExportService ExportService { get; set; } = default!;

        [Inject]
        private PlanoFinanceiroRelatorioQueryService RelatorioService { get; set; } = default!;

        private class FiltroRelatorio
        {
            public string? Codigo { get; set; }
            public string? Descricao { get; set; }
            public string? Tipo { get; set; } = "Todos";    // S = Sintetica, A = Analitica, Todos
            public string? Status { get; set; } = "Todos";  // Ativos, Inativos, Todos
        }

        /// <summary>
        /// One instance lives for the component's lifetime, so both exports use whatever values it
        /// holds when clicked.
        /// </summary>
        private FiltroRelatorio filtro = new FiltroRelatorio();

        private async Task GerarPdfAsync()
        {
            var dados = await RelatorioService.ObterRelatorioPlanosFinanceirosAsync(filtro.Codigo, filtro.Descricao, filtro.Tipo, filtro.Status);

            // An empty result returns here, so no file is built and no JavaScript call is made.
            if (!dados.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            var pdfBytes = ExportService.GerarPdf(dados);
            var base64 = Convert.ToBase64String(pdfBytes);
            // Arguments go in the order file name, MIME type, base64 payload; the success message
            // runs only if this call completes without throwing.
            await JS.InvokeVoidAsync("downloadFile", "Relatorio_PlanoFinanceiro.pdf", "application/pdf", base64);
            Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        private async Task GerarCsvAsync()
        {
            var dados = await RelatorioService.ObterRelatorioPlanosFinanceirosAsync(filtro.Codigo, filtro.Descricao, filtro.Tipo, filtro.Status);

            if (!dados.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            // Same path as the PDF export, differing only in export method, file name and MIME
            // type.
            var csvBytes = ExportService.GerarCsv(dados);
            var base64 = Convert.ToBase64String(csvBytes);
            await JS.InvokeVoidAsync("downloadFile", "Relatorio_PlanoFinanceiro_BI.csv", "text/csv", base64);
            Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }
    }
}
