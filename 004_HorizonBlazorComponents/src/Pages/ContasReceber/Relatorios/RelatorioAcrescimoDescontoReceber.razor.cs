/*
 * Code-behind for a routed, role-restricted Blazor page that builds a receivables
 * surcharge/discount report as PDF or CSV. On init it loads five lookup lists, which one shared
 * search modal shows in turn. Choosing an item in the modal writes its id and display name into
 * the single `filtro` object, and the Limpar methods reset those fields. Both export actions send
 * `filtro` to the query service, stop with a warning on an empty result, and otherwise hand the
 * exported bytes to a browser-side `downloadFile` function.
 */
#pragma warning disable 1591

namespace Horizon.Blazor.Components.Pages.ContasReceber.Relatorios
{
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.JSInterop;
    using MudBlazor;
    using Horizon.Application.DTOs.ContasReceber;
    using Horizon.Application.Services.Essenciais;
    using Horizon.Application.Services.ContasReceber.Relatorios;
    using Horizon.Domain.Entities.Essenciais;

    [Authorize(Roles = "ContasReceber.RelatorioAcrescimosDescontos,Administrador")]
    [Route("/relatorioacrescimodescontoreceber")]
    public partial class RelatorioAcrescimoDescontoReceber : ComponentBase
    {
        /// <summary>
        /// The JS runtime is used only to call the browser function `downloadFile` that saves the
        /// exported file.
        /// </summary>
        [Inject] private IJSRuntime JS { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;

        [Inject] private DocumentoService DocumentoService { get; set; } = default!;
        [Inject] private ClienteService ClienteService { get; set; } = default!;
        [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = default!;
        [Inject] private CentroCustoService CentroCustoService { get; set; } = default!;
        [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;

        /// <summary>
        /// The export service turns the rows from `RelatorioService` into file bytes, one method
        /// per format.
        /// </summary>
        [Inject] private AcrescimosDescontosReceberRelatorioExportService ExportService { get; set; } = default!;
        [Inject] private AcrescimosDescontosReceberRelatorioQueryService RelatorioService { get; set; } = default!;

        /// <summary>
        /// Single mutable filter shared by the modal, the Limpar methods and both exports. Its ids
        /// go to the query and its names are for display.
        /// </summary>
        private FiltroRelatorio filtro = new();

        /// <summary>
        /// These lists are loaded once in `OnInitializedAsync` and are the only data the search
        /// modal can offer.
        /// </summary>
        private List<Titularidade> listaTitularidades = new();
        private List<CentroCusto> listaCentrosCusto = new();
        private List<PlanoFinanceiro> listaPlanos = new();
        private List<Cliente> listaClientes = new();
        private List<Documento> listaDocumentos = new();

        private bool exibirModalPesquisa = false;
        private string tituloModalPesquisa = "";
        /// <summary>
        /// Records which list the modal is showing so `ReceberSelecaoModal` knows which type to
        /// cast the chosen item to and which filter fields to fill.
        /// </summary>
        private TipoPesquisa pesquisaAtual;
        /// <summary>
        /// Untyped so one modal can show any of the five entity lists. `GetCodigoItem` and
        /// `GetDescricaoItem` read its rows back by runtime type.
        /// </summary>
        private System.Collections.IEnumerable? itensPesquisa;

        /// <summary>
        /// The five loads run one after another, each awaited. If one throws, the lists after it
        /// keep their empty initial values.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
            listaPlanos = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", "Todos", "Ativos");
            listaClientes = await ClienteService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
        }

        private async Task GerarPdfAsync()
        {
            // All eight filter values are passed as they are, including null ids and dates. How
            // they narrow the result depends on the query service.
            var dados = await RelatorioService.ObterRelatorioAsync(
                filtro.TitularidadeId, filtro.CentroCustoId, filtro.PlanoFinanceiroId,
                filtro.ClienteId, filtro.DocumentoId, filtro.TipoMovimento,
                filtro.DataInicio, filtro.DataFim
            );

            // An empty result gives a warning and returns before export, so no empty file is
            // downloaded.
            if (!dados.Any())
            {
                Snackbar.Add("Nenhuma evolução (acréscimo ou desconto) encontrada para os filtros informados.", Severity.Warning);
                return;
            }

            var pdfBytes = ExportService.GerarPdf(dados);
            // The bytes are sent as Base64 text so the file content can be passed to JS interop as
            // a string, together with the file name and MIME type.
            var base64 = Convert.ToBase64String(pdfBytes);
            await JS.InvokeVoidAsync("downloadFile", "Relatorio_AcrescimosDescontos_Receber.pdf", "application/pdf", base64);
            Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        private async Task GerarCsvAsync()
        {
            // Same query and empty check as `GerarPdfAsync`. A new filter parameter must be added
            // to both calls.
            var dados = await RelatorioService.ObterRelatorioAsync(
                filtro.TitularidadeId, filtro.CentroCustoId, filtro.PlanoFinanceiroId,
                filtro.ClienteId, filtro.DocumentoId, filtro.TipoMovimento,
                filtro.DataInicio, filtro.DataFim
            );

            if (!dados.Any())
            {
                Snackbar.Add("Nenhuma evolução (acréscimo ou desconto) encontrada para os filtros informados.", Severity.Warning);
                return;
            }

            var csvBytes = ExportService.GerarCsv(dados);
            var base64 = Convert.ToBase64String(csvBytes);
            await JS.InvokeVoidAsync("downloadFile", "Relatorio_AcrescimosDescontos_Receber_BI.csv", "text/csv", base64);
            Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        private void AbrirPesquisa(TipoPesquisa tipo)
        {
            // `pesquisaAtual` is set before the list swap. A value with no matching case would
            // keep the previous items and title, yet the modal would still open.
            pesquisaAtual = tipo;
            switch (tipo)
            {
                case TipoPesquisa.Titularidade:
                    itensPesquisa = listaTitularidades;
                    tituloModalPesquisa = "Titularidades";
                    break;
                case TipoPesquisa.CentroCusto:
                    itensPesquisa = listaCentrosCusto;
                    tituloModalPesquisa = "Centros de Custo";
                    break;
                case TipoPesquisa.PlanoFinanceiro:
                    itensPesquisa = listaPlanos;
                    tituloModalPesquisa = "Planos Financeiros";
                    break;
                case TipoPesquisa.Cliente:
                    itensPesquisa = listaClientes;
                    tituloModalPesquisa = "Clientes";
                    break;
                case TipoPesquisa.Documento:
                    itensPesquisa = listaDocumentos;
                    tituloModalPesquisa = "Documentos";
                    break;
            }
            exibirModalPesquisa = true;
        }

        private void FecharModalPesquisa()
        {
            exibirModalPesquisa = false;
        }

        /// <summary>
        /// The hard cast depends on `pesquisaAtual` matching the list last opened. An item of
        /// another type would throw `InvalidCastException`. This method leaves
        /// `exibirModalPesquisa` unchanged.
        /// </summary>
        private void ReceberSelecaoModal(object selecionado)
        {
            switch (pesquisaAtual)
            {
                case TipoPesquisa.Titularidade:
                    var tit = (Titularidade)selecionado;
                    filtro.TitularidadeId = tit.Id; filtro.NomeTitularidade = tit.Nome; break;
                case TipoPesquisa.CentroCusto:
                    var cc = (CentroCusto)selecionado;
                    filtro.CentroCustoId = cc.Id; filtro.NomeCentroCusto = cc.Nome; break;
                case TipoPesquisa.PlanoFinanceiro:
                    var pf = (PlanoFinanceiro)selecionado;
                    // Plano financeiro has its display text in `Descricao`, not `Nome`.
                    // `GetDescricaoItem` uses the same field.
                    filtro.PlanoFinanceiroId = pf.Id; filtro.NomePlanoFinanceiro = pf.Descricao; break;
                case TipoPesquisa.Cliente:
                    var cli = (Cliente)selecionado;
                    filtro.ClienteId = cli.Id; filtro.NomeCliente = cli.Nome; break;
                case TipoPesquisa.Documento:
                    var doc = (Documento)selecionado;
                    filtro.DocumentoId = doc.Id; filtro.NomeDocumento = doc.Nome; break;
            }
        }

        /// <summary>
        /// Matches the runtime type against each of the five entity types. Any other object yields
        /// an empty code instead of throwing.
        /// </summary>
        private string GetCodigoItem(object obj)
        {
            if (obj is Titularidade t) return t.Codigo;
            if (obj is CentroCusto c) return c.Codigo;
            if (obj is PlanoFinanceiro p) return p.Codigo;
            if (obj is Cliente cl) return cl.Codigo;
            if (obj is Documento d) return d.Codigo;
            return "";
        }

        /// <summary>
        /// Must stay consistent with `ReceberSelecaoModal` so the text shown in the modal row is
        /// the text stored as the filter name.
        /// </summary>
        private string GetDescricaoItem(object obj)
        {
            if (obj is Titularidade t) return t.Nome;
            if (obj is CentroCusto c) return c.Nome;
            if (obj is PlanoFinanceiro p) return p.Descricao;
            if (obj is Cliente cl) return cl.Nome;
            if (obj is Documento d) return d.Nome;
            return "";
        }

        /// <summary>
        /// Each clear sets the id back to null and the display name back to "", so the next query
        /// is sent without that value.
        /// </summary>
        private void LimparTitularidade() { filtro.TitularidadeId = null; filtro.NomeTitularidade = ""; }
        private void LimparCentroCusto() { filtro.CentroCustoId = null; filtro.NomeCentroCusto = ""; }
        private void LimparPlano() { filtro.PlanoFinanceiroId = null; filtro.NomePlanoFinanceiro = ""; }
        private void LimparCliente() { filtro.ClienteId = null; filtro.NomeCliente = ""; }
        private void LimparDocumento() { filtro.DocumentoId = null; filtro.NomeDocumento = ""; }

        private enum TipoPesquisa { Titularidade, CentroCusto, PlanoFinanceiro, Cliente, Documento }
        private class FiltroRelatorio
        {
            public int? TitularidadeId { get; set; } public string NomeTitularidade { get; set; } = "";
            public int? CentroCustoId { get; set; } public string NomeCentroCusto { get; set; } = "";
            public int? PlanoFinanceiroId { get; set; } public string NomePlanoFinanceiro { get; set; } = "";
            public int? ClienteId { get; set; } public string NomeCliente { get; set; } = "";
            public int? DocumentoId { get; set; } public string NomeDocumento { get; set; } = "";
            public string TipoMovimento { get; set; } = "Todos";
            public DateTime? DataInicio { get; set; }
            public DateTime? DataFim { get; set; }
        }
    }
}
