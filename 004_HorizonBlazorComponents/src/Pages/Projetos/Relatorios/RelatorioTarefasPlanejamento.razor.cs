/*
 * Builds a planned-tasks report and sends it to the browser as a PDF or CSV download. Both export
 * methods query the report service with the same three filter values and stop with a warning when
 * nothing matches. Otherwise the export service turns the rows into bytes, which are
 * Base64-encoded and passed to the JavaScript downloadFile function with a file name and MIME
 * type.
 */
using Horizon.Application.Services.Projetos.Relatorios;
using Horizon.Domain.Entities.Projetos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Projetos.Relatorios;

[Authorize(Roles = "Projetos.RelatorioTarefasPlanejadas,Administrador")]
public partial class RelatorioTarefasPlanejamento
{
    [Inject]
    private IJSRuntime JS { get; set; } = default!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;

    [Inject]
    private TarefaPlanejamentoRelatorioExportService ExportService { get; set; } = default!;

    [Inject]
    private TarefaPlanejamentoRelatorioQueryService RelatorioService { get; set; } = default!;

    /// <summary>
    /// Both exports share this one instance and use whatever values it holds when called; null
    /// fields are passed on unchanged.
    /// </summary>
    private FiltroRelatorio filtro = new();

    private class FiltroRelatorio
    {
        public string? PlanejamentoNome { get; set; }
        public string? Mascara { get; set; }
        public string? Descricao { get; set; }
    }

    private async Task GerarPdfAsync()
    {
        var dados = await RelatorioService.ObterRelatorioTarefasPlanejamentoAsync(
            filtro.PlanejamentoNome,
            filtro.Mascara,
            filtro.Descricao
        );

        // An empty result returns here, so no file is built or sent.
        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var pdf = ExportService.GerarPdf(dados);
        // The bytes go through JS interop as a Base64 string.
        var base64 = Convert.ToBase64String(pdf);

        await JS.InvokeVoidAsync(
            "downloadFile",
            "Relatorio_TarefasPlanejadas.pdf",
            "application/pdf",
            base64
        );

        // If the interop call throws, this success notice is skipped.
        Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }

    private async Task GerarCsvAsync()
    {
        var dados = await RelatorioService.ObterRelatorioTarefasPlanejamentoAsync(
            filtro.PlanejamentoNome,
            filtro.Mascara,
            filtro.Descricao
        );

        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var csv = ExportService.GerarCsv(dados);
        // The steps match the PDF export; only the generator, file name and text/csv type differ.
        var base64 = Convert.ToBase64String(csv);

        await JS.InvokeVoidAsync(
            "downloadFile",
            "Relatorio_TarefasPlanejadas_BI.csv",
            "text/csv",
            base64
        );

        Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }
}
