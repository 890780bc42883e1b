/*
 * Renders a report page where the user picks one or more clients, an optional titularidade, an
 * optional cost center and an optional movement date range, then downloads the advance statement
 * as a PDF. OnInitializedAsync loads the active clients, titularidades and cost centers once, and
 * those lists feed both the client multi-select and the shared search modal. The modal's selection
 * and the clear actions write ids and display names into the private filtro object. GerarPdfAsync
 * reads filtro and the selected client ids, queries the report service, has the export service
 * build the PDF, and sends it to the browser through JS interop.
 */
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.Collections;
using System.Collections.Generic;
using Horizon.Application.Services.ContasReceber.Relatorios;

namespace Horizon.Blazor.Components.Pages.ContasReceber.Relatorios;

/// <summary>
/// In ASP.NET Core a comma-separated Roles list admits a user who holds any one of the listed
/// roles.
/// </summary>
[Authorize(Roles = "ContasReceber.RelatorioExtratoAdiantamento,Administrador")]
[Route("/relatorioextratoadiantamentocliente")]
public class RelatorioExtratoAdiantamentoCliente : ComponentBase
{
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private ClienteService ClienteService { get; set; } = null!;
    [Inject] private CentroCustoService CentroCustoService { get; set; } = null!;
    [Inject] private TitularidadeService TitularidadeService { get; set; } = null!;
    [Inject] private ExtratoAdiantamentoClienteRelatorioExportService ExportService { get; set; } = null!;
    [Inject] private ExtratoAdiantamentoClienteRelatorioQueryService RelatorioService { get; set; } = null!;

    /// <summary>
    /// Keeps each search filter's id and its shown name side by side, plus the date range; a null
    /// id means nothing has been chosen.
    /// </summary>
    private FiltroRelatorio filtro = new();

    /// <summary>
    /// Starts as an empty list, so pressing the button before picking a client stops at the warning
    /// in GerarPdfAsync.
    /// </summary>
    private IReadOnlyCollection<int> clientesSelecionadosIds { get; set; } = new List<int>();

    private List<Titularidade> listaTitularidades = new();
    private List<CentroCusto> listaCentrosCusto = new();
    private List<Cliente> listaClientes = new();

    // Estados da Modal
    private bool exibirModalPesquisa;
    private string tituloModalPesquisa = "";
    /// <summary>
    /// Records which search opened the modal, so ReceberSelecaoModal knows which entity type to
    /// cast the chosen object to.
    /// </summary>
    private TipoPesquisa pesquisaAtual;
    /// <summary>
    /// Points at one of the cached lists rather than a copy, so the modal shows exactly what
    /// OnInitializedAsync loaded.
    /// </summary>
    private IEnumerable? itensPesquisa;

    // --- Layout da página ---
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed constants that Blazor uses to diff renders; each nested
        // RenderFragment gets its own builder, so numbering restarts at 0 inside it.
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Extrato de Adiantamento de Clientes")));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(6);
        builder.AddComponentParameter(7, "Class", "pa-4");
        builder.AddComponentParameter(8, "Elevation", 3);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderFiltros);
        builder.CloseComponent();

        builder.OpenComponent<ModalPesquisaGenerica>(10);
        // Visibility is driven by page state; the callbacks below are created with this as
        // receiver, so Blazor re-renders this page after each one and the new flag reaches the
        // modal.
        builder.AddComponentParameter(11, "Exibindo", exibirModalPesquisa);
        builder.AddComponentParameter(12, "TituloModal", tituloModalPesquisa);
        builder.AddComponentParameter(13, "Itens", itensPesquisa);
        builder.AddComponentParameter(14, "GetCodigo", new Func<object, string>(GetCodigoItem));
        builder.AddComponentParameter(15, "GetDescricao", new Func<object, string>(GetDescricaoItem));
        builder.AddComponentParameter(16, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
        builder.AddComponentParameter(17, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
        builder.CloseComponent();
    }

    private void RenderFiltros(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h6);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Filtros")));
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(4);
        // The grid has 12 columns: the client select (6) plus titularidade (3) and cost center (3)
        // fill the first row at md width, so the two date pickers (3 + 3) wrap to a second row; on
        // xs every item spans 12.
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(grid =>
        {
            RenderItem(grid, 6, RenderSelecaoClientes);
            RenderItem(grid, 3, b => RenderCampoPesquisa(b, filtro.NomeTitularidade, "Titularidade", TipoPesquisa.Titularidade, LimparTitularidade));
            RenderItem(grid, 3, b => RenderCampoPesquisa(b, filtro.NomeCentroCusto, "Centro de Custo", TipoPesquisa.CentroCusto, LimparCentroCusto));
            // The setter lambdas write straight into filtro, so the chosen dates are read by
            // GerarPdfAsync without any other binding.
            RenderItem(grid, 3, b => RenderCampoData(b, "Movimento (Início)", filtro.DataMovimentoInicio, valor => filtro.DataMovimentoInicio = valor));
            RenderItem(grid, 3, b => RenderCampoData(b, "Movimento (Fim)", filtro.DataMovimentoFim, valor => filtro.DataMovimentoFim = valor));
        }));
        builder.CloseComponent();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "mt-4 d-flex gap-2");
        builder.OpenComponent<MudButton>(8);
        builder.AddComponentParameter(9, "Variant", Variant.Filled);
        builder.AddComponentParameter(10, "Color", Color.Error);
        builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarPdfAsync));
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Gerar PDF")));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Wraps content in a MudItem that is full width on small screens and takes md columns from the
    /// medium breakpoint up.
    /// </summary>
    private static void RenderItem(RenderTreeBuilder builder, int md, RenderFragment conteudo)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", md);
        builder.AddComponentParameter(3, "ChildContent", conteudo);
        builder.CloseComponent();
    }

    private void RenderSelecaoClientes(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<int>>(0);
        builder.AddComponentParameter(1, "Label", "Cliente(s) - Obrigatório");
        builder.AddComponentParameter(2, "MultiSelection", true);
        builder.AddComponentParameter(3, "Variant", Variant.Outlined);
        builder.AddComponentParameter(4, "SelectedValues", clientesSelecionadosIds);
        // The multi-select hands back a whole new collection on each change, which replaces the
        // stored one.
        builder.AddComponentParameter(5, "SelectedValuesChanged", EventCallback.Factory.Create<IReadOnlyCollection<int>>(this, valor => clientesSelecionadosIds = valor));
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(itens =>
        {
            // Emits one option per loaded client, with the id as value and the name as text; until
            // the initial load finishes the list is empty and no options appear.
            foreach (var cli in listaClientes)
            {
                itens.OpenComponent<MudSelectItem<int>>(7);
                itens.AddComponentParameter(8, "Value", cli.Id);
                itens.AddComponentParameter(9, "ChildContent", (RenderFragment)(b => b.AddContent(0, cli.Nome)));
                itens.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The field is read-only, so a value can only come from the search modal and leave through the
    /// adornment, which clears a chosen value since read-only fields hide the clear button. This
    /// keeps the id and the shown name set together.
    /// </summary>
    private void RenderCampoPesquisa(RenderTreeBuilder builder, string valor, string label, TipoPesquisa tipo, Action limpar)
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Value", valor);
        builder.AddComponentParameter(2, "Label", label);
        builder.AddComponentParameter(3, "Variant", Variant.Outlined);
        builder.AddComponentParameter(4, "ReadOnly", true);
        builder.AddComponentParameter(5, "Adornment", Adornment.End);
        // An empty value shows a search icon that opens the modal; once a value is set the icon
        // becomes a clear action.
        builder.AddComponentParameter(6, "AdornmentIcon", string.IsNullOrEmpty(valor) ? Icons.Material.Filled.Search : Icons.Material.Filled.Clear);
        builder.AddComponentParameter(7, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            // valor is the value captured at render time; because the page re-renders after every
            // selection or clear, it matches what the field shows.
            if (string.IsNullOrEmpty(valor))
                AbrirPesquisa(tipo);
            else
                limpar();
        }));
        builder.AddComponentParameter(8, "Clearable", true);
        builder.AddComponentParameter(9, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, limpar));
        builder.CloseComponent();
    }

    private void RenderCampoData(RenderTreeBuilder builder, string label, DateTime? valor, Action<DateTime?> alterar)
    {
        builder.OpenComponent<MudDatePicker>(0);
        builder.AddComponentParameter(1, "Label", label);
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "Date", valor);
        // Passes the picked date, or null when cleared, to the caller's setter.
        builder.AddComponentParameter(4, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, alterar));
        builder.CloseComponent();
    }

    /// <summary>
    /// The three lookups are awaited one after another, and the lists are kept for the component's
    /// lifetime.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
        listaClientes = await ClienteService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
    }

    /// <summary>
    /// A null or empty client selection, or a query that returns nothing, ends with a warning
    /// snackbar before any PDF is built.
    /// </summary>
    private async Task GerarPdfAsync()
    {
        // Bloqueia se nenhum cliente for selecionado
        if (clientesSelecionadosIds == null || !clientesSelecionadosIds.Any())
        {
            Snackbar.Add("Selecione pelo menos um Cliente para gerar o extrato.", Severity.Warning);
            return;
        }

        var dados = await RelatorioService.ObterExtratoAsync(filtro.TitularidadeId, filtro.CentroCustoId, clientesSelecionadosIds.ToList(), filtro.DataMovimentoInicio, filtro.DataMovimentoFim);
        if (!dados.Any())
        {
            Snackbar.Add("Nenhuma movimentação encontrada para o período/cliente informados.", Severity.Warning);
            return;
        }

        byte[] pdfBytes = ExportService.GerarPdf(dados);
        // JS interop carries the bytes as a base64 string, which grows the payload by about a
        // third: a 300 KB PDF becomes a 400 KB string.
        string base64 = Convert.ToBase64String(pdfBytes);
        // Calls a browser-side function named downloadFile with the file name, MIME type and
        // base64 content.
        await JS.InvokeVoidAsync("downloadFile", "Relatorio_ExtratoAdiantamento.pdf", "application/pdf", base64);
        Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }

    // --- Lógica da Modal de Pesquisa ---
    private void AbrirPesquisa(TipoPesquisa tipo)
    {
        pesquisaAtual = tipo;
        // Only the two enum values are handled; each one points the modal at its own list and sets
        // a matching title before the modal is shown.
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
        }
        exibirModalPesquisa = true;
    }

    private void FecharModalPesquisa() => exibirModalPesquisa = false;

    /// <summary>
    /// The cast holds because the modal lists only the items chosen in AbrirPesquisa for the same
    /// pesquisaAtual; storing id and name together keeps the field text in step with the filter
    /// value.
    /// </summary>
    private void ReceberSelecaoModal(object selecionado)
    {
        switch (pesquisaAtual)
        {
            case TipoPesquisa.Titularidade:
                var titularidadeSelecionada = (Titularidade)selecionado;
                filtro.TitularidadeId = titularidadeSelecionada.Id;
                filtro.NomeTitularidade = titularidadeSelecionada.Nome;
                break;
            case TipoPesquisa.CentroCusto:
                var ccSelecionado = (CentroCusto)selecionado;
                filtro.CentroCustoId = ccSelecionado.Id;
                filtro.NomeCentroCusto = ccSelecionado.Nome;
                break;
        }
    }

    /// <summary>
    /// Both accessors receive plain objects from the modal and pick the property by runtime type;
    /// any other type yields an empty string.
    /// </summary>
    private string GetCodigoItem(object obj) => obj is Titularidade t ? t.Codigo : (obj is CentroCusto cc ? cc.Codigo : "");
    private string GetDescricaoItem(object obj) => obj is Titularidade t ? t.Nome : (obj is CentroCusto cc ? cc?.Nome : "");

    // --- Funções de Limpeza ---
    private void LimparTitularidade() { filtro.TitularidadeId = null; filtro.NomeTitularidade = ""; }
    /// <summary>
    /// Sets the id back to null and the name to an empty string, which also turns the field's icon
    /// back into search.
    /// </summary>
    private void LimparCentroCusto() { filtro.CentroCustoId = null; filtro.NomeCentroCusto = ""; }

    /// <summary>
    /// Tells the shared modal which of the two lookups it is serving.
    /// </summary>
    private enum TipoPesquisa { Titularidade, CentroCusto }

    private class FiltroRelatorio
    {
        public int? TitularidadeId { get; set; }
        public int? CentroCustoId { get; set; }
        public DateTime? DataMovimentoInicio { get; set; }
        public DateTime? DataMovimentoFim { get; set; }

        /// <summary>
        /// Names default to an empty string rather than null, so the fields start empty and show
        /// the search icon.
        /// </summary>
        public string NomeTitularidade { get; set; } = "";
        public string NomeCentroCusto { get; set; } = "";
    }
}
