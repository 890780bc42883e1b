/*
 * Renders a credit card report page where a user types text filters and picks a status, then
 * exports the matching records as a PDF or CSV download. BuildRenderTree lays out the header and a
 * paper panel. The panel's content method nests the filter grid and the two export buttons. Each
 * filter input writes back into the shared filtro object. Both export handlers read that object,
 * query the report service, Base64-encode the exported bytes and hand them to a JavaScript
 * download function.
 */
using Horizon.Application.Services.CartoesCredito.Relatorios;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.CartoesCredito.Relatorios
{
    /// <summary>
    /// The comma-separated roles are alternatives, so a user in either role may open the page.
    /// </summary>
    [Authorize(Roles = "CartoesCredito.RelatorioCartoes,Administrador")]
    [Route("/relatoriocartoescredito")]
    public class RelatorioCartoesCredito : ComponentBase
    {
        /// <summary>
        /// Used only to call the downloadFile script function with the generated file.
        /// </summary>
        [Inject] private IJSRuntime JS { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;

        // Injeção para os serviços do módulo Application
        [Inject] private CartaoCreditoRelatorioExportService ExportService { get; set; } = default!;
        [Inject] private CartaoCreditoRelatorioQueryService RelatorioService { get; set; } = default!;

        /// <summary>
        /// Single filter instance shared by the render methods and both export handlers. The inputs
        /// bind to it directly, so an export uses the values last committed by the inputs, with no
        /// separate search step.
        /// </summary>
        private FiltroRelatorio filtro = new();
        private class FiltroRelatorio
        {
            public string? Titularidade { get; set; }
            public string? Banco { get; set; }
            public string? ApelidoCartao { get; set; }
            public string? NumeroCartao { get; set; }
            public string Status { get; set; } = "Todos";
        }

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames across renders.
        /// Each nested RenderFragment starts its own numbering at 0, which is why numbers repeat in
        /// the other methods.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(titulo =>
                titulo.AddMarkupContent(4, "Relatório de Cartões de Crédito")));
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\n");

            builder.OpenComponent<MudDivider>(6);
            builder.AddComponentParameter(7, "Class", "mb-4");
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\n\n");

            builder.OpenComponent<MudPaper>(9);
            builder.AddComponentParameter(10, "Class", "pa-4");
            builder.AddComponentParameter(11, "Elevation", 3);
            builder.AddComponentParameter(12, "ChildContent", (RenderFragment)RenderizarConteudo);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the panel body: a heading, the filter grid and a flex row with the two export
        /// buttons. Creating the callbacks with this as receiver makes the component re-render once
        /// each export task completes.
        /// </summary>
        private void RenderizarConteudo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h6);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(4, "Filtros")));
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\n\n    ");

            builder.OpenComponent<MudGrid>(6);
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)RenderizarFiltros);
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\n\n    ");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "mt-4 d-flex gap-2");

            builder.OpenComponent<MudButton>(11);
            builder.AddComponentParameter(12, "Variant", Variant.Filled);
            builder.AddComponentParameter(13, "Color", Color.Error);
            builder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarPdfAsync));
            builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(texto =>
                texto.AddMarkupContent(16, "\n            Gerar PDF\n        ")));
            builder.CloseComponent();
            builder.AddMarkupContent(17, "\n        ");

            builder.OpenComponent<MudButton>(18);
            builder.AddComponentParameter(19, "Variant", Variant.Filled);
            builder.AddComponentParameter(20, "Color", Color.Success);
            builder.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarCsvAsync));
            builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(texto =>
                texto.AddMarkupContent(23, "\n            Gerar CSV\n        ")));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// On medium screens the cell widths 3+3+2+2+2 add up to the 12-column row. On extra-small
        /// screens each cell takes all 12 columns and they stack.
        /// </summary>
        private void RenderizarFiltros(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", 3);
            builder.AddComponentParameter(3, "ChildContent",
                CampoTexto("Titularidade", filtro.Titularidade, valor => filtro.Titularidade = valor));
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\n\n        ");

            builder.OpenComponent<MudItem>(5);
            builder.AddComponentParameter(6, "xs", 12);
            builder.AddComponentParameter(7, "md", 3);
            builder.AddComponentParameter(8, "ChildContent",
                CampoTexto("Banco", filtro.Banco, valor => filtro.Banco = valor));
            builder.CloseComponent();
            builder.AddMarkupContent(9, "\n\n        ");

            builder.OpenComponent<MudItem>(10);
            builder.AddComponentParameter(11, "xs", 12);
            builder.AddComponentParameter(12, "md", 2);
            builder.AddComponentParameter(13, "ChildContent",
                CampoTexto("Apelido do Cartão", filtro.ApelidoCartao, valor => filtro.ApelidoCartao = valor));
            builder.CloseComponent();
            builder.AddMarkupContent(14, "\n\n        ");

            builder.OpenComponent<MudItem>(15);
            builder.AddComponentParameter(16, "xs", 12);
            builder.AddComponentParameter(17, "md", 2);
            builder.AddComponentParameter(18, "ChildContent",
                CampoTexto("Final do Cartão", filtro.NumeroCartao, valor => filtro.NumeroCartao = valor, 4));
            builder.CloseComponent();
            builder.AddMarkupContent(19, "\n\n        ");

            builder.OpenComponent<MudItem>(20);
            builder.AddComponentParameter(21, "xs", 12);
            builder.AddComponentParameter(22, "md", 2);
            builder.AddComponentParameter(23, "ChildContent", (RenderFragment)RenderizarStatus);
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a fragment that captures the current valor when RenderizarFiltros runs, so a
        /// fresh one is built on each render. When maxLength is null, sequence 4 is skipped, which
        /// the diff accepts because sequence numbers only need to increase.
        /// </summary>
        private RenderFragment CampoTexto(string label, string? valor, Action<string> atualizar, int? maxLength = null) => builder =>
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Clearable", true);
            if (maxLength.HasValue)
            {
                builder.AddComponentParameter(4, "MaxLength", maxLength.Value);
            }
            builder.AddComponentParameter(5, "Value", valor);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, atualizar));
            builder.CloseComponent();
        };

        /// <summary>
        /// The explicit Value/ValueChanged pair binds the select to filtro.Status. Picking an
        /// option replaces the string both export handlers send to the service.
        /// </summary>
        private void RenderizarStatus(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSelect<string>>(0);
            builder.AddComponentParameter(1, "Label", "Status");
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Value", filtro.Status);
            builder.AddComponentParameter(4, "ValueChanged",
                EventCallback.Factory.Create<string>(this, valor => filtro.Status = valor));
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(itens =>
            {
                ItemStatus(itens, 6, "Todos");
                itens.AddMarkupContent(7, "\n                ");
                ItemStatus(itens, 8, "Ativos");
                itens.AddMarkupContent(9, "\n                ");
                ItemStatus(itens, 10, "Inativos");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// OpenRegion gives each call its own sequence space, so inner numbers 0 to 3 repeat safely
        /// across the three items while the caller's 6, 8 and 10 keep them apart.
        /// </summary>
        private static void ItemStatus(RenderTreeBuilder builder, int sequencia, string valor)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudSelectItem<string>>(0);
            builder.AddComponentParameter(1, "Value", valor);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto => texto.AddContent(3, valor)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private async Task GerarPdfAsync()
        {
            // Filters are passed in the order card number, status, bank, holder, nickname.
            var dadosCompletos = await RelatorioService.ObterRelatorioCartoesAsync(
                filtro.NumeroCartao, filtro.Status, filtro.Banco, filtro.Titularidade, filtro.ApelidoCartao);

            // An empty result only shows a warning and returns, so no empty PDF is built or
            // downloaded.
            if (!dadosCompletos.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            // Chamada limpa pro serviço
            byte[] pdfBytes = ExportService.GerarPdf(dadosCompletos);
            // The bytes travel to the downloadFile script as Base64 text, along with the file name
            // and MIME type.
            string base64 = Convert.ToBase64String(pdfBytes);
            await JS.InvokeVoidAsync("downloadFile", "Relatorio_CartoesCredito.pdf", "application/pdf", base64);
            Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        /// <summary>
        /// Same flow as GerarPdfAsync, but with the CSV generator, a text/csv type and another file
        /// name. The query is repeated here, so each export reflects the filters at the moment its
        /// button is clicked.
        /// </summary>
        private async Task GerarCsvAsync()
        {
            var dadosCompletos = await RelatorioService.ObterRelatorioCartoesAsync(
                filtro.NumeroCartao, filtro.Status, filtro.Banco, filtro.Titularidade, filtro.ApelidoCartao);

            if (!dadosCompletos.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            // Chamada limpa pro serviço
            byte[] csvBytes = ExportService.GerarCsv(dadosCompletos);
            string base64 = Convert.ToBase64String(csvBytes);
            await JS.InvokeVoidAsync("downloadFile", "Relatorio_CartoesCredito_BI.csv", "text/csv", base64);
            Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }
    }
}
