/*
 * Renders a report filter page by hand through BuildRenderTree. When a user with either listed
 * role opens it, the page loads active titularidades, cost centres and creditors, then lets the
 * user pick creditors, an optional titularidade and cost centre through a shared search modal, and
 * a movement date range. All choices live in component fields (filtro, credoresSelecionadosIds and
 * the modal state), and each EventCallback created with this as receiver makes the page render
 * again after its handler runs. Clicking the PDF button queries the report service, turns the rows
 * into a PDF and hands it to JavaScript as Base64 for download. AbrirPesquisa must run before
 * ReceberSelecaoModal, because the latter reads pesquisaAtual to know which type to cast the
 * chosen item to.
 */
using MudBlazor;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Application.Services.Essenciais;
using Horizon.Application.Services.ContasPagar.Relatorios;
using Horizon.Application.DTOs.ContasPagar;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Horizon.Blazor.Components.Pages.ContasPagar.Relatorios;

[Authorize(Roles = "ContasPagar.RelatorioExtratoAdiantamento,Administrador")]
[Route("/relatorioextratoadiantamentocredor")]
public class RelatorioExtratoAdiantamentoCredor : ComponentBase
{
    /// <summary>
    /// SVG path markup passed as the field's adornment icon while a lookup field is still empty.
    /// </summary>
    private const string IconePesquisa = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;

    [Inject] private CredorService CredorService { get; set; } = null!;
    [Inject] private CentroCustoService CentroCustoService { get; set; } = null!;
    [Inject] private TitularidadeService TitularidadeService { get; set; } = null!;

    [Inject] private ExtratoAdiantamentoCredorRelatorioExportService ExportService { get; set; } = null!;
    [Inject] private ExtratoAdiantamentoCredorRelatorioQueryService RelatorioService { get; set; } = null!;

    /// <summary>
    /// Keeps each lookup's Id for the query and its Nome for display; an empty Nome is what marks a
    /// lookup as not chosen.
    /// </summary>
    private FiltroRelatorio filtro = new();

    /// <summary>
    /// Bound to the multi-select; the SelectedValuesChanged handler replaces it with a new
    /// collection on each change.
    /// </summary>
    private IReadOnlyCollection<int> credoresSelecionadosIds { get; set; } = new List<int>();

    private List<Titularidade> listaTitularidades = new();
    private List<CentroCusto> listaCentrosCusto = new();
    private List<Credor> listaCredores = new();

    private bool exibirModalPesquisa = false;
    private TipoPesquisa pesquisaAtual;
    private string tituloModalPesquisa = "";
    /// <summary>
    /// Typed as non-generic IEnumerable so either the titularidade list or the cost-centre list can
    /// be handed to the same modal.
    /// </summary>
    private IEnumerable itensPesquisa = Enumerable.Empty<object>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(0, "Extrato de Adiantamento de Credores")));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(6);
        builder.AddComponentParameter(7, "Class", "pa-4");
        builder.AddComponentParameter(8, "Elevation", 3);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderizarFiltros);
        builder.CloseComponent();

        // The modal is always in the render tree; Exibindo alone decides whether it shows, so its
        // visibility follows exibirModalPesquisa on every render.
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

    private void RenderizarFiltros(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h6);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(0, "Filtros")));
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(4);
        // Widths use the 12-column grid: on md screens, creditors (6) plus titularidade (3) plus
        // cost centre (3) fill one row, and the two dates (3 + 3) start the next; on xs each item
        // spans the full width.
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(grid =>
        {
            AdicionarItem(grid, 0, 6, RenderizarCredores);
            AdicionarItem(grid, 1, 3, campo => RenderizarCampoPesquisa(campo, filtro.NomeTitularidade, "Titularidade", TipoPesquisa.Titularidade, LimparTitularidade));
            AdicionarItem(grid, 2, 3, campo => RenderizarCampoPesquisa(campo, filtro.NomeCentroCusto, "Centro de Custo", TipoPesquisa.CentroCusto, LimparCentroCusto));
            AdicionarItem(grid, 3, 3, campo => RenderizarData(campo, "Movimento (Início)", filtro.DataMovimentoInicio, valor => filtro.DataMovimentoInicio = valor));
            AdicionarItem(grid, 4, 3, campo => RenderizarData(campo, "Movimento (Fim)", filtro.DataMovimentoFim, valor => filtro.DataMovimentoFim = valor));
        }));
        builder.CloseComponent();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "mt-4 d-flex gap-2");
        builder.OpenComponent<MudButton>(8);
        builder.AddComponentParameter(9, "Variant", Variant.Filled);
        builder.AddComponentParameter(10, "Color", Color.Error);
        builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarPdfAsync));
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Gerar PDF")));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// OpenRegion gives each item its own sequence-number space, so every inner fragment can start
    /// numbering at 0 without clashing with its siblings.
    /// </summary>
    private static void AdicionarItem(RenderTreeBuilder builder, int sequencia, int md, RenderFragment conteudo)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", md);
        builder.AddAttribute(3, "ChildContent", conteudo);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void RenderizarCredores(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<int>>(0);
        builder.AddComponentParameter(1, "Label", "Credor(es) - Obrigatório");
        builder.AddComponentParameter(2, "MultiSelection", true);
        builder.AddComponentParameter(3, "Variant", Variant.Outlined);
        builder.AddComponentParameter(4, "SelectedValues", credoresSelecionadosIds);
        builder.AddComponentParameter(5, "SelectedValuesChanged", EventCallback.Factory.Create<IReadOnlyCollection<int>>(this, valores =>
        {
            credoresSelecionadosIds = valores;
        }));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(itens =>
        {
            // Options come from listaCredores, which stays empty until OnInitializedAsync
            // finishes, so the select has no options before then.
            foreach (var cre in listaCredores)
            {
                itens.OpenComponent<MudSelectItem<int>>(0);
                itens.AddComponentParameter(1, "Value", cre.Id);
                itens.AddAttribute(2, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, cre.Nome)));
                itens.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The field is read-only, so its value changes only through the modal selection or the limpar
    /// action.
    /// </summary>
    private void RenderizarCampoPesquisa(RenderTreeBuilder builder, string valor, string rotulo, TipoPesquisa tipo, Action limpar)
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Value", valor);
        builder.AddComponentParameter(2, "Label", rotulo);
        builder.AddComponentParameter(3, "Variant", Variant.Outlined);
        builder.AddComponentParameter(4, "ReadOnly", true);
        builder.AddComponentParameter(5, "Adornment", Adornment.End);
        // With a value chosen, the adornment becomes the clear button, since read-only fields
        // hide the built-in one.
        builder.AddComponentParameter(6, "AdornmentIcon", string.IsNullOrEmpty(valor) ? IconePesquisa : Icons.Material.Filled.Clear);
        // valor is captured when the field renders. Example: while empty, a click opens the modal;
        // once "X" is chosen and the page renders again, the same click calls limpar instead.
        builder.AddComponentParameter(7, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            if (string.IsNullOrEmpty(valor))
                AbrirPesquisa(tipo);
            else
                limpar();
        }));
        // The built-in clear button runs the same limpar action as the adornment.
        builder.AddComponentParameter(8, "Clearable", true);
        builder.AddComponentParameter(9, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, limpar));
        builder.CloseComponent();
    }

    private void RenderizarData(RenderTreeBuilder builder, string rotulo, DateTime? data, Action<DateTime?> alterar)
    {
        builder.OpenComponent<MudDatePicker>(0);
        builder.AddComponentParameter(1, "Label", rotulo);
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "Date", data);
        // The lambda writes the picked date straight into filtro; either date may stay null and is
        // passed as is to the query.
        builder.AddComponentParameter(4, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, alterar));
        builder.CloseComponent();
    }

    /// <summary>
    /// The three loads run one after another; any exception they throw is not caught here.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
        listaCredores = await CredorService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
    }

    private async Task GerarPdfAsync()
    {
        // Creditors are the only required filter; with none selected the method warns and returns
        // before any query runs.
        if (credoresSelecionadosIds == null || !credoresSelecionadosIds.Any())
        {
            Snackbar.Add("Selecione pelo menos um Credor para gerar o extrato.", Severity.Warning);
            return;
        }

        // Titularidade and cost centre go as null when cleared; ToList hands the service a List
        // built from the current selection.
        var dados = await RelatorioService.ObterExtratoAsync(
            filtro.TitularidadeId,
            filtro.CentroCustoId,
            credoresSelecionadosIds.ToList(),
            filtro.DataMovimentoInicio,
            filtro.DataMovimentoFim
        );

        // An empty result stops the export, so no PDF is built and no download is started.
        if (!dados.Any())
        {
            Snackbar.Add("Nenhuma movimentação encontrada para o período/credor informados.", Severity.Warning);
            return;
        }

        byte[] pdfBytes = ExportService.GerarPdf(dados);
        // The bytes are sent as a Base64 string for the JavaScript call, which relies on a
        // function named downloadFile being available on the page.
        var base64 = System.Convert.ToBase64String(pdfBytes);

        await JS.InvokeVoidAsync("downloadFile", "Relatorio_ExtratoAdiantamento_Credor.pdf", "application/pdf", base64);
        Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }

    private void AbrirPesquisa(TipoPesquisa tipo)
    {
        // Recorded so that ReceberSelecaoModal later knows which entity type the modal returned.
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
        }

        exibirModalPesquisa = true;
    }

    private void FecharModalPesquisa()
    {
        exibirModalPesquisa = false;
    }

    /// <summary>
    /// Casts by pesquisaAtual rather than by the object's runtime type, so the item must match the
    /// list opened last; this handler does not change exibirModalPesquisa.
    /// </summary>
    private void ReceberSelecaoModal(object? selecionado)
    {
        switch (pesquisaAtual)
        {
            case TipoPesquisa.Titularidade:
                var t = (Titularidade)selecionado;
                filtro.TitularidadeId = t.Id;
                filtro.NomeTitularidade = t.Nome;
                break;
            case TipoPesquisa.CentroCusto:
                var cc = (CentroCusto)selecionado;
                filtro.CentroCustoId = cc.Id;
                filtro.NomeCentroCusto = cc.Nome;
                break;
        }
    }

    /// <summary>
    /// Lets the modal show a code for either entity type; any other object yields an empty string.
    /// </summary>
    private string GetCodigoItem(object obj) => obj switch
    {
        Titularidade t => t.Codigo,
        CentroCusto cc => cc.Codigo,
        _ => ""
    };

    /// <summary>
    /// Same dispatch as GetCodigoItem, giving the Nome shown as the item's description.
    /// </summary>
    private string GetDescricaoItem(object obj) => obj switch
    {
        Titularidade t => t.Nome,
        CentroCusto cc => cc.Nome,
        _ => ""
    };

    /// <summary>
    /// Emptying the name also switches the field's adornment back to the search icon on the next
    /// render.
    /// </summary>
    private void LimparTitularidade()
    {
        filtro.TitularidadeId = null;
        filtro.NomeTitularidade = "";
    }
    private void LimparCentroCusto()
    {
        filtro.CentroCustoId = null;
        filtro.NomeCentroCusto = "";
    }

    /// <summary>
    /// Page-local filter state; the four optional filters start null and both names start empty,
    /// meaning nothing is chosen.
    /// </summary>
    private class FiltroRelatorio
    {
        public int? TitularidadeId { get; set; }
        public string NomeTitularidade { get; set; } = "";
        public int? CentroCustoId { get; set; }
        public string NomeCentroCusto { get; set; } = "";
        public DateTime? DataMovimentoInicio { get; set; }
        public DateTime? DataMovimentoFim { get; set; }
    }

    /// <summary>
    /// Tells the shared modal which lookup it is serving, set in AbrirPesquisa and read in
    /// ReceberSelecaoModal.
    /// </summary>
    private enum TipoPesquisa { Titularidade, CentroCusto }
}
