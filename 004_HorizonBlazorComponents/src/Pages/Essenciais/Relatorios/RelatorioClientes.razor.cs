/*
 * A role-restricted Blazor page that builds a MudBlazor filter form by hand in BuildRenderTree and
 * exports the matching client records as a PDF or CSV download. The five form controls write
 * directly into one shared FiltroRelatorio instance through their ValueChanged callbacks, and both
 * export buttons read that same instance when clicked. Each export handler queries the report
 * service again with all five filter values. If no rows come back, it shows a warning and stops;
 * otherwise it encodes the exported bytes as Base64 and passes them to a JavaScript function named
 * downloadFile.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Horizon.Application.Services.Essenciais.Relatorios;
using Microsoft.JSInterop;

namespace Horizon.Blazor.Components.Pages.Essenciais.Relatorios
{
    /// <summary>
    /// The comma-separated Roles list lets a user in either role open the page.
    /// </summary>
    [Authorize(Roles = "Essenciais.RelatorioClientes,Administrador")]
    [Route("/relatorioclientes")]
    public class RelatorioClientes : ComponentBase
    {
        [Inject] private IJSRuntime JS { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        [Inject] private ClienteRelatorioExportService ExportService { get; set; } = default!;
        [Inject] private ClienteRelatorioQueryService RelatorioService { get; set; } = default!;

        /// <summary>
        /// Created once per component instance and never replaced, so values typed into the form
        /// persist between exports until the page is left.
        /// </summary>
        private FiltroRelatorio filtro = new();

        private class FiltroRelatorio
        {
            public string? Codigo { get; set; }
            public string? Nome { get; set; }
            public string? CpfCnpj { get; set; }
            public string Tipo { get; set; } = "Todos";
            public string Status { get; set; } = "Todos";
        }

        /// <summary>
        /// Each sequence number is a fixed literal that Blazor uses to match nodes between renders.
        /// Keep them constant and increasing within each builder, and never compute them at
        /// runtime. Gaps such as 5 and 8 are allowed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Typo", Typo.h4);
            builder.AddAttribute(2, "Class", "mb-4");
            // The cast to RenderFragment gives the lambda a concrete delegate type so AddAttribute
            // receives it as the ChildContent parameter.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(4, "Relatório de Clientes")));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(6);
            builder.AddAttribute(7, "Class", "mb-4");
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(9);
            builder.AddAttribute(10, "Class", "pa-4");
            builder.AddAttribute(11, "Elevation", 3);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(papel =>
            {
                papel.OpenComponent<MudText>(13);
                papel.AddAttribute(14, "Typo", Typo.h6);
                papel.AddAttribute(15, "Class", "mb-4");
                papel.AddAttribute(16, "ChildContent", (RenderFragment)(texto => texto.AddContent(17, "Filtros")));
                papel.CloseComponent();

                papel.OpenComponent<MudGrid>(19);
                papel.AddAttribute(20, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(21);
                    // On MudGrid's 12-column layout, xs 12 gives each field a full row on narrow
                    // screens, and md sets how many of the 12 columns it spans on wider ones.
                    grid.AddAttribute(22, "xs", 12);
                    grid.AddAttribute(23, "md", 2);
                    grid.AddAttribute(24, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTextField<string>>(25);
                        item.AddAttribute(26, "Label", "Código");
                        item.AddAttribute(27, "Variant", Variant.Outlined);
                        item.AddAttribute(28, "Clearable", true);
                        // Value plus ValueChanged is the hand-written form of @bind-Value. Passing
                        // this as the callback receiver makes the component re-render after the
                        // new value is stored.
                        item.AddAttribute(29, "Value", filtro.Codigo);
                        item.AddAttribute(30, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.Codigo = valor));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(32);
                    grid.AddAttribute(33, "xs", 12);
                    grid.AddAttribute(34, "md", 4);
                    grid.AddAttribute(35, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTextField<string>>(36);
                        item.AddAttribute(37, "Label", "Nome/Razão Social");
                        item.AddAttribute(38, "Variant", Variant.Outlined);
                        item.AddAttribute(39, "Clearable", true);
                        item.AddAttribute(40, "Value", filtro.Nome);
                        item.AddAttribute(41, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.Nome = valor));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(43);
                    grid.AddAttribute(44, "xs", 12);
                    grid.AddAttribute(45, "md", 3);
                    grid.AddAttribute(46, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTextField<string>>(47);
                        item.AddAttribute(48, "Label", "CPF/CNPJ");
                        item.AddAttribute(49, "Variant", Variant.Outlined);
                        item.AddAttribute(50, "Clearable", true);
                        item.AddAttribute(51, "Value", filtro.CpfCnpj);
                        item.AddAttribute(52, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.CpfCnpj = valor));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(54);
                    grid.AddAttribute(55, "xs", 12);
                    grid.AddAttribute(56, "md", 2);
                    grid.AddAttribute(57, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudSelect<string>>(58);
                        item.AddAttribute(59, "Label", "Tipo");
                        item.AddAttribute(60, "Variant", Variant.Outlined);
                        item.AddAttribute(61, "Value", filtro.Tipo);
                        item.AddAttribute(62, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.Tipo = valor));
                        item.AddAttribute(63, "ChildContent", (RenderFragment)(opcoes =>
                        {
                            opcoes.OpenComponent<MudSelectItem<string>>(64);
                            opcoes.AddAttribute(65, "Value", "Todos");
                            opcoes.AddAttribute(66, "ChildContent", (RenderFragment)(opcao => opcao.AddContent(67, "Todos")));
                            opcoes.CloseComponent();

                            opcoes.OpenComponent<MudSelectItem<string>>(69);
                            opcoes.AddAttribute(70, "Value", "F");
                            opcoes.AddAttribute(71, "ChildContent", (RenderFragment)(opcao => opcao.AddContent(72, "Física")));
                            opcoes.CloseComponent();

                            opcoes.OpenComponent<MudSelectItem<string>>(74);
                            opcoes.AddAttribute(75, "Value", "J");
                            opcoes.AddAttribute(76, "ChildContent", (RenderFragment)(opcao => opcao.AddContent(77, "Jurídica")));
                            opcoes.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(79);
                    grid.AddAttribute(80, "xs", 12);
                    grid.AddAttribute(81, "md", 2);
                    grid.AddAttribute(82, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudSelect<string>>(83);
                        item.AddAttribute(84, "Label", "Status");
                        item.AddAttribute(85, "Variant", Variant.Outlined);
                        item.AddAttribute(86, "Value", filtro.Status);
                        item.AddAttribute(87, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.Status = valor));
                        item.AddAttribute(88, "ChildContent", (RenderFragment)(opcoes =>
                        {
                            opcoes.OpenComponent<MudSelectItem<string>>(89);
                            opcoes.AddAttribute(90, "Value", "Todos");
                            opcoes.AddAttribute(91, "ChildContent", (RenderFragment)(opcao => opcao.AddContent(92, "Todos")));
                            opcoes.CloseComponent();

                            opcoes.OpenComponent<MudSelectItem<string>>(94);
                            opcoes.AddAttribute(95, "Value", "Ativos");
                            opcoes.AddAttribute(96, "ChildContent", (RenderFragment)(opcao => opcao.AddContent(97, "Ativos")));
                            opcoes.CloseComponent();

                            opcoes.OpenComponent<MudSelectItem<string>>(99);
                            opcoes.AddAttribute(100, "Value", "Inativos");
                            opcoes.AddAttribute(101, "ChildContent", (RenderFragment)(opcao => opcao.AddContent(102, "Inativos")));
                            opcoes.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                papel.CloseComponent();

                // The plain div lays out the two buttons in a row with a gap and a top margin,
                // separating them from the grid above.
                papel.OpenElement(104, "div");
                papel.AddAttribute(105, "class", "mt-4 d-flex gap-2");

                papel.OpenComponent<MudButton>(106);
                papel.AddAttribute(107, "Variant", Variant.Filled);
                papel.AddAttribute(108, "Color", Color.Error);
                // Color only sets the button's style. The click is routed to GerarPdfAsync through
                // an EventCallback bound to this component, so the page re-renders when the
                // handler finishes.
                papel.AddAttribute(109, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarPdfAsync));
                papel.AddAttribute(110, "ChildContent", (RenderFragment)(botao => botao.AddContent(111, "Gerar PDF")));
                papel.CloseComponent();

                papel.OpenComponent<MudButton>(113);
                papel.AddAttribute(114, "Variant", Variant.Filled);
                papel.AddAttribute(115, "Color", Color.Success);
                papel.AddAttribute(116, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarCsvAsync));
                papel.AddAttribute(117, "ChildContent", (RenderFragment)(botao => botao.AddContent(118, "Gerar CSV")));
                papel.CloseComponent();

                papel.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs on every click of the PDF button, so each export reflects the filter values at that
        /// moment rather than a cached result.
        /// </summary>
        private async Task GerarPdfAsync()
        {
            // All five filter fields are passed as they stand: nulls for untouched text fields,
            // and the select strings described above.
            var data = await RelatorioService.ObterRelatorioClientesAsync(
                filtro.Codigo, 
                filtro.Nome, 
                filtro.CpfCnpj, 
                filtro.Tipo, 
                filtro.Status
            );

            // Returning early on an empty result means no empty file is generated or downloaded,
            // and only the warning is shown.
            if (!data.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            // The exporter turns the same query result into PDF bytes on the server side of the
            // component.
            var pdfBytes = ExportService.GerarPdf(data);
            // The content crosses to JavaScript as a Base64 string, which is about a third larger
            // than the raw bytes: for example, 300 KB of PDF becomes a 400 KB string.
            var base64 = Convert.ToBase64String(pdfBytes);

            // Requires a downloadFile function reachable from the page taking file name, MIME type
            // and Base64 content. If the call fails, the exception leaves the handler and the
            // success message below is skipped.
            await JS.InvokeVoidAsync("downloadFile", "Relatorio_Clientes.pdf", "application/pdf", base64);
            // Reached only after the JavaScript call has completed.
            Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        /// <summary>
        /// Same flow as GerarPdfAsync but with the CSV exporter, file name and MIME type, so a
        /// change to the filter set has to be made in both query calls.
        /// </summary>
        private async Task GerarCsvAsync()
        {
            var data = await RelatorioService.ObterRelatorioClientesAsync(
                filtro.Codigo, 
                filtro.Nome, 
                filtro.CpfCnpj, 
                filtro.Tipo, 
                filtro.Status
            );

            // The same empty-result guard as the PDF path, so neither export ever produces a file
            // with no rows.
            if (!data.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            var csvBytes = ExportService.GerarCsv(data);
            var base64 = Convert.ToBase64String(csvBytes);

            // Uses text/csv and a distinct file name, so a CSV and a PDF downloaded from this page
            // do not collide by name.
            await JS.InvokeVoidAsync("downloadFile", "Relatorio_Clientes_BI.csv", "text/csv", base64);
            Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }
    }
}
