/*
 * Renders, without Razor markup, a page where the user sets filters for a creditor report and
 * downloads the result as a PDF or CSV file. BuildRenderTree draws the heading and a paper panel,
 * and RenderConteudo fills that panel with a filter grid and two buttons. Each filter control
 * writes straight into the shared filtro instance through its ValueChanged callback. Each button
 * handler reads that same instance at click time, queries the report service, base64-encodes the
 * exported bytes and passes them to the browser function downloadFile. Both handlers stop with a
 * warning when the query returns no rows.
 */
using Horizon.Application.Services.Essenciais.Relatorios;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Essenciais.Relatorios
{
    /// <summary>
    /// The comma-separated list grants access to a user in either role.
    /// </summary>
    [Authorize(Roles = "Essenciais.RelatorioCredores,Administrador")]
    [Route("/relatoriocredores")]
    public class RelatorioCredores : ComponentBase
    {
        [Inject]
        private IJSRuntime JS { get; set; } = default!;

        [Inject]
        private ISnackbar Snackbar { get; set; } = default!;

        [Inject]
        private CredorRelatorioExportService ExportService { get; set; } = default!;

        [Inject]
        private CredorRelatorioQueryService RelatorioService { get; set; } = default!;

        /// <summary>
        /// Lives as long as the component, so filter values survive re-renders and are read by both
        /// export handlers at the moment of the click.
        /// </summary>
        private FiltroRelatorio filtro = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            // Sequence numbers inside a child RenderFragment form their own scope, which is why
            // the text starts again at 0.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Relatório de Credores")));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(4);
            builder.AddComponentParameter(5, "Class", "mb-4");
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(6);
            builder.AddComponentParameter(7, "Class", "pa-4");
            builder.AddComponentParameter(8, "Elevation", 3);
            // RenderConteudo runs again each time MudPaper renders its child content, so it always
            // reflects the current filtro values.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderConteudo);
            builder.CloseComponent();
        }

        private void RenderConteudo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h6);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Filtros")));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderFiltros);
            builder.CloseComponent();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "mt-4 d-flex gap-2");
            // Each button gets its own region sequence, 8 and 9, so RenderBotao can reuse 0–4
            // inside without clashing.
            RenderBotao(builder, 8, Color.Error, "Gerar PDF", GerarPdfAsync);
            RenderBotao(builder, 9, Color.Success, "Gerar CSV", GerarCsvAsync);
            builder.CloseElement();
        }

        private void RenderFiltros(RenderTreeBuilder builder)
        {
            // The third argument is the md column span within MudGrid's 12 columns; on xs every
            // item spans the full row.
            RenderItem(builder, 0, 2, RenderCampoTexto("Código", filtro.Codigo, v => filtro.Codigo = v));
            RenderItem(builder, 1, 4, RenderCampoTexto("Nome/Razão Social", filtro.Nome, v => filtro.Nome = v));
            RenderItem(builder, 2, 3, RenderCampoTexto("CPF/CNPJ", filtro.CpfCnpj, v => filtro.CpfCnpj = v));
            RenderItem(builder, 3, 2, RenderSelecao("Tipo", filtro.Tipo, v => filtro.Tipo = v,
                ("Todos", "Todos"), ("F", "Física"), ("J", "Jurídica")));
            RenderItem(builder, 4, 2, RenderSelecao("Status", filtro.Status, v => filtro.Status = v,
                ("Todos", "Todos"), ("Ativos", "Ativos"), ("Inativos", "Inativos")));
        }

        /// <summary>
        /// OpenRegion gives each item a separate sequence scope, so every call can reuse the inner
        /// numbers 0–3.
        /// </summary>
        private static void RenderItem(RenderTreeBuilder builder, int sequencia, int md, RenderFragment conteudo)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", md);
            builder.AddAttribute(3, "ChildContent", conteudo);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Captures valor when RenderFiltros runs. Because the callback's receiver is this
        /// component, after atribuir writes filtro the component re-renders and the new value comes
        /// back through Value.
        /// </summary>
        private RenderFragment RenderCampoTexto(string label, string? valor, Action<string> atribuir) => builder =>
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Clearable", true);
            builder.AddComponentParameter(4, "Value", valor);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, atribuir));
            builder.CloseComponent();
        };

        private RenderFragment RenderSelecao(string label, string valor, Action<string> atribuir, params (string Valor, string Texto)[] opcoes) => builder =>
        {
            builder.OpenComponent<MudSelect<string>>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Value", valor);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, atribuir));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(itens =>
            {
                foreach (var opcao in opcoes)
                {
                    itens.OpenComponent<MudSelectItem<string>>(0);
                    // Keying by Valor lets the diff match items by value; two options with the
                    // same Valor would be a duplicate key, which Blazor rejects.
                    itens.SetKey(opcao.Valor);
                    itens.AddComponentParameter(1, "Value", opcao.Valor);
                    itens.AddAttribute(2, "ChildContent", (RenderFragment)(t => t.AddContent(0, opcao.Texto)));
                    itens.CloseComponent();
                }
            }));
            builder.CloseComponent();
        };

        private void RenderBotao(RenderTreeBuilder builder, int sequencia, Color cor, string texto, Func<Task> acao)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Variant", Variant.Filled);
            builder.AddComponentParameter(2, "Color", cor);
            // The callback awaits the returned Task, so the page re-renders after the export
            // finishes, not when it starts.
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, acao));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(b => b.AddContent(0, texto)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private async Task GerarPdfAsync()
        {
            var dados = await RelatorioService.ObterRelatorioCredoresAsync(
                filtro.Codigo,
                filtro.Nome,
                filtro.CpfCnpj,
                filtro.Tipo,
                filtro.Status);

            // An empty result shows only a warning, so no file is generated or downloaded.
            if (!dados.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            var arquivo = ExportService.GerarPdf(dados);
            // The file content crosses JS interop as a base64 string, alongside the file name and
            // MIME type.
            string base64 = Convert.ToBase64String(arquivo);

            // The name "downloadFile" is resolved on the browser's window object.
            await JS.InvokeVoidAsync("downloadFile", "Relatorio_Credores.pdf", "application/pdf", base64);
            // Appears only after the interop call completes; if that call throws, no success
            // message is shown.
            Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        private async Task GerarCsvAsync()
        {
            // Follows the same flow as GerarPdfAsync and differs only in the exporter, file name
            // and MIME type.
            var dados = await RelatorioService.ObterRelatorioCredoresAsync(
                filtro.Codigo,
                filtro.Nome,
                filtro.CpfCnpj,
                filtro.Tipo,
                filtro.Status);

            if (!dados.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            var arquivo = ExportService.GerarCsv(dados);
            string base64 = Convert.ToBase64String(arquivo);

            await JS.InvokeVoidAsync("downloadFile", "Relatorio_Credores_BI.csv", "text/csv", base64);
            Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        private class FiltroRelatorio
        {
            public string? Codigo { get; set; }
            public string? Nome { get; set; }
            public string? CpfCnpj { get; set; }
            public string Tipo { get; set; } = "Todos";
            public string Status { get; set; } = "Todos";
        }
    }
}
