/*
 * Runs a cash flow matrix report page: it loads five lookup lists once at start-up, lets the user
 * fill a filter through one shared search modal, queries the dashboard service for a matrix and
 * exports that matrix as PDF or CSV through a JavaScript download call. The filter and its display
 * names are shared state. AbrirPesquisa, ReceberSelecaoModal and LimparCampo write to them, and
 * ConsultarAsync reads them. AbrirPesquisa must run before ReceberSelecaoModal, because the
 * selection is cast according to the type it stored.
 */
using Horizon.Application.DTOs.Relatorios.FluxosCaixa;
using Horizon.Application.Services.Essenciais;
using Horizon.Application.Services.FluxosCaixa;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using System.Collections;

namespace Horizon.Blazor.Components.Pages.FluxosCaixa;

public partial class RelatorioFluxoCaixaMatriz : ComponentBase
{
    /// <summary>
    /// Chooses which lookup list the shared modal shows and which filter field a selection fills.
    /// </summary>
    private enum TipoPesquisa { Titularidade, Cliente, Credor, CentroCusto, Documento }

    [Inject] private IJSRuntime JS { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private DocumentoService DocumentoService { get; set; } = default!;
    [Inject] private CentroCustoService CentroCustoService { get; set; } = default!;
    [Inject] private CredorService CredorService { get; set; } = default!;
    [Inject] private ClienteService ClienteService { get; set; } = default!;
    [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
    [Inject] private FluxoCaixaMatrizExportService ExportService { get; set; } = default!;
    [Inject] private FluxoCaixaDashboardService DashboardService { get; set; } = default!;

    /// <summary>
    /// Fixed pt-BR culture keeps currency output independent of the server culture; 1234.5 formats
    /// as R$ 1.234,50.
    /// </summary>
    private static readonly System.Globalization.CultureInfo CultureBr = new("pt-BR");

    /// <summary>
    /// Filter sent to ObterDadosMatrizAsync; its Id fields are set by ReceberSelecaoModal and
    /// cleared by LimparCampo or replaced whole by LimparTudo.
    /// </summary>
    private FiltroFluxoCaixaDto filtro = new();
    private FluxoCaixaMatrizDto? matriz;
    /// <summary>
    /// Distinct Titularidade values from the current matrix rows, sorted with the default string
    /// order and rebuilt at the end of each query.
    /// </summary>
    private List<string> TitularidadesOrdenadas = [];
    private bool carregando;

    private bool exibirDetalhe;
    private List<FluxoCaixaDetalheDto>? itensDetalhe;
    private string tituloDetalhe = "";

    private readonly DialogOptions _dialogOptions = new()
    {
        MaxWidth = MaxWidth.Large,
        FullWidth = true,
        CloseOnEscapeKey = true
    };

    private bool exibirModalPesquisa;
    private TipoPesquisa pesquisaAtual;
    /// <summary>
    /// Non-generic so one modal can list any of the five entity types; items are read back through
    /// GetCodigoItem and GetDescricaoItem.
    /// </summary>
    private IEnumerable? itensPesquisa;
    private string tituloModalPesquisa = "";

    /// <summary>
    /// Display names kept in step with the matching Id in filtro by the selection and clearing
    /// methods.
    /// </summary>
    private string NomeTitularidade = "", NomeCliente = "", NomeCredor = "", NomeCentroCusto = "", NomeDocumento = "";

    private List<Titularidade> listaTitularidades = [];
    private List<Cliente> listaClientes = [];
    private List<Credor> listaCredores = [];
    private List<CentroCusto> listaCentrosCusto = [];
    private List<Documento> listaDocumentos = [];

    /// <summary>
    /// Keeps the caller's list by reference for the detail dialog; the title joins the three keys
    /// with the date as dd/MM/yyyy.
    /// </summary>
    private void AbrirDetalhe(string titularidade, string credorCliente, DateTime data, List<FluxoCaixaDetalheDto> itens)
    {
        tituloDetalhe = $"{titularidade} - {credorCliente} - {data:dd/MM/yyyy}";
        itensDetalhe = itens;
        exibirDetalhe = true;
    }

    /// <summary>
    /// Zero prints as a dash rather than R$ 0,00, so empty cells stand out.
    /// </summary>
    private string FormatarValor(decimal v) => v == 0 ? "-" : v.ToString("C2", CultureBr);
    /// <summary>
    /// Zero is caught first, so the v &gt;= 0 branch only ever sees positive values.
    /// </summary>
    private string ClasseValor(decimal v) => v == 0 ? "" : v >= 0 ? "valor-positivo" : "valor-negativo";

    protected override async Task OnInitializedAsync()
    {
        // Each call is awaited in turn and passes "Ativos"; the modal later shows these cached
        // lists without reloading them.
        listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaClientes = await ClienteService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaCredores = await CredorService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
        listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
    }

    private async Task ConsultarAsync()
    {
        // The finally block resets carregando even when the service throws.
        carregando = true;
        try
        {
            matriz = await DashboardService.ObterDadosMatrizAsync(filtro);
            // A null or empty result only shows an informational message. matriz is still
            // replaced, so the previous result is gone.
            if (matriz is null || !matriz.Linhas.Any())
                Snackbar.Add("Nenhum lançamento em aberto encontrado para os filtros informados.", Severity.Info);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Erro ao consultar: {ex.Message}", Severity.Error);
        }
        finally
        {
            carregando = false;
        }

        // This runs after the try block. If the query threw, matriz keeps its earlier value and
        // the titularidade list is rebuilt from that.
        if (matriz is not null && matriz.Linhas.Any())
            TitularidadesOrdenadas = matriz.Linhas.Select(l => l.Titularidade).Distinct().OrderBy(t => t).ToList();
        else
            TitularidadesOrdenadas.Clear();
    }

    private async Task GerarPdfAsync()
    {
        // Exporting needs at least one row. The bytes are sent base64-encoded because the JS
        // interop call takes a string together with the file name and MIME type.
        if (matriz is null || !matriz.Linhas.Any()) return;
        try
        {
            var bytes = ExportService.GerarPdf(matriz);
            await JS.InvokeVoidAsync("downloadFile", "FluxoDeCaixa_Matriz.pdf", "application/pdf", Convert.ToBase64String(bytes));
            Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }
        catch (Exception ex)
        {
            Snackbar.Add(ex.Message, Severity.Error);
        }
    }

    private async Task GerarCsvAsync()
    {
        if (matriz is null || !matriz.Linhas.Any()) return;
        try
        {
            // Same flow as GerarPdfAsync, with CSV content from GerarCsvParaBi.
            var bytes = ExportService.GerarCsvParaBi(matriz);
            await JS.InvokeVoidAsync("downloadFile", "FluxoDeCaixa_BI.csv", "text/csv", Convert.ToBase64String(bytes));
            Snackbar.Add("CSV gerado com sucesso.", Severity.Success);
        }
        catch (Exception ex)
        {
            Snackbar.Add(ex.Message, Severity.Error);
        }
    }

    private void LimparTudo()
    {
        // A new filter object drops every Id at once, and the names are blanked together with it
        // so the display matches.
        filtro = new FiltroFluxoCaixaDto();
        NomeTitularidade = NomeCliente = NomeCredor = NomeCentroCusto = NomeDocumento = "";
        matriz = null;
    }

    private void AbrirPesquisa(TipoPesquisa tipo)
    {
        pesquisaAtual = tipo;
        // itensPesquisa points at the cached list itself; an unlisted tipo would keep the previous
        // items and title.
        switch (tipo)
        {
            case TipoPesquisa.Titularidade: itensPesquisa = listaTitularidades; tituloModalPesquisa = "Titularidades"; break;
            case TipoPesquisa.Cliente: itensPesquisa = listaClientes; tituloModalPesquisa = "Clientes"; break;
            case TipoPesquisa.Credor: itensPesquisa = listaCredores; tituloModalPesquisa = "Credores"; break;
            case TipoPesquisa.CentroCusto: itensPesquisa = listaCentrosCusto; tituloModalPesquisa = "Centros de Custo"; break;
            case TipoPesquisa.Documento: itensPesquisa = listaDocumentos; tituloModalPesquisa = "Documentos"; break;
        }
        exibirModalPesquisa = true;
    }

    private void LimparCampo(TipoPesquisa tipo)
    {
        switch (tipo)
        {
            case TipoPesquisa.Titularidade: filtro.TitularidadeId = null; NomeTitularidade = ""; break;
            case TipoPesquisa.Cliente: filtro.ClienteId = null; NomeCliente = ""; break;
            case TipoPesquisa.Credor: filtro.CredorId = null; NomeCredor = ""; break;
            case TipoPesquisa.CentroCusto: filtro.CentroCustoId = null; NomeCentroCusto = ""; break;
            case TipoPesquisa.Documento: filtro.DocumentoId = null; NomeDocumento = ""; break;
        }
    }

    private void ReceberSelecaoModal(object selecionado)
    {
        switch (pesquisaAtual)
        {
            case TipoPesquisa.Titularidade:
                // The cast assumes that the modal returns an item of the type recorded in
                // pesquisaAtual; a mismatch throws InvalidCastException.
                var t = (Titularidade)selecionado;
                filtro.TitularidadeId = t.Id; NomeTitularidade = t.Nome; break;
            case TipoPesquisa.Cliente:
                var c = (Cliente)selecionado;
                filtro.ClienteId = c.Id; NomeCliente = c.Nome; break;
            case TipoPesquisa.Credor:
                var cr = (Credor)selecionado;
                filtro.CredorId = cr.Id; NomeCredor = cr.Nome; break;
            case TipoPesquisa.CentroCusto:
                var cc = (CentroCusto)selecionado;
                filtro.CentroCustoId = cc.Id; NomeCentroCusto = cc.Nome; break;
            case TipoPesquisa.Documento:
                var d = (Documento)selecionado;
                filtro.DocumentoId = d.Id; NomeDocumento = d.Nome; break;
        }
    }

    /// <summary>
    /// Matches on the runtime type; null or any other type yields an empty string.
    /// </summary>
    private string GetCodigoItem(object obj) => obj switch
    {
        Titularidade t => t.Codigo,
        Cliente c => c.Codigo,
        Credor cr => cr.Codigo,
        CentroCusto cc => cc.Codigo,
        Documento d => d.Codigo,
        _ => ""
    };

    private string GetDescricaoItem(object obj) => obj switch
    {
        Titularidade t => t.Nome,
        Cliente c => c.Nome,
        Credor cr => cr.Nome,
        CentroCusto cc => cc.Nome,
        Documento d => d.Nome,
        _ => ""
    };
}
