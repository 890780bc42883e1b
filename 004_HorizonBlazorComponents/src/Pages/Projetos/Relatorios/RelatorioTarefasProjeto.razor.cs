/*
 * Builds the task report as a PDF or CSV file and sends it to the browser as a download. Both
 * export methods follow the same path. They query the report service with the four filter fields,
 * and stop with a warning if nothing comes back. Otherwise they build the file bytes with the
 * export service, encode them as Base64 and call the JavaScript function "downloadFile" with a
 * file name and MIME type. The filter object is the only state, and each method reads its current
 * values.
 */
using Horizon.Application.Services.Projetos.Relatorios;
using Horizon.Domain.Entities.Projetos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Horizon.Blazor.Components.Pages.Projetos.Relatorios
{
    [Authorize(Roles = "Projetos.RelatorioTarefas,Administrador")]
    [Route("/relatoriotarefasprojeto")]
    public partial class RelatorioTarefasProjeto : ComponentBase
    {
        // Injeção de Dependências
        [Inject] private TarefaProjetoRelatorioQueryService RelatorioService { get; set; } = default!;
        [Inject] private TarefaProjetoRelatorioExportService ExportService { get; set; } = default!;
        [Inject] private IJSRuntime JS { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;

        // Filtros do Relatório (ViewModel local)
        private FiltroRelatorio filtro = new();
        private class FiltroRelatorio
        {
            public string? ProjetoNome { get; set; }
            public string? Mascara { get; set; }
            public string? Descricao { get; set; }
            public string Tipo { get; set; } = "Todos";
        }

        
        private async Task GerarPdfAsync()
        {
            var registros = await RelatorioService.ObterRelatorioTarefasAsync(
                filtro.ProjetoNome, filtro.Mascara, filtro.Descricao, filtro.Tipo);

            // An empty result shows a warning and returns before any bytes are built or JavaScript
            // is called, so no empty file is produced.
            if (!registros.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            // Gera os bytes do PDF na memória
            var bytes = ExportService.GerarPdf(registros);
            // Bytes cross the interop call as Base64 text, where every 3 bytes become 4
            // characters.
            var base64 = Convert.ToBase64String(bytes);

            // Chama a função do JS passando os dados do arquivo
            await JS.InvokeVoidAsync("downloadFile", "Relatorio_EAP_Tarefas.pdf", "application/pdf", base64);
            // Shown only after the interop call returns without throwing.
            Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        private async Task GerarCsvAsync()
        {
            var registros = await RelatorioService.ObterRelatorioTarefasAsync(
                filtro.ProjetoNome, filtro.Mascara, filtro.Descricao, filtro.Tipo);

            if (!registros.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            var bytes = ExportService.GerarCsv(registros);
            var base64 = Convert.ToBase64String(bytes);

            // Same path as the PDF export; only the file name and the "text/csv" MIME type differ.
            await JS.InvokeVoidAsync("downloadFile", "Relatorio_EAP_Tarefas_BI.csv", "text/csv", base64);
            Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }
    }
}
