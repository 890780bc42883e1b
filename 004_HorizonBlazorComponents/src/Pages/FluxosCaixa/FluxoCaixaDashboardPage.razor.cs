/*
 * Blazor page that collects optional filters for a cash-flow dashboard, fetches chart data for
 * them and hands each data series to a JavaScript chart helper. The five lookup lists are loaded
 * once at initialisation. One shared search modal shows whichever list AbrirPesquisa points it at,
 * and ReceberSelecaoModal writes the chosen item's Id and name into the filter. ConsultarAsync
 * fetches the data and raises a flag that OnAfterRenderAsync consumes, so the JavaScript drawing
 * runs after the page has re-rendered with the new results. DisposeAsync destroys the same five
 * charts by their canvas ids.
 */
using Horizon.Application.DTOs.Relatorios.FluxosCaixa;
using Horizon.Application.Services.Essenciais;
using Horizon.Application.Services.FluxosCaixa;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.FluxosCaixa;

[Route("/fluxocaixadashboard")]
public partial class FluxoCaixaDashboardPage : ComponentBase, IAsyncDisposable
{
    [Inject] private IJSRuntime JS { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private DocumentoService DocumentoService { get; set; } = default!;
    [Inject] private CentroCustoService CentroCustoService { get; set; } = default!;
    [Inject] private CredorService CredorService { get; set; } = default!;
    [Inject] private ClienteService ClienteService { get; set; } = default!;
    [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
    [Inject] private FluxoCaixaDashboardService DashboardService { get; set; } = default!;

    /// <summary>
    /// Holds only the selected Ids, sent unchanged to the dashboard service; LimparTudo replaces
    /// the whole instance.
    /// </summary>
    private FiltroFluxoCaixaDto filtro = new();
    /// <summary>
    /// Stays null before the first query, after LimparTudo, or when the service returns null.
    /// </summary>
    private FluxoCaixaGraficosDto? graficos;
    private bool carregando;
    /// <summary>
    /// Set by ConsultarAsync and reset by OnAfterRenderAsync, so the charts are drawn once per
    /// query rather than on every render.
    /// </summary>
    private bool precisaRenderizarGraficos;

    private bool exibirModalPesquisa;
    /// <summary>
    /// Remembers which list the modal is showing; ReceberSelecaoModal depends on it to cast the
    /// selected object.
    /// </summary>
    private TipoPesquisa pesquisaAtual;
    private string tituloModalPesquisa = "";
    /// <summary>
    /// Non-generic IEnumerable so the single modal can hold any of the five entity lists.
    /// </summary>
    private System.Collections.IEnumerable? itensPesquisa;

    /// <summary>
    /// Display names for the chosen filters, kept in step with the matching Ids in filtro.
    /// </summary>
    private string NomeTitularidade = "";
    private string NomeCliente = "";
    private string NomeCredor = "";
    private string NomeCentroCusto = "";
    private string NomeDocumento = "";

    private List<Titularidade> listaTitularidades = [];
    private List<Cliente> listaClientes = [];
    private List<Credor> listaCredores = [];
    private List<CentroCusto> listaCentrosCusto = [];
    private List<Documento> listaDocumentos = [];

    private enum TipoPesquisa { Titularidade, Cliente, Credor, CentroCusto, Documento }

    protected override async Task OnInitializedAsync()
    {
        // The lists are fetched one after another, with the same empty text arguments each time,
        // and are not reloaded while the page is alive.
        listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaClientes = await ClienteService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaCredores = await CredorService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
        listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs after every render, but draws only when a query has finished and produced a
        // non-null result.
        if (precisaRenderizarGraficos && graficos != null)
        {
            // The flag is cleared before the awaited JavaScript calls, so a render that happens
            // during them does not draw the charts a second time.
            precisaRenderizarGraficos = false;
            await RenderizarGraficosAsync();
        }
    }

    private async Task ConsultarAsync()
    {
        // The finally block clears this even when the service throws.
        carregando = true;
        try
        {
            graficos = await DashboardService.ObterDadosGraficosAsync(filtro);
            // The flag is raised even for empty results, so empty series are still drawn and
            // earlier chart contents are replaced.
            precisaRenderizarGraficos = true;

            // The message appears when the result is null or all five series are empty; if only
            // Mensal has one item, no message is shown.
            if (graficos == null || (!graficos.Mensal.Any() && !graficos.PorPlanoFinanceiro.Any() && !graficos.PorCentroCusto.Any() && !graficos.PorCredor.Any() && !graficos.PorCliente.Any()))
            {
                Snackbar.Add("Nenhum lançamento em aberto encontrado para os filtros informados.", Severity.Info);
            }
        }
        catch (Exception ex)
        {
            // On failure graficos keeps its previous value and no redraw is requested.
            Snackbar.Add($"Erro ao consultar: {ex.Message}", Severity.Error);
        }
        finally
        {
            carregando = false;
        }
    }

    private async Task RenderizarGraficosAsync()
    {
        if (graficos == null) return;

        // Each call passes a canvas id, a chart type, labels, values, two colours and a false
        // flag. Labels and values come from the same list in the same order, so index i of one
        // matches index i of the other.
        await JS.InvokeVoidAsync("fluxoCaixaCharts.render", "chartMensal", "bar",
            graficos.Mensal.Select(g => g.Descricao).ToArray(),
            graficos.Mensal.Select(g => g.Valor).ToArray(),
            "#66BB6A", "#EF5350",
            false);

        // The pie and doughnut charts pass null for both colours.
        await JS.InvokeVoidAsync("fluxoCaixaCharts.render", "chartPlano", "pie",
            graficos.PorPlanoFinanceiro.Select(g => g.Descricao).ToArray(),
            graficos.PorPlanoFinanceiro.Select(g => g.Valor).ToArray(),
            null, null, false);

        await JS.InvokeVoidAsync("fluxoCaixaCharts.render", "chartCentroCusto", "doughnut",
            graficos.PorCentroCusto.Select(g => g.Descricao).ToArray(),
            graficos.PorCentroCusto.Select(g => g.Valor).ToArray(),
            null, null, false);

        await JS.InvokeVoidAsync("fluxoCaixaCharts.render", "chartCredor", "bar",
            graficos.PorCredor.Select(g => g.Descricao).ToArray(),
            graficos.PorCredor.Select(g => g.Valor).ToArray(),
            "#EF5350", "#EF5350", false);

        await JS.InvokeVoidAsync("fluxoCaixaCharts.render", "chartCliente", "bar",
            graficos.PorCliente.Select(g => g.Descricao).ToArray(),
            graficos.PorCliente.Select(g => g.Valor).ToArray(),
            "#66BB6A", "#66BB6A", false);
    }

    private void LimparTudo()
    {
        // Clears the filter, the display names and the results, but keeps the lookup lists already
        // loaded.
        filtro = new FiltroFluxoCaixaDto();
        NomeTitularidade = NomeCliente = NomeCredor = NomeCentroCusto = NomeDocumento = "";
        graficos = null;
    }

    private void AbrirPesquisa(TipoPesquisa tipo)
    {
        // The kind is stored before the modal opens so that the later selection callback knows
        // which type to expect.
        pesquisaAtual = tipo;
        switch (tipo)
        {
            case TipoPesquisa.Titularidade: itensPesquisa = listaTitularidades; tituloModalPesquisa = "Titularidades"; break;
            case TipoPesquisa.Cliente: itensPesquisa = listaClientes; tituloModalPesquisa = "Clientes"; break;
            case TipoPesquisa.Credor: itensPesquisa = listaCredores; tituloModalPesquisa = "Credores"; break;
            case TipoPesquisa.CentroCusto: itensPesquisa = listaCentrosCusto; tituloModalPesquisa = "Centros de Custo"; break;
            case TipoPesquisa.Documento: itensPesquisa = listaDocumentos; tituloModalPesquisa = "Documentos"; break;
        }
        // Opening the modal is left for last, after the list and title have been chosen.
        exibirModalPesquisa = true;
    }

    private void LimparCampo(TipoPesquisa tipo)
    {
        switch (tipo)
        {
            // The Id and the display name are cleared together so the text never shows a filter
            // that is no longer applied.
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
                // This cast matches the list AbrirPesquisa assigned for the same kind; an object
                // of another type would throw InvalidCastException.
                var titularidade = (Titularidade)selecionado;
                filtro.TitularidadeId = titularidade.Id; NomeTitularidade = titularidade.Nome;
                break;
            case TipoPesquisa.Cliente:
                var cliente = (Cliente)selecionado;
                filtro.ClienteId = cliente.Id; NomeCliente = cliente.Nome;
                break;
            case TipoPesquisa.Credor:
                var credor = (Credor)selecionado;
                filtro.CredorId = credor.Id; NomeCredor = credor.Nome;
                break;
            case TipoPesquisa.CentroCusto:
                var centroCusto = (CentroCusto)selecionado;
                filtro.CentroCustoId = centroCusto.Id; NomeCentroCusto = centroCusto.Nome;
                break;
            case TipoPesquisa.Documento:
                var documento = (Documento)selecionado;
                filtro.DocumentoId = documento.Id; NomeDocumento = documento.Nome;
                break;
        }
    }

    private string GetCodigoItem(object obj)
    {
        // Type tests cover the five entity types in order; any other object, including null,
        // yields an empty string.
        if (obj is Titularidade titularidade) return titularidade.Codigo;
        if (obj is Cliente cliente) return cliente.Codigo;
        if (obj is Credor credor) return credor.Codigo;
        if (obj is CentroCusto centro) return centro.Codigo;
        if (obj is Documento documento) return documento.Codigo;
        return "";
    }

    private string GetDescricaoItem(object obj)
    {
        // Mirrors GetCodigoItem but returns Nome; the same fallback to an empty string applies.
        if (obj is Titularidade titularidade) return titularidade.Nome;
        if (obj is Cliente cliente) return cliente.Nome;
        if (obj is Credor credor) return credor.Nome;
        if (obj is CentroCusto centro) return centro.Nome;
        if (obj is Documento documento) return documento.Nome;
        return "";
    }

    public async ValueTask DisposeAsync()
    {
        // Destroys the five canvas ids that RenderizarGraficosAsync draws, one at a time.
        await JS.InvokeVoidAsync("fluxoCaixaCharts.destroy", "chartMensal");
        await JS.InvokeVoidAsync("fluxoCaixaCharts.destroy", "chartPlano");
        await JS.InvokeVoidAsync("fluxoCaixaCharts.destroy", "chartCentroCusto");
        await JS.InvokeVoidAsync("fluxoCaixaCharts.destroy", "chartCredor");
        await JS.InvokeVoidAsync("fluxoCaixaCharts.destroy", "chartCliente");
    }
}
