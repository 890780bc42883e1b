/*
 * Builds by hand, through RenderTreeBuilder calls, a page titled "Relatório de Títulos Pagos
 * (Baixas)" whose filter panel gathers lookup picks, a settlement type, a payment date range and a
 * value range into one FiltroRelatorio instance. On first load it fills five lookup lists, which
 * later feed one shared ModalPesquisaGenerica. Each lookup field opens that modal through
 * AbrirPesquisa, which records the active search kind so ReceberSelecaoModal knows which id and
 * name to fill in. The PDF and CSV buttons query the report service with the current filter, warn
 * when the result is empty, and otherwise hand the file bytes as base64 to a JavaScript
 * downloadFile function.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Horizon.Application.Services.ContasPagar.Relatorios;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using MudBlazor;
using Microsoft.JSInterop;
using Horizon.Blazor.Components;
using System.Collections;

#nullable disable
namespace Horizon.Blazor.Components.Pages.ContasPagar.Relatorios
{
    /// <summary>
    /// Roles are comma-separated, so a user in either role may open the page.
    /// </summary>
    [Authorize(Roles = "ContasPagar.RelatorioBaixaContasPagas,Administrador")]
    [Route("/relatoriobaixacontaspagas")]
    public class RelatorioBaixaContasPagas : ComponentBase
    {
        /// <summary>
        /// Used only to call the downloadFile JavaScript function once a report file is built.
        /// </summary>
        [Inject] private IJSRuntime JS { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        
        /// <summary>
        /// These five lookup services are queried once, in OnInitializedAsync, and their results
        /// are cached in the lista fields below.
        /// </summary>
        [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = default!;
        [Inject] private CentroCustoService CentroCustoService { get; set; } = default!;
        [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
        [Inject] private DocumentoService DocumentoService { get; set; } = default!;
        [Inject] private CredorService CredorService { get; set; } = default!;
        
        /// <summary>
        /// The query service returns the rows and the export service turns those same rows into PDF
        /// or CSV bytes.
        /// </summary>
        [Inject] private BaixasTitulosPagarRelatorioExportService ExportService { get; set; } = default!;
        [Inject] private BaixasTitulosPagarRelatorioQueryService RelatorioService { get; set; } = default!;

        /// <summary>
        /// Single mutable filter state: the ids are sent to the report query, and the names are
        /// only what the read-only lookup fields display.
        /// </summary>
        private FiltroRelatorio filtro = new();

        /// <summary>
        /// The lists start empty, so the modal shows no items if it is opened before
        /// OnInitializedAsync has finished.
        /// </summary>
        private List<Titularidade> listaTitularidades = new();
        private List<CentroCusto> listaCentrosCusto = new();
        private List<Credor> listaCredores = new();
        private List<Documento> listaDocumentos = new();
        private List<PlanoFinanceiro> listaPlanos = new();

        /// <summary>
        /// Set by AbrirPesquisa and passed to the modal as its title on the next render.
        /// </summary>
        private string tituloModalPesquisa = "";

        private static readonly string[] tiposBaixa = { "Todos", "Pagamento", "Adiantamento", "Cancelamento" };

        // --- Layout da página ---
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers here are fixed literals, which lets Blazor match elements between
            // renders when it diffs them.
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(0, "Relatório de Títulos Pagos (Baixas)")));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(4);
            builder.AddComponentParameter(5, "Class", "mb-4");
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(6);
            builder.AddComponentParameter(7, "Class", "pa-4");
            builder.AddComponentParameter(8, "Elevation", 3);
            // The method group becomes a RenderFragment that runs again on each render, so the
            // panel always reads the current filtro values.
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderPainelFiltros);
            builder.CloseComponent();

            // The modal's visibility, title and items come from fields that AbrirPesquisa sets;
            // OnFechado resets only the visibility flag.
            builder.OpenComponent<ModalPesquisaGenerica>(10);
            builder.AddComponentParameter(11, "Exibindo", exibirModalPesquisa);
            builder.AddComponentParameter(12, "TituloModal", tituloModalPesquisa);
            builder.AddComponentParameter(13, "Itens", itensPesquisa);
            builder.AddComponentParameter(14, "GetCodigo", new Func<object, string>(GetCodigoItem));
            builder.AddComponentParameter(15, "GetDescricao", new Func<object, string>(GetDescricaoItem));
            // The component itself is the callback receiver, so it re-renders after a selection
            // and the chosen name shows up in its field.
            builder.AddComponentParameter(16, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
            builder.AddComponentParameter(17, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
            builder.CloseComponent();
        }

        private void RenderPainelFiltros(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h6);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(0, "Filtros")));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(4);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)RenderCamposFiltro);
            builder.CloseComponent();

            // The two export buttons sit in a plain div below the grid, with a small gap between
            // them.
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "mt-4 d-flex gap-2");
            // Sequences 8 and 9 each open their own region inside RenderBotaoExportar, so the
            // button's inner numbering starting at 0 does not collide with this method's
            // numbering.
            RenderBotaoExportar(builder, 8, Color.Error, "Gerar PDF", GerarPdfAsync);
            RenderBotaoExportar(builder, 9, Color.Success, "Gerar CSV", GerarCsvAsync);
            builder.CloseElement();
        }

        private void RenderCamposFiltro(RenderTreeBuilder builder)
        {
            // Each field gets its own region sequence, 0 through 10. The md widths give rows of
            // 4+4+4=12 and 3+3+3+3=12, then 2+2+2+2=8 columns on medium screens.
            RenderItem(builder, 0, 4, CampoPesquisa(filtro.NomeTitularidade, "Titularidade", TipoPesquisa.Titularidade, LimparTitularidade));
            RenderItem(builder, 1, 4, CampoPesquisa(filtro.NomeTitularidadeConta, "Titular da Conta Pgto", TipoPesquisa.TitularidadeConta, LimparTitularidadeConta));
            RenderItem(builder, 2, 4, CampoPesquisa(filtro.NomeCredor, "Credor", TipoPesquisa.Credor, LimparCredor));
            RenderItem(builder, 3, 3, CampoPesquisa(filtro.NomeCentroCusto, "Centro de Custo", TipoPesquisa.CentroCusto, LimparCentroCusto));
            RenderItem(builder, 4, 3, CampoPesquisa(filtro.NomePlanoFinanceiro, "Plano Financeiro", TipoPesquisa.PlanoFinanceiro, LimparPlano));
            RenderItem(builder, 5, 3, CampoPesquisa(filtro.NomeDocumento, "Documento", TipoPesquisa.Documento, LimparDocumento));
            RenderItem(builder, 6, 3, CampoTipoBaixa());
            // The lambdas write straight into filtro; the date and value inputs have no other
            // storage.
            RenderItem(builder, 7, 2, CampoData("Pagamento Inicial", filtro.DataPagamentoInicio, valor => filtro.DataPagamentoInicio = valor));
            RenderItem(builder, 8, 2, CampoData("Pagamento Final", filtro.DataPagamentoFim, valor => filtro.DataPagamentoFim = valor));
            RenderItem(builder, 9, 2, CampoValor("Valor Mínimo", filtro.ValorMinimo, valor => filtro.ValorMinimo = valor));
            RenderItem(builder, 10, 2, CampoValor("Valor Máximo", filtro.ValorMaximo, valor => filtro.ValorMaximo = valor));
        }

        /// <summary>
        /// Wraps content in a MudItem that is full width on extra-small screens and md columns wide
        /// from medium up. The region lets the inner sequences 0 to 3 repeat safely across the
        /// eleven calls.
        /// </summary>
        private static void RenderItem(RenderTreeBuilder builder, int sequencia, int md, RenderFragment conteudo)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", md);
            builder.AddComponentParameter(3, "ChildContent", conteudo);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// valor is captured when the fragment is built, so the icon and the click behaviour
        /// reflect the name at render time. For example, an empty name shows Search and a click
        /// opens the modal; after a pick the name is set, the icon becomes Clear and a click runs
        /// limpar.
        /// </summary>
        private RenderFragment CampoPesquisa(string valor, string label, TipoPesquisa tipo, Action limpar) => builder =>
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Value", valor);
            builder.AddComponentParameter(2, "Label", label);
            builder.AddComponentParameter(3, "Variant", Variant.Outlined);
            // Read-only, so the text can change only through a modal selection or a limpar call.
            builder.AddComponentParameter(4, "ReadOnly", true);
            builder.AddComponentParameter(5, "Adornment", Adornment.End);
            builder.AddComponentParameter(6, "AdornmentIcon", string.IsNullOrEmpty(valor) ? Icons.Material.Filled.Search : Icons.Material.Filled.Clear);
            builder.AddComponentParameter(7, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                if (string.IsNullOrEmpty(valor))
                    AbrirPesquisa(tipo);
                else
                    limpar();
            }));
            // The built-in clear button calls the same limpar action, so the id and the name are
            // reset together whichever control the user clicks.
            builder.AddComponentParameter(8, "Clearable", true);
            builder.AddComponentParameter(9, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, limpar));
            builder.CloseComponent();
        };

        private RenderFragment CampoTipoBaixa() => builder =>
        {
            // Bound one way with Value plus a ValueChanged callback that stores the pick in
            // filtro.TipoBaixa.
            builder.OpenComponent<MudSelect<string>>(0);
            builder.AddComponentParameter(1, "Label", "Tipo de Baixa");
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Value", filtro.TipoBaixa);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.TipoBaixa = valor));
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(opcoes =>
            {
                // One option per entry in tiposBaixa, with the same string used as both value and
                // label.
                foreach (var tipo in tiposBaixa)
                {
                    opcoes.OpenComponent<MudSelectItem<string>>(0);
                    opcoes.AddComponentParameter(1, "Value", tipo);
                    opcoes.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, tipo)));
                    opcoes.CloseComponent();
                }
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// A null date leaves the picker empty; any change is written back through alterar.
        /// </summary>
        private RenderFragment CampoData(string label, DateTime? valor, Action<DateTime?> alterar) => builder =>
        {
            builder.OpenComponent<MudDatePicker>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Date", valor);
            builder.AddComponentParameter(4, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, alterar));
            builder.CloseComponent();
        };

        /// <summary>
        /// The field is typed decimal?, so clearing it stores null instead of zero.
        /// </summary>
        private RenderFragment CampoValor(string label, decimal? valor, Action<decimal?> alterar) => builder =>
        {
            builder.OpenComponent<MudNumericField<decimal?>>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Value", valor);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, alterar));
            builder.CloseComponent();
        };

        /// <summary>
        /// The Func&lt;Task&gt; is wrapped in an EventCallback, which awaits it and re-renders the
        /// component when it finishes.
        /// </summary>
        private void RenderBotaoExportar(RenderTreeBuilder builder, int sequencia, Color cor, string texto, Func<Task> acao)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Variant", Variant.Filled);
            builder.AddComponentParameter(2, "Color", cor);
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, acao));
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(conteudo => conteudo.AddContent(0, texto)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The five loads run one after another, and an exception in any of them stops the ones
        /// after it. Only empty strings and fixed literals are passed as arguments.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaCredores = await CredorService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
            listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
            listaPlanos = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", "A", "Ativos");
        }

        private async Task GerarPdfAsync()
        {
            // The arguments are positional and must follow the service's parameter order. The plan
            // and account-holder ids come after the value range, not next to the other ids.
            var dados = await RelatorioService.ObterRelatorioBaixasAsync(
                filtro.TitularidadeId,
                filtro.CentroCustoId,
                filtro.CredorId,
                filtro.DocumentoId,
                filtro.DataPagamentoInicio,
                filtro.DataPagamentoFim,
                filtro.ValorMinimo,
                filtro.ValorMaximo,
                filtro.PlanoFinanceiroId,
                filtro.TitularidadeContaId,
                filtro.TipoBaixa
            );

            // An empty result only shows a warning, and no file is produced.
            if (!dados.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            // The PDF bytes are built synchronously from the rows just returned.
            var pdfBytes = ExportService.GerarPdf(dados);

            // The page must provide a JavaScript downloadFile(name, mimeType, base64) function;
            // the bytes travel as a base64 string through JS interop.
            await JS.InvokeVoidAsync("downloadFile", 
                "Relatorio_TitulosPagos_Baixas.pdf", 
                "application/pdf", 
                Convert.ToBase64String(pdfBytes)
            );

            // Shown only after the interop call has returned without throwing.
            Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        private async Task GerarCsvAsync()
        {
            // Uses the same query and arguments as GerarPdfAsync, so a change to the filter
            // parameters has to be made in both places.
            var dados = await RelatorioService.ObterRelatorioBaixasAsync(
                filtro.TitularidadeId,
                filtro.CentroCustoId,
                filtro.CredorId,
                filtro.DocumentoId,
                filtro.DataPagamentoInicio,
                filtro.DataPagamentoFim,
                filtro.ValorMinimo,
                filtro.ValorMaximo,
                filtro.PlanoFinanceiroId,
                filtro.TitularidadeContaId,
                filtro.TipoBaixa
            );

            if (!dados.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            // Same rows as the PDF path, but serialized by the export service's CSV routine.
            var csvBytes = ExportService.GerarCsv(dados);

            // Same download path as the PDF, with a different file name and a text/csv MIME type.
            await JS.InvokeVoidAsync("downloadFile", 
                "Relatorio_TitulosPagos_Baixas_BI.csv", 
                "text/csv", 
                Convert.ToBase64String(csvBytes)
            );

            Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        /// <summary>
        /// Six search kinds but only five lists: Titularidade and TitularidadeConta both browse
        /// listaTitularidades and differ only in which filter fields they fill.
        /// </summary>
        private enum TipoPesquisa { Titularidade, CentroCusto, Credor, Documento, PlanoFinanceiro, TitularidadeConta }
        /// <summary>
        /// Controls the modal's Exibindo parameter; it is set by AbrirPesquisa and cleared by
        /// FecharModalPesquisa.
        /// </summary>
        private bool exibirModalPesquisa = false;
        /// <summary>
        /// Remembers which field opened the modal, because the selection callback only receives an
        /// untyped object.
        /// </summary>
        private TipoPesquisa pesquisaAtual;
        /// <summary>
        /// Typed as a non-generic IEnumerable so one modal can show lists of any entity type.
        /// </summary>
        private IEnumerable itensPesquisa;

        /// <summary>
        /// pesquisaAtual must be set before the modal opens, because ReceberSelecaoModal relies on
        /// it to cast the selection and choose where to store it.
        /// </summary>
        private void AbrirPesquisa(TipoPesquisa tipo)
        {
            pesquisaAtual = tipo;

            switch (tipo)
            {
                case TipoPesquisa.Titularidade:
                    itensPesquisa = listaTitularidades;
                    tituloModalPesquisa = "Titularidades";
                    break;
                // Same source list as the case above, but the title and the later target fields
                // differ.
                case TipoPesquisa.TitularidadeConta:
                    itensPesquisa = listaTitularidades;
                    tituloModalPesquisa = "Titularidades (Conta de Pagamento)";
                    break;
                case TipoPesquisa.CentroCusto:
                    itensPesquisa = listaCentrosCusto;
                    tituloModalPesquisa = "Centros de Custo";
                    break;
                case TipoPesquisa.Credor:
                    itensPesquisa = listaCredores;
                    tituloModalPesquisa = "Credores";
                    break;
                case TipoPesquisa.Documento:
                    itensPesquisa = listaDocumentos;
                    tituloModalPesquisa = "Documentos";
                    break;
                case TipoPesquisa.PlanoFinanceiro:
                    itensPesquisa = listaPlanos;
                    tituloModalPesquisa = "Planos Financeiros";
                    break;
            }

            // The modal appears on the re-render that follows the adornment-click callback.
            exibirModalPesquisa = true;
        }

        private void FecharModalPesquisa()
        {
            exibirModalPesquisa = false;
        }

        /// <summary>
        /// The cast follows pesquisaAtual, so the selected object has to be of the type loaded for
        /// that search, or the cast throws InvalidCastException. This method does not change
        /// exibirModalPesquisa.
        /// </summary>
        private void ReceberSelecaoModal(object selecionado)
        {
            switch (pesquisaAtual)
            {
                case TipoPesquisa.Titularidade:
                    var t = (Titularidade)selecionado;
                    filtro.TitularidadeId = t.Id;
                    filtro.NomeTitularidade = t.Nome;
                    break;

                case TipoPesquisa.TitularidadeConta:
                    var tc = (Titularidade)selecionado;
                    filtro.TitularidadeContaId = tc.Id;
                    filtro.NomeTitularidadeConta = tc.Nome;
                    break;

                case TipoPesquisa.CentroCusto:
                    var cc = (CentroCusto)selecionado;
                    filtro.CentroCustoId = cc.Id;
                    filtro.NomeCentroCusto = cc.Nome;
                    break;

                case TipoPesquisa.Credor:
                    var cr = (Credor)selecionado;
                    filtro.CredorId = cr.Id;
                    filtro.NomeCredor = cr.Nome;
                    break;

                case TipoPesquisa.Documento:
                    var d = (Documento)selecionado;
                    filtro.DocumentoId = d.Id;
                    filtro.NomeDocumento = d.Nome;
                    break;

                case TipoPesquisa.PlanoFinanceiro:
                    var p = (PlanoFinanceiro)selecionado;
                    filtro.PlanoFinanceiroId = p.Id;
                    // Plans have no Nome here; Descricao is shown instead, the same property
                    // GetDescricaoItem uses.
                    filtro.NomePlanoFinanceiro = p.Descricao;
                    break;
            }
        }

        // --- Funções para adaptar as propriedades de cada objeto ---
        private string GetCodigoItem(object obj) => obj switch
        {
            Titularidade t => t.Codigo,
            CentroCusto c => c.Codigo,
            Credor c => c.Codigo,
            Documento d => d.Codigo,
            PlanoFinanceiro p => p.Codigo,
            _ => ""
        };

        /// <summary>
        /// Gives the modal a display text per entity type, and an empty string for any other type.
        /// </summary>
        private string GetDescricaoItem(object obj) => obj switch
        {
            Titularidade t => t.Nome,
            CentroCusto c => c.Nome,
            Credor c => c.Nome,
            Documento d => d.Nome,
            PlanoFinanceiro p => p.Descricao,
            _ => ""
        };

        // --- Funções para os botões "X" (Limpar) ---
        private void LimparTitularidade()
        {
            // Both parts are reset together; the empty name is what turns the field's icon back to
            // Search.
            filtro.TitularidadeId = null;
            filtro.NomeTitularidade = "";
        }

        /// <summary>
        /// Clears only the account-holder pair and leaves the main Titularidade filter as it is.
        /// </summary>
        private void LimparTitularidadeConta()
        {
            filtro.TitularidadeContaId = null;
            filtro.NomeTitularidadeConta = "";
        }

        private void LimparCentroCusto()
        {
            filtro.CentroCustoId = null;
            filtro.NomeCentroCusto = "";
        }

        private void LimparCredor()
        {
            filtro.CredorId = null;
            filtro.NomeCredor = "";
        }

        private void LimparDocumento()
        {
            filtro.DocumentoId = null;
            filtro.NomeDocumento = "";
        }

        private void LimparPlano()
        {
            filtro.PlanoFinanceiroId = null;
            filtro.NomePlanoFinanceiro = "";
        }

        /// <summary>
        /// Each lookup has an id and a name: the id is what the query receives, and null means
        /// nothing is selected. The name is only for display and starts as an empty string.
        /// </summary>
        private class FiltroRelatorio
        {
            public int? TitularidadeId { get; set; }
            public string NomeTitularidade { get; set; } = "";

            public int? CentroCustoId { get; set; }
            public string NomeCentroCusto { get; set; } = "";

            public int? CredorId { get; set; }
            public string NomeCredor { get; set; } = "";

            public int? DocumentoId { get; set; }
            public string NomeDocumento { get; set; } = "";

            public int? PlanoFinanceiroId { get; set; }
            public string NomePlanoFinanceiro { get; set; } = "";

            /// <summary>
            /// Payment date and value bounds start as null, meaning no bound was entered, and can
            /// only be changed through the date and numeric fields.
            /// </summary>
            public DateTime? DataPagamentoInicio { get; set; }
            public DateTime? DataPagamentoFim { get; set; }
            public decimal? ValorMinimo { get; set; }
            public decimal? ValorMaximo { get; set; }
            
            public int? TitularidadeContaId { get; set; }
            public string NomeTitularidadeConta { get; set; } = "";
            /// <summary>
            /// Starts at the first option in tiposBaixa, so the select shows a value before the
            /// user picks one.
            /// </summary>
            public string TipoBaixa { get; set; } = "Todos";
        }
    }
}
