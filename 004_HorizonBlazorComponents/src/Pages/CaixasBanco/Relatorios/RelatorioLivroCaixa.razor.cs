/*
 * Builds a cash book report filter page in code through RenderTreeBuilder and exports the report
 * as a PDF or CSV download. On initialization it loads five lists of active lookup records. A
 * single generic search modal is pointed at one of those lists by AbrirPesquisa, and
 * ReceberSelecaoModal writes the chosen item into filtro according to pesquisaAtual. Both export
 * handlers validate filtro, query the report service, pass the rows to the export service and send
 * the bytes to the browser as base64 through the JavaScript function downloadFile, with feedback
 * shown through Snackbar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Horizon.Application.Services.CaixasBanco.Relatorios;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.CaixasBanco.Relatorios
{
    /// <summary>
    /// The comma-separated role list grants access to a user who is in either role.
    /// </summary>
    [Authorize(Roles = "CaixasBanco.RelatorioLivroCaixa,Administrador")]
    [Route("/relatoriolivrocaixa")]
    public class RelatorioLivroCaixa : ComponentBase
    {
        [Inject]
        private IJSRuntime JS { get; set; } = null!;

        [Inject]
        private ISnackbar Snackbar { get; set; } = null!;

        [Inject]
        private CentroCustoService CentroCustoService { get; set; } = null!;

        [Inject]
        private DocumentoService DocumentoService { get; set; } = null!;

        [Inject]
        private ContaCaixaService ContaCaixaService { get; set; } = null!;

        [Inject]
        private ContaBancoService ContaBancoService { get; set; } = null!;

        [Inject]
        private TitularidadeService TitularidadeService { get; set; } = null!;

        [Inject]
        private LivroCaixaRelatorioExportService ExportService { get; set; } = null!;

        [Inject]
        private LivroCaixaRelatorioQueryService RelatorioService { get; set; } = null!;

        /// <summary>
        /// Holds the current selections: the ids feed the report query, and the name strings feed
        /// the read-only text fields and the account name passed to the exporters.
        /// </summary>
        private FiltroRelatorio filtro = new();

        /// <summary>
        /// These start as empty lists and are replaced once in OnInitializedAsync; the modal
        /// receives these same references, so a lookup opened before loading finishes shows no
        /// items.
        /// </summary>
        private List<Titularidade> listaTitularidades = new();
        private List<ContaBanco> listaContasBanco = new();
        private List<ContaCaixa> listaContasCaixa = new();
        private List<Documento> listaDocumentos = new();
        private List<CentroCusto> listaCentrosCusto = new();

        /// <summary>
        /// Each lookup pairs a nullable id with display text; ReceberSelecaoModal sets both of a
        /// pair and the Limpar methods reset both, so the text is empty exactly when the id is
        /// null.
        /// </summary>
        private class FiltroRelatorio
        {
            public int? ContaBancoId { get; set; }
            public string NomeContaBanco { get; set; } = "";

            public int? ContaCaixaId { get; set; }
            public string NomeContaCaixa { get; set; } = "";

            public int? TitularidadeId { get; set; }
            public string NomeTitularidade { get; set; } = "";

            public int? DocumentoId { get; set; }
            public string NomeDocumento { get; set; } = "";

            public int? CentroCustoId { get; set; }
            public string NomeCentroCusto { get; set; } = "";

            /// <summary>
            /// Defaults to the first day of the current month, so on the 17th the period runs from
            /// the 1st to the 17th through DataFim.
            /// </summary>
            public DateTime? DataInicio { get; set; } =
                new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

            public DateTime? DataFim { get; set; } =
                DateTime.Today;
        }

        #region Layout

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer can match frames between renders.
        /// The modal is always in the tree, and its visibility is driven only by the Exibindo
        /// parameter.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Relatório Livro Caixa")));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(4);
            builder.AddComponentParameter(5, "Class", "mb-4");
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(6);
            builder.AddComponentParameter(7, "Class", "pa-4");
            builder.AddComponentParameter(8, "Elevation", 3);
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderizarPainel);
            builder.CloseComponent();

            // The modal parameters read the fields at render time; callbacks created with this as
            // receiver make the page re-render after they run, so changes made in AbrirPesquisa or
            // FecharModalPesquisa reach the modal.
            builder.OpenComponent<ModalPesquisaGenerica>(10);
            builder.AddComponentParameter(11, "Exibindo", exibirModalPesquisa);
            builder.AddComponentParameter(12, "TituloModal", tituloModalPesquisa);
            builder.AddComponentParameter(13, "Itens", itensPesquisa);
            builder.AddComponentParameter(14, "GetCodigo", (Func<object, string>)GetCodigoItem);
            builder.AddComponentParameter(15, "GetDescricao", (Func<object, string>)GetDescricaoItem);
            builder.AddComponentParameter(16, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
            builder.AddComponentParameter(17, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
            builder.CloseComponent();
        }

        private void RenderizarPainel(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.caption);
            builder.AddComponentParameter(2, "Color", Color.Error);
            builder.AddComponentParameter(3, "Class", "mb-4 d-block");
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(b =>
                b.AddContent(0, "* Selecione obrigatoriamente uma Conta Banco OU uma Conta Caixa.")));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(5);
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)RenderizarCampos);
            builder.CloseComponent();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "mt-4 d-flex gap-2");

            builder.OpenComponent<MudButton>(9);
            builder.AddComponentParameter(10, "Variant", Variant.Filled);
            builder.AddComponentParameter(11, "Color", Color.Error);
            // GerarPdfAsync takes no arguments, so the factory wraps it as a handler that ignores
            // the MouseEventArgs.
            builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarPdfAsync));
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Gerar PDF")));
            builder.CloseComponent();

            builder.OpenComponent<MudButton>(14);
            builder.AddComponentParameter(15, "Variant", Variant.Filled);
            builder.AddComponentParameter(16, "Color", Color.Success);
            builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarCsvAsync));
            builder.AddComponentParameter(18, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Gerar CSV")));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Conta Banco and Conta Caixa disable each other: each field is disabled while the other
        /// has an id. The other three lookups pass null, so they never get a Disabled parameter. In
        /// the 12-column grid, widths 4+4+4 fill the first medium-screen row and 4+4+2+2 fill the
        /// second.
        /// </summary>
        private void RenderizarCampos(RenderTreeBuilder builder)
        {
            AdicionarItem(builder, 0, 4,
                CampoPesquisa(filtro.NomeContaBanco, "Conta Banco", filtro.ContaCaixaId.HasValue,
                    TipoPesquisa.ContaBanco, LimparContaBanco));

            AdicionarItem(builder, 1, 4,
                CampoPesquisa(filtro.NomeContaCaixa, "Conta Caixa", filtro.ContaBancoId.HasValue,
                    TipoPesquisa.ContaCaixa, LimparContaCaixa));

            AdicionarItem(builder, 2, 4,
                CampoPesquisa(filtro.NomeTitularidade, "Titularidade", null,
                    TipoPesquisa.Titularidade, LimparTitularidade));

            AdicionarItem(builder, 3, 4,
                CampoPesquisa(filtro.NomeDocumento, "Documento", null,
                    TipoPesquisa.Documento, LimparDocumento));

            AdicionarItem(builder, 4, 4,
                CampoPesquisa(filtro.NomeCentroCusto, "Centro de Custo", null,
                    TipoPesquisa.CentroCusto, LimparCentroCusto));

            AdicionarItem(builder, 5, 2,
                CampoData("Data Início", filtro.DataInicio, valor => filtro.DataInicio = valor));

            AdicionarItem(builder, 6, 2,
                CampoData("Data Fim", filtro.DataFim, valor => filtro.DataFim = valor));
        }

        /// <summary>
        /// OpenRegion gives each item its own sequence space, so the inner numbers 0 to 3 can
        /// repeat across items while sequencia tells the items apart in the outer tree.
        /// </summary>
        private static void AdicionarItem(RenderTreeBuilder builder, int sequencia, int md, RenderFragment conteudo)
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
        /// valor is captured when the fragment is built, so the icon and the click action agree: an
        /// empty value shows Search and opens the modal for tipo, while a filled value shows Clear
        /// and runs limpar. ReadOnly leaves the modal and the clear actions as the only ways to
        /// change the value.
        /// </summary>
        private RenderFragment CampoPesquisa(string valor, string label, bool? desabilitado, TipoPesquisa tipo, Action limpar) => builder =>
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Value", valor);
            builder.AddComponentParameter(2, "Label", label);
            builder.AddComponentParameter(3, "Variant", Variant.Outlined);
            builder.AddComponentParameter(4, "ReadOnly", true);
            builder.AddComponentParameter(5, "Adornment", Adornment.End);
            builder.AddComponentParameter(6, "AdornmentIcon", string.IsNullOrEmpty(valor) ? Icons.Material.Filled.Search : Icons.Material.Filled.Clear);
            // With null the Disabled parameter is left out, so the text field keeps its own
            // default.
            if (desabilitado.HasValue)
                builder.AddComponentParameter(7, "Disabled", desabilitado.Value);
            builder.AddComponentParameter(8, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                if (string.IsNullOrEmpty(valor))
                    AbrirPesquisa(tipo);
                else
                    limpar();
            }));
            // The built-in clear button runs the same limpar action as the Clear adornment.
            builder.AddComponentParameter(9, "Clearable", true);
            builder.AddComponentParameter(10, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, limpar));
            builder.CloseComponent();
        };

        /// <summary>
        /// The picker is controlled: DateChanged writes the new value back through alterar.
        /// Required only affects the picker itself; the null check that blocks exports is in
        /// ValidarFiltros.
        /// </summary>
        private RenderFragment CampoData(string label, DateTime? data, Action<DateTime?> alterar) => builder =>
        {
            builder.OpenComponent<MudDatePicker>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Required", true);
            builder.AddComponentParameter(4, "Date", data);
            builder.AddComponentParameter(5, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, alterar));
            builder.CloseComponent();
        };

        #endregion

        /// <summary>
        /// The lists are loaded one after another with fixed filter arguments and are not refreshed
        /// during the page's life. If a call throws, the exception leaves this method and the lists
        /// after it stay empty.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Carregamento inicial dos dados para os modais de pesquisa
            listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaContasBanco = await ContaBancoService.BuscarFiltradoAsync("", "Ativos", "", "", "");
            listaContasCaixa = await ContaCaixaService.BuscarFiltradoAsync("", "", "", "Ativos");
            listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
            listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
        }

        /// <summary>
        /// Conta Banco takes precedence if both ids are set. Both exports call this only after
        /// ValidarFiltros has passed, so in those paths it returns a selected account's text rather
        /// than "Nenhuma".
        /// </summary>
        private string ObterNomeContaFiltro()
        {
            if (filtro.ContaBancoId.HasValue) return filtro.NomeContaBanco;
            if (filtro.ContaCaixaId.HasValue) return filtro.NomeContaCaixa;
            return "Nenhuma";
        }

        /// <summary>
        /// Order matters: validation runs first, and the null-forgiving date accesses below depend
        /// on it having confirmed both dates have values.
        /// </summary>
        private async Task GerarPdfAsync()
        {
            if (!ValidarFiltros())
                return;

            try
            {
                var dados = await RelatorioService.ObterRelatorioLivroCaixaAsync(
                    filtro.TitularidadeId,
                    filtro.ContaBancoId,
                    filtro.ContaCaixaId,
                    filtro.DocumentoId,
                    filtro.CentroCustoId,
                    filtro.DataInicio!.Value,
                    filtro.DataFim!.Value
                );

                // An empty result stops with a warning, and no file is produced.
                if (!dados.Any())
                {
                    Snackbar.Add("Nenhum registro encontrado.",
                        Severity.Warning);
                    return;
                }

                // The exporter returns bytes, which are base64-encoded so they can travel through
                // JavaScript interop as a string together with the file name and MIME type.
                var pdf = ExportService.GerarPdf(dados, ObterNomeContaFiltro());

                await JS.InvokeVoidAsync(
                    "downloadFile",
                    "LivroCaixa.pdf",
                    "application/pdf",
                    Convert.ToBase64String(pdf)
                );

                Snackbar.Add(
                    "PDF gerado com sucesso para sua pasta de Downloads.",
                    Severity.Success
                );
            }
            catch (Exception ex)
            {
                Snackbar.Add($"{ex.Message}", Severity.Error);
            }
        }

        /// <summary>
        /// Follows the same path as GerarPdfAsync; only the export method, file name, MIME type and
        /// success text differ.
        /// </summary>
        private async Task GerarCsvAsync()
        {
            if (!ValidarFiltros())
                return;

            try
            {
                var dados = await RelatorioService.ObterRelatorioLivroCaixaAsync(
                    filtro.TitularidadeId,
                    filtro.ContaBancoId,
                    filtro.ContaCaixaId,
                    filtro.DocumentoId,
                    filtro.CentroCustoId,
                    filtro.DataInicio!.Value,
                    filtro.DataFim!.Value
                );

                if (!dados.Any())
                {
                    Snackbar.Add("Nenhum registro encontrado.",
                        Severity.Warning);
                    return;
                }

                var csv = ExportService.GerarCsv(dados, ObterNomeContaFiltro());

                await JS.InvokeVoidAsync(
                    "downloadFile",
                    "LivroCaixa.csv",
                    "text/csv",
                    Convert.ToBase64String(csv)
                );

                Snackbar.Add(
                    "CSV gerado com sucesso para sua pasta de Downloads.",
                    Severity.Success
                );
            }
            catch (Exception ex)
            {
                Snackbar.Add($"{ex.Message}", Severity.Error);
            }
        }

        /// <summary>
        /// Checks the account first and the period second, so only the first failing rule's message
        /// is shown. For example, with no account and no dates, the user sees only the account
        /// warning.
        /// </summary>
        private bool ValidarFiltros()
        {
            if (!filtro.ContaBancoId.HasValue && !filtro.ContaCaixaId.HasValue)
            {
                Snackbar.Add("Selecione uma Conta Banco ou Conta Caixa.",
                    Severity.Warning);
                return false;
            }

            if (!filtro.DataInicio.HasValue || !filtro.DataFim.HasValue)
            {
                Snackbar.Add("Período obrigatório.",
                    Severity.Warning);
                return false;
            }

            return true;
        }

        #region Modal de Pesquisa   

        /// <summary>
        /// One modal serves all five lookups; these fields hold which list it shows, its title, and
        /// which lookup is active, so that the selection is written to the right filter pair.
        /// </summary>
        private bool exibirModalPesquisa = false;
        private string tituloModalPesquisa = "";

        private TipoPesquisa pesquisaAtual;

        /// <summary>
        /// Non-generic IEnumerable lets this one field hold any of the five typed lists.
        /// </summary>
        private IEnumerable? itensPesquisa;

        private enum TipoPesquisa
        {
            Titularidade,
            ContaBanco,
            ContaCaixa,
            Documento,
            CentroCusto
        }

        /// <summary>
        /// pesquisaAtual is set before the modal becomes visible, so the later call to
        /// ReceberSelecaoModal knows which type to cast the chosen item to.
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

                case TipoPesquisa.ContaBanco:
                    itensPesquisa = listaContasBanco;
                    tituloModalPesquisa = "Contas Banco";
                    break;

                case TipoPesquisa.ContaCaixa:
                    itensPesquisa = listaContasCaixa;
                    tituloModalPesquisa = "Contas Caixa";
                    break;

                case TipoPesquisa.Documento:
                    itensPesquisa = listaDocumentos;
                    tituloModalPesquisa = "Documentos";
                    break;

                case TipoPesquisa.CentroCusto:
                    itensPesquisa = listaCentrosCusto;
                    tituloModalPesquisa = "Centros de Custo";
                    break;
            }

            exibirModalPesquisa = true;
        }

        /// <summary>
        /// Only hides the modal; pesquisaAtual and itensPesquisa stay as they are until the next
        /// AbrirPesquisa overwrites them.
        /// </summary>
        private void FecharModalPesquisa()
        {
            exibirModalPesquisa = false;
        }

        /// <summary>
        /// The direct casts rely on the item coming from the list chosen for pesquisaAtual in
        /// AbrirPesquisa. For bank and cash accounts the stored display text is NumeroConta rather
        /// than a name. This method does not change exibirModalPesquisa.
        /// </summary>
        private void ReceberSelecaoModal(object selecionado)
        {
            switch (pesquisaAtual)
            {
                case TipoPesquisa.Titularidade:
                    var titularidade = (Titularidade)selecionado;
                    filtro.TitularidadeId = titularidade.Id;
                    filtro.NomeTitularidade = titularidade.Nome;
                    break;

                case TipoPesquisa.ContaBanco:
                    var contaBanco = (ContaBanco)selecionado;
                    filtro.ContaBancoId = contaBanco.Id;
                    filtro.NomeContaBanco = contaBanco.NumeroConta;
                    break;

                case TipoPesquisa.ContaCaixa:
                    var contaCaixa = (ContaCaixa)selecionado;
                    filtro.ContaCaixaId = contaCaixa.Id;
                    filtro.NomeContaCaixa = contaCaixa.NumeroConta;
                    break;

                case TipoPesquisa.Documento:
                    var doc = (Documento)selecionado;
                    filtro.DocumentoId = doc.Id;
                    filtro.NomeDocumento = doc.Nome;
                    break;

                case TipoPesquisa.CentroCusto:
                    var cc = (CentroCusto)selecionado;
                    filtro.CentroCustoId = cc.Id;
                    filtro.NomeCentroCusto = cc.Nome;
                    break;
            }
        }

        /// <summary>
        /// Matches on the item's runtime type and returns "" for any other type. A bank account
        /// shows Agencia as its code, and a cash account shows NumeroConta. The name cc is reused
        /// in two arms, which is valid because each pattern variable is scoped to its own arm.
        /// </summary>
        private string GetCodigoItem(object obj)
        {
            return obj switch
            {
                Titularidade t => t.Codigo,
                ContaBanco cb => cb.Agencia,
                ContaCaixa cc => cc.NumeroConta,
                Documento d => d.Codigo,
                CentroCusto cc => cc.Codigo,
                _ => ""
            };
        }

        /// <summary>
        /// Paired with GetCodigoItem for the modal's second column: a bank account's NumeroConta
        /// and a cash account's NomeConta appear here, and unmatched types give "".
        /// </summary>
        private string GetDescricaoItem(object obj)
        {
            return obj switch
            {
                Titularidade t => t.Nome,
                ContaBanco cb => cb.NumeroConta,
                ContaCaixa cc => cc.NomeConta,
                Documento d => d.Nome,
                CentroCusto cc => cc.Nome,
                _ => ""
            };
        }

        #endregion       

        #region Limpar Campos Pesquisados

        /// <summary>
        /// Clearing the bank account nulls ContaBancoId, which re-enables the Conta Caixa field on
        /// the next render because its Disabled flag is ContaBancoId.HasValue. LimparContaCaixa
        /// does the same for the Conta Banco field.
        /// </summary>
        private void LimparContaBanco()
        {
            filtro.ContaBancoId = null;
            filtro.NomeContaBanco = "";
        }

        private void LimparContaCaixa()
        {
            filtro.ContaCaixaId = null;
            filtro.NomeContaCaixa = "";
        }

        private void LimparTitularidade()
        {
            filtro.TitularidadeId = null;
            filtro.NomeTitularidade = "";
        }

        private void LimparDocumento()
        {
            filtro.DocumentoId = null;
            filtro.NomeDocumento = "";
        }

        private void LimparCentroCusto()
        {
            filtro.CentroCustoId = null;
            filtro.NomeCentroCusto = "";
        }

        #endregion
    }

}
