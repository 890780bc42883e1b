/*
 * Renders a report page where a user sets cash account filters and downloads the matching report
 * as a PDF or CSV file. BuildRenderTree draws a title, a divider and a panel; the panel content
 * draws the filter grid and two buttons. Each filter field reads from the shared filtro instance
 * and writes back into it through its ValueChanged callback. Each button runs an async handler
 * that queries RelatorioService with the current filter values and stops with a warning on an
 * empty result. Otherwise it builds the file bytes with ExportService, base64-encodes them and
 * calls the browser's downloadFile function.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Horizon.Application.Services.Essenciais.Relatorios;
using MudBlazor;
using Microsoft.JSInterop;

namespace Horizon.Blazor.Components.Pages.Essenciais.Relatorios
{
    /// <summary>
    /// A comma-separated Roles list admits a user who is in either role.
    /// </summary>
    [Authorize(Roles = "Essenciais.RelatorioContasCaixa,Administrador")]
    [Route("/relatoriocontascaixa")]
    public class RelatorioContasCaixa : ComponentBase
    {
        [Inject] private IJSRuntime JS { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        [Inject] private ContaCaixaRelatorioExportService ExportService { get; set; } = default!;
        [Inject] private ContaCaixaRelatorioQueryService RelatorioService { get; set; } = default!;

        /// <summary>
        /// Filter state that lasts across renders; every field callback writes into this one
        /// instance and both export handlers read it on click, so edits apply without a separate
        /// submit step.
        /// </summary>
        private FiltroRelatorio filtro = new();

        private class FiltroRelatorio
        {

            public string? NumeroConta { get; set; }
            public string? NomeConta { get; set; }
            public string? Titularidade { get; set; }
            public string Status { get; set; } = "Todos";
        }

        /// <summary>
        /// Sequence numbers are fixed literals that restart at 0 inside each child RenderFragment;
        /// the renderer's diff matches frames by them, so each call site must keep a constant
        /// number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(0, "Relatório de Contas Caixa")));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(4);
            builder.AddComponentParameter(5, "Class", "mb-4");
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(6);
            builder.AddComponentParameter(7, "Class", "pa-4");
            builder.AddComponentParameter(8, "Elevation", 3);
            // The method group is cast to RenderFragment, so the panel content is built only when
            // MudPaper renders its ChildContent.
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderizarConteudo);
            builder.CloseComponent();
        }

        private void RenderizarConteudo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h6);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Filtros")));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(4);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)RenderizarFiltros);
            builder.CloseComponent();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "mt-4 d-flex gap-2");
            // Each button gets its own outer number, 8 or 9, and AdicionarBotao wraps it in a
            // region, so both can number their inner frames from 0 without clashing.
            AdicionarBotao(builder, 8, Color.Error, "Gerar PDF", GerarPdfAsync);
            AdicionarBotao(builder, 9, Color.Success, "Gerar CSV", GerarCsvAsync);
            builder.CloseElement();
        }

        private void RenderizarFiltros(RenderTreeBuilder builder)
        {
            // The md widths 2, 4 and 4 plus the status item's 2 add up to the 12-column grid on
            // medium screens; xs 12 stacks every item on small screens.
            AdicionarCampoTexto(builder, 0, 2, "Nº da Conta", filtro.NumeroConta, valor => filtro.NumeroConta = valor);
            AdicionarCampoTexto(builder, 1, 4, "Nome da Conta", filtro.NomeConta, valor => filtro.NomeConta = valor);
            AdicionarCampoTexto(builder, 2, 4, "Titularidade", filtro.Titularidade, valor => filtro.Titularidade = valor);

            builder.OpenRegion(3);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", 2);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderizarSelecaoStatus);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void RenderizarSelecaoStatus(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSelect<string>>(0);
            builder.AddComponentParameter(1, "Label", "Status");
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Value", filtro.Status);
            // Writes the chosen option into filtro.Status, which the Value parameter reads back on
            // the next render; with this as receiver, the page re-renders after the change.
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.Status = valor));
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(itens =>
            {
                AdicionarOpcao(itens, 0, "Todos");
                AdicionarOpcao(itens, 1, "Ativos");
                AdicionarOpcao(itens, 2, "Inativos");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Static because it uses no instance state; the region lets each option number its frames
        /// from 0 while the caller passes 0, 1 and 2.
        /// </summary>
        private static void AdicionarOpcao(RenderTreeBuilder builder, int sequencia, string valor)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudSelectItem<string>>(0);
            builder.AddComponentParameter(1, "Value", valor);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, valor)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// valor is the value captured when the field renders and feeds the Value parameter;
        /// definir is the setter into filtro that runs on each change, after which the page
        /// re-renders.
        /// </summary>
        private void AdicionarCampoTexto(RenderTreeBuilder builder, int sequencia, int md, string label, string? valor, Action<string> definir)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", md);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(campo =>
            {
                campo.OpenComponent<MudTextField<string>>(0);
                campo.AddComponentParameter(1, "Label", label);
                campo.AddComponentParameter(2, "Variant", Variant.Outlined);
                campo.AddComponentParameter(3, "Clearable", true);
                campo.AddComponentParameter(4, "Value", valor);
                campo.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, definir));
                campo.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void AdicionarBotao(RenderTreeBuilder builder, int sequencia, Color cor, string texto, Func<Task> acao)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Variant", Variant.Filled);
            builder.AddComponentParameter(2, "Color", cor);
            // Wraps the parameterless async action as a MouseEventArgs callback; the click awaits
            // it, then re-renders the page.
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, acao));
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(conteudo => conteudo.AddContent(0, texto)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private async Task GerarPdfAsync()
        {
            var dados = await RelatorioService.ObterRelatorioContasCaixaAsync(filtro.NumeroConta, filtro.NomeConta, filtro.Titularidade, filtro.Status);

            // An empty result shows a warning and returns before export, so no empty file is
            // generated.
            if (!dados.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            var pdfBytes = ExportService.GerarPdf(dados);
            // The bytes are base64-encoded so they can pass to JavaScript as a string, along with
            // the file name and MIME type.
            var base64 = Convert.ToBase64String(pdfBytes);

            await JS.InvokeVoidAsync("downloadFile", "Relatorio_ContasCaixa.pdf", "application/pdf", base64);
            Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        /// <summary>
        /// Follows the same steps as GerarPdfAsync, with only the export method, file name and MIME
        /// type changed; both re-run the query on each click, so the file reflects the current
        /// filters.
        /// </summary>
        private async Task GerarCsvAsync()
        {

            var dados = await RelatorioService.ObterRelatorioContasCaixaAsync(filtro.NumeroConta, filtro.NomeConta, filtro.Titularidade, filtro.Status);

            if (!dados.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            var csvBytes = ExportService.GerarCsv(dados);
            var base64 = Convert.ToBase64String(csvBytes);

            await JS.InvokeVoidAsync("downloadFile", "Relatorio_ContasCaixa_BI.csv", "text/csv", base64);
            Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }
    }
}
