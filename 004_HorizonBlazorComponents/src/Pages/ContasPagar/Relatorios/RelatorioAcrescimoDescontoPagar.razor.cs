/*
 * Lets a user with one of the listed roles filter payable additions and discounts and download
 * them as a PDF report. On initialization the component loads five lookup lists: holders, cost
 * centers, financial plans, creditors and documents. One shared search modal shows whichever list
 * AbrirPesquisa picks. The selection then comes back through ReceberSelecaoModal into the
 * FiltroRelatorio instance, which stores both the id and the display name. GerarPdfAsync sends the
 * filter ids, movement type and date range to the query service, passes the rows to the export
 * service, and hands the PDF to JavaScript for download.
 */
using System.Collections;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Services.Essenciais;
using Horizon.Application.Services.ContasPagar.Relatorios;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Blazor.Components.Pages.ContasPagar.Relatorios
{
    [Authorize(Roles = "ContasPagar.RelatorioAcrescimosDescontos,Administrador")]
    [Route("/relatorioacrescimodescontopagar")]
    public partial class RelatorioAcrescimoDescontoPagar : ComponentBase
    {
        [Inject] private IJSRuntime JS { get; set; } = null!;
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private DocumentoService DocumentoService { get; set; } = null!;
        [Inject] private CredorService CredorService { get; set; } = null!;
        [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = null!;
        [Inject] private CentroCustoService CentroCustoService { get; set; } = null!;
        [Inject] private TitularidadeService TitularidadeService { get; set; } = null!;
        [Inject] private AcrescimosDescontosRelatorioExportService ExportService { get; set; } = null!;
        [Inject] private AcrescimosDescontosRelatorioQueryService RelatorioService { get; set; } = null!;

        /// <summary>
        /// Holds the ids used by the query and the names shown to the user; a null id with an empty
        /// name is the cleared state that the Limpar methods restore.
        /// </summary>
        private FiltroRelatorio filtro = new();

        private bool exibirModalPesquisa = false;
        /// <summary>
        /// Records which lookup the modal was opened for, because ReceberSelecaoModal decides how
        /// to cast the selected object from this value alone.
        /// </summary>
        private TipoPesquisa pesquisaAtual;
        private string tituloModalPesquisa = "";
        /// <summary>
        /// Non-generic IEnumerable so the single modal can be given any of the five differently
        /// typed lists.
        /// </summary>
        private IEnumerable? itensPesquisa;

        private List<Titularidade> listaTitularidades = new();
        private List<CentroCusto> listaCentrosCusto = new();
        private List<PlanoFinanceiro> listaPlanos = new();
        private List<Credor> listaCredores = new();
        private List<Documento> listaDocumentos = new();

        /// <summary>
        /// The five lookups run one after another, each asking for active records; if one throws,
        /// the lists after it keep their initial empty values.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
            listaPlanos = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", "Todos", "Ativos");
            listaCredores = await CredorService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
        }

        private async Task GerarPdfAsync()
        {
            // The filter values are passed positionally, so their order must match the query
            // service's parameters.
            var dados = await RelatorioService.ObterRelatorioAsync(
                filtro.TitularidadeId, filtro.CentroCustoId, filtro.PlanoFinanceiroId,
                filtro.CredorId, filtro.DocumentoId, filtro.TipoMovimento,
                filtro.DataInicio, filtro.DataFim);

            // An empty result shows a warning and returns before export, so no empty PDF is ever
            // produced or downloaded.
            if (!dados.Any())
            {
                Snackbar.Add("Nenhuma evolução (acréscimo ou desconto) encontrada para os filtros informados.", Severity.Warning);
                return;
            }

            var pdfBytes = ExportService.GerarPdf(dados);
            // The PDF bytes are base64-encoded and sent to the JavaScript function downloadFile
            // together with a fixed file name and the application/pdf MIME type.
            var base64 = Convert.ToBase64String(pdfBytes);
            await JS.InvokeVoidAsync("downloadFile", "Relatorio_AcrescimosDescontos_Pagar.pdf", "application/pdf", base64);
            Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        /// <summary>
        /// Chooses the list and title for the modal, for example Credor gives listaCredores and
        /// "Credores"; a value not in the switch keeps the previous items and title but still opens
        /// the modal.
        /// </summary>
        private void AbrirPesquisa(TipoPesquisa tipo)
        {
            pesquisaAtual = tipo;

            switch (tipo)
            {
                case TipoPesquisa.Titularidade: itensPesquisa = listaTitularidades; tituloModalPesquisa = "Titularidades"; break;
                case TipoPesquisa.CentroCusto: itensPesquisa = listaCentrosCusto; tituloModalPesquisa = "Centros de Custo"; break;
                case TipoPesquisa.PlanoFinanceiro: itensPesquisa = listaPlanos; tituloModalPesquisa = "Planos Financeiros"; break;
                case TipoPesquisa.Credor: itensPesquisa = listaCredores; tituloModalPesquisa = "Credores"; break;
                case TipoPesquisa.Documento: itensPesquisa = listaDocumentos; tituloModalPesquisa = "Documentos"; break;
            }
            exibirModalPesquisa = true;
        }

        private void FecharModalPesquisa() => exibirModalPesquisa = false;

        /// <summary>
        /// The cast follows pesquisaAtual, so an object of a different type than the open lookup
        /// would throw InvalidCastException; this method sets the filter only and does not close
        /// the modal.
        /// </summary>
        private void ReceberSelecaoModal(object selecionado)
        {
            switch (pesquisaAtual)
            {
                case TipoPesquisa.Titularidade:
                    var t = (Titularidade)selecionado;
                    filtro.TitularidadeId = t.Id; filtro.NomeTitularidade = t.Nome;
                    break;
                case TipoPesquisa.CentroCusto:
                    var cct = (CentroCusto)selecionado;
                    filtro.CentroCustoId = cct.Id; filtro.NomeCentroCusto = cct.Nome;
                    break;
                case TipoPesquisa.PlanoFinanceiro:
                    var plan = (PlanoFinanceiro)selecionado;
                    // Financial plans expose Descricao rather than Nome, and GetDescricaoItem
                    // reads the same field, so the stored name matches what the modal lists.
                    filtro.PlanoFinanceiroId = plan.Id; filtro.NomePlanoFinanceiro = plan.Descricao;
                    break;
                case TipoPesquisa.Credor:
                    var cred = (Credor)selecionado;
                    filtro.CredorId = cred.Id; filtro.NomeCredor = cred.Nome;
                    break;
                case TipoPesquisa.Documento:
                    var doc = (Documento)selecionado;
                    filtro.DocumentoId = doc.Id; filtro.NomeDocumento = doc.Nome;
                    break;
            }
        }

        /// <summary>
        /// Type-tests the object against the five lookup types and returns its code; any other
        /// object yields an empty string.
        /// </summary>
        private string GetCodigoItem(object obj) =>
            obj is Titularidade t ? t.Codigo :
            obj is CentroCusto c ? c.Codigo :
            obj is PlanoFinanceiro p ? p.Codigo :
            obj is Credor cr ? cr.Codigo :
            obj is Documento d ? d.Codigo : "";

        /// <summary>
        /// Same type dispatch as GetCodigoItem, returning the name, or the description for
        /// financial plans.
        /// </summary>
        private string GetDescricaoItem(object obj) =>
            obj is Titularidade t ? t.Nome :
            obj is CentroCusto c ? c.Nome :
            obj is PlanoFinanceiro p ? p.Descricao :
            obj is Credor cr ? cr.Nome :
            obj is Documento d ? d.Nome : "";

        /// <summary>
        /// Each Limpar method clears both the id and the display name of one filter, so the two
        /// never disagree.
        /// </summary>
        private void LimparTitularidade() { filtro.TitularidadeId = null; filtro.NomeTitularidade = ""; }
        private void LimparCentroCusto() { filtro.CentroCustoId = null; filtro.NomeCentroCusto = ""; }
        private void LimparPlano() { filtro.PlanoFinanceiroId = null; filtro.NomePlanoFinanceiro = ""; }
        private void LimparCredor() { filtro.CredorId = null; filtro.NomeCredor = ""; }
        private void LimparDocumento() { filtro.DocumentoId = null; filtro.NomeDocumento = ""; }

        private class FiltroRelatorio
        {
            public int? TitularidadeId { get; set; }
            public string NomeTitularidade { get; set; } = "";
            public int? CentroCustoId { get; set; }
            public string NomeCentroCusto { get; set; } = "";
            public int? PlanoFinanceiroId { get; set; }
            public string NomePlanoFinanceiro { get; set; } = "";
            public int? CredorId { get; set; }
            public string NomeCredor { get; set; } = "";
            public int? DocumentoId { get; set; }
            public string NomeDocumento { get; set; } = "";
            public string TipoMovimento { get; set; } = "Todos";
            public DateTime? DataInicio { get; set; }
            public DateTime? DataFim { get; set; }
        }

        /// <summary>
        /// One member per lookup list; AbrirPesquisa and ReceberSelecaoModal switch on it and must
        /// be kept in step with each other.
        /// </summary>
        private enum TipoPesquisa { Titularidade, CentroCusto, PlanoFinanceiro, Credor, Documento }
    }
}
