/*
 * Renders a role-restricted accounts-receivable report page whose filter form is built by hand
 * with RenderTreeBuilder and MudBlazor components. At startup it loads five lookup lists, and each
 * lookup field opens one shared search modal fed from the cached list that field needs. A pick in
 * the modal writes both an Id and a display name into the filter, and pesquisaAtual, set when the
 * modal opens, decides which pair is written. The PDF and CSV buttons send the same filter to the
 * query service, export the rows to bytes, and pass them as base64 to a JavaScript downloadFile
 * function.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Services.ContasReceber.Relatorios;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.Collections;

namespace Horizon.Blazor.Components.Pages.ContasReceber.Relatorios;

/// <summary>
/// The comma-separated Roles list admits a user who holds either role.
/// </summary>
[Authorize(Roles = "ContasReceber.RelatorioContasReceber,Administrador")]
[Route("/relatoriocontasreceber")]
public class RelatorioContasReceberPage : ComponentBase
{
    /// <summary>
    /// Used only to call the page-level JavaScript function downloadFile, which must be defined for
    /// the export buttons to deliver a file.
    /// </summary>
    [Inject] private IJSRuntime JS { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;

    [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = default!;
    [Inject] private CentroCustoService CentroCustoService { get; set; } = default!;
    [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
    [Inject] private DocumentoService DocumentoService { get; set; } = default!;
    [Inject] private ClienteService ClienteService { get; set; } = default!;

    [Inject] private ContasReceberRelatorioExportService ExportService { get; set; } = default!;
    [Inject] private ContasReceberRelatorioQueryService RelatorioService { get; set; } = default!;

    /// <summary>
    /// Single mutable filter shared by every field and both export buttons; each handler writes
    /// into it, and the next render reads it back.
    /// </summary>
    private FiltroRelatorio filtro = new();

    /// <summary>
    /// Filled once in OnInitializedAsync and never reloaded, so the modal shows these lists as they
    /// stood when the page opened.
    /// </summary>
    private List<Titularidade> listaTitularidades = [];
    private List<CentroCusto> listaCentrosCusto = [];
    private List<Cliente> listaClientees = [];
    private List<Documento> listaDocumentos = [];
    private List<PlanoFinanceiro> listaPlanos = [];

    /// <summary>
    /// Set true only by AbrirPesquisa and false only by FecharModalPesquisa; the modal is always
    /// rendered and this flag drives its visibility.
    /// </summary>
    private bool exibirModalPesquisa;
    /// <summary>
    /// Remembers which field opened the modal so ReceberSelecaoModal knows which type to cast the
    /// selection to and which filter pair to fill.
    /// </summary>
    private TipoPesquisa pesquisaAtual;
    private string tituloModalPesquisa = "";
    /// <summary>
    /// Non-generic so one modal can list any of the five entity types; it stays null until
    /// AbrirPesquisa first runs.
    /// </summary>
    private IEnumerable itensPesquisa;

    private enum TipoPesquisa
    {
        Titularidade,
        CentroCusto,
        Cliente,
        Documento,
        PlanoFinanceiro
    }

    /// <summary>
    /// Each lookup keeps an Id for the query and a name for display. A null Id with an empty name
    /// means nothing is chosen.
    /// </summary>
    private class FiltroRelatorio
    {
        public int? TitularidadeId { get; set; }
        public int? CentroCustoId { get; set; }
        public int? ClienteId { get; set; }
        public int? DocumentoId { get; set; }
        public int? PlanoFinanceiroId { get; set; }

        /// <summary>
        /// An empty name is what AdicionarCampoPesquisa tests to pick the Search icon rather than
        /// the Clear icon.
        /// </summary>
        public string NomeTitularidade { get; set; } = "";
        public string NomeCentroCusto { get; set; } = "";
        public string NomeCliente { get; set; } = "";
        public string NomeDocumento { get; set; } = "";
        public string NomePlanoFinanceiro { get; set; } = "";

        /// <summary>
        /// Both dates and both values are nullable, so either bound can be left unset and reaches
        /// the query service as null.
        /// </summary>
        public DateTime? VencimentoInicio { get; set; }
        public DateTime? VencimentoFim { get; set; }

        public decimal? ValorMinimo { get; set; }
        public decimal? ValorMaximo { get; set; }
    }

    /// <summary>
    /// Sequence numbers are literals fixed per builder. Each nested RenderFragment gets its own
    /// builder, so numbering restarts at 0 inside it without clashing with the outer numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(0, "Relatório de Contas a Receber")));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(6);
        builder.AddComponentParameter(7, "Class", "pa-4");
        builder.AddComponentParameter(8, "Elevation", 3);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(papel =>
        {
            papel.OpenComponent<MudText>(0);
            papel.AddComponentParameter(1, "Typo", Typo.h6);
            papel.AddComponentParameter(2, "Class", "mb-4");
            papel.AddComponentParameter(3, "ChildContent", (RenderFragment)(subtitulo => subtitulo.AddContent(0, "Filtros")));
            papel.CloseComponent();

            papel.OpenComponent<MudGrid>(4);
            // Each helper receives a distinct sequence (0 to 8) and wraps its output in a region,
            // so the identical inner numbers used by repeated helper calls stay distinct when the
            // renderer diffs.
            papel.AddComponentParameter(5, "ChildContent", (RenderFragment)(grade =>
            {
                // The current name is read at render time. After a pick or clear, the
                // EventCallback re-renders the page, and the field shows the new value.
                AdicionarCampoPesquisa(grade, 0, "Titularidade", filtro.NomeTitularidade, TipoPesquisa.Titularidade, LimparTitularidade);
                AdicionarCampoPesquisa(grade, 1, "Centro de Custo", filtro.NomeCentroCusto, TipoPesquisa.CentroCusto, LimparCentroCusto);
                AdicionarCampoPesquisa(grade, 2, "Cliente", filtro.NomeCliente, TipoPesquisa.Cliente, LimparCliente);
                AdicionarCampoPesquisa(grade, 3, "Documento", filtro.NomeDocumento, TipoPesquisa.Documento, LimparDocumento);
                AdicionarCampoPesquisa(grade, 4, "Plano Financeiro", filtro.NomePlanoFinanceiro, TipoPesquisa.PlanoFinanceiro, LimparPlano);

                // The lambdas write straight into filtro. Because the callback is created with
                // this as receiver, the page re-renders after each change.
                AdicionarCampoValor(grade, 5, "Valor Mínimo", filtro.ValorMinimo, valor => filtro.ValorMinimo = valor);
                AdicionarCampoValor(grade, 6, "Valor Máximo", filtro.ValorMaximo, valor => filtro.ValorMaximo = valor);

                AdicionarCampoData(grade, 7, "Vencimento Inicial", filtro.VencimentoInicio, data => filtro.VencimentoInicio = data);
                AdicionarCampoData(grade, 8, "Vencimento Final", filtro.VencimentoFim, data => filtro.VencimentoFim = data);
            }));
            papel.CloseComponent();

            papel.OpenElement(6, "div");
            papel.AddAttribute(7, "class", "mt-4 d-flex gap-2");

            papel.OpenComponent<MudButton>(8);
            papel.AddComponentParameter(9, "Variant", Variant.Filled);
            papel.AddComponentParameter(10, "Color", Color.Error);
            // GerarPdfAsync is awaited by the callback, and the page re-renders once it finishes.
            papel.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarPdfAsync));
            papel.AddComponentParameter(12, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Gerar PDF")));
            papel.CloseComponent();

            papel.OpenComponent<MudButton>(13);
            papel.AddComponentParameter(14, "Variant", Variant.Filled);
            papel.AddComponentParameter(15, "Color", Color.Success);
            papel.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarCsvAsync));
            papel.AddComponentParameter(17, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Gerar CSV")));
            papel.CloseComponent();

            papel.CloseElement();
        }));
        builder.CloseComponent();

        // Top-level sequence 10 follows the MudPaper numbers 6 to 9. The modal gets its list,
        // title and the two delegates that turn any item into a code and a description.
        builder.OpenComponent<ModalPesquisaGenerica>(10);
        builder.AddComponentParameter(11, "Exibindo", exibirModalPesquisa);
        builder.AddComponentParameter(12, "TituloModal", tituloModalPesquisa);
        builder.AddComponentParameter(13, "Itens", itensPesquisa);
        builder.AddComponentParameter(14, "GetCodigo", new Func<object, string>(GetCodigoItem));
        builder.AddComponentParameter(15, "GetDescricao", new Func<object, string>(GetDescricaoItem));
        builder.AddComponentParameter(16, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
        // Closing without a pick changes no filter value; it only hides the modal.
        builder.AddComponentParameter(17, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds one read-only lookup field. Its text changes only through a pick in the search modal
    /// or the adornment, which clears a chosen value since read-only fields hide the clear button,
    /// so the Id and the name shown in the filter always change together.
    /// </summary>
    private void AdicionarCampoPesquisa(RenderTreeBuilder builder, int sequencia, string rotulo, string valor, TipoPesquisa tipo, Action limpar)
    {
        // The region gives this helper its own sequence space, so the same inner numbers 0 to 9
        // can be reused on each of the five calls.
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", 4);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudTextField<string>>(0);
            item.AddComponentParameter(1, "Value", valor);
            item.AddComponentParameter(2, "Label", rotulo);
            item.AddComponentParameter(3, "Variant", Variant.Outlined);
            item.AddComponentParameter(4, "ReadOnly", true);
            item.AddComponentParameter(5, "Adornment", Adornment.End);
            // The icon reflects the current state, for example an empty name shows Search and a
            // chosen name shows Clear.
            item.AddComponentParameter(6, "AdornmentIcon", string.IsNullOrEmpty(valor) ? Icons.Material.Filled.Search : Icons.Material.Filled.Clear);
            // One adornment serves two purposes. With no value, a click opens the modal for this
            // tipo. After a pick such as a client, the name is non-empty, so the next click calls
            // limpar, which resets both Id and name and turns the icon back to Search.
            item.AddComponentParameter(7, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                if (string.IsNullOrEmpty(valor))
                    AbrirPesquisa(tipo);
                else
                    limpar();
            }));
            item.AddComponentParameter(8, "Clearable", true);
            // The clear button also goes through limpar, so the Id and the name are reset together
            // here as well.
            item.AddComponentParameter(9, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, limpar));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds a nullable decimal field in a two-column-wide cell. Its ValueChanged pushes each edit
    /// through atualizar into filtro, so the field keeps no value of its own.
    /// </summary>
    private void AdicionarCampoValor(RenderTreeBuilder builder, int sequencia, string rotulo, decimal? valor, Action<decimal?> atualizar)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", 2);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudNumericField<decimal?>>(0);
            item.AddComponentParameter(1, "Label", rotulo);
            item.AddComponentParameter(2, "Variant", Variant.Outlined);
            item.AddComponentParameter(3, "Value", valor);
            item.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, atualizar));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Same pattern as AdicionarCampoValor, for a nullable date in a three-column cell, bound
    /// through Date and DateChanged.
    /// </summary>
    private void AdicionarCampoData(RenderTreeBuilder builder, int sequencia, string rotulo, DateTime? data, Action<DateTime?> atualizar)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", 3);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudDatePicker>(0);
            item.AddComponentParameter(1, "Label", rotulo);
            item.AddComponentParameter(2, "Variant", Variant.Outlined);
            item.AddComponentParameter(3, "Date", data);
            item.AddComponentParameter(4, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, atualizar));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Runs the five loads one after another. If any call throws, the remaining lists keep their
    /// empty initial values and their modals show nothing. The string arguments are passed to the
    /// services exactly as written.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaClientees = await ClienteService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
        listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
        listaPlanos = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", "A", "Ativos");
    }

    /// <summary>
    /// Sends every filter value to the query service, with PlanoFinanceiroId passed last, which
    /// differs from the order the properties are declared in FiltroRelatorio.
    /// </summary>
    private async Task GerarPdfAsync()
    {
        var dados = await RelatorioService.ObterRelatorioContasReceberAsync(
            filtro.TitularidadeId,
            filtro.CentroCustoId,
            filtro.ClienteId,
            filtro.DocumentoId,
            filtro.VencimentoInicio,
            filtro.VencimentoFim,
            filtro.ValorMinimo,
            filtro.ValorMaximo,
            filtro.PlanoFinanceiroId);

        // When there are no rows, the user gets a warning and no export or download happens.
        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var pdf = ExportService.GerarPdf(dados);
        // Converted to base64 so the bytes cross JS interop as a string; downloadFile receives the
        // file name, the MIME type and this payload, in that order.
        var base64 = Convert.ToBase64String(pdf);

        await JS.InvokeVoidAsync(
            "downloadFile",
            "Relatorio_ContasReceber.pdf",
            "application/pdf",
            base64
        );

        Snackbar.Add("PDF gerado e baixado com sucesso para sua pasta de Downloads).", Severity.Success);
    }

    /// <summary>
    /// Mirrors GerarPdfAsync with the same query and empty-result check; only the exporter, the
    /// file name and the MIME type differ.
    /// </summary>
    private async Task GerarCsvAsync()
    {
        var dados = await RelatorioService.ObterRelatorioContasReceberAsync(
            filtro.TitularidadeId,
            filtro.CentroCustoId,
            filtro.ClienteId,
            filtro.DocumentoId,
            filtro.VencimentoInicio,
            filtro.VencimentoFim,
            filtro.ValorMinimo,
            filtro.ValorMaximo,
            filtro.PlanoFinanceiroId);

        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var csv = ExportService.GerarCsv(dados);
        var base64 = Convert.ToBase64String(csv);

        await JS.InvokeVoidAsync(
            "downloadFile",
            "Relatorio_ContasReceber.csv",
            "text/csv",
            base64
        );

        Snackbar.Add("CSV gerado e baixado com sucesso para sua pasta de Downloads).", Severity.Success);
    }

    /// <summary>
    /// Sets pesquisaAtual before showing the modal, so a later selection is routed to the field
    /// that opened it. Each case swaps in the matching cached list and title.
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

            case TipoPesquisa.CentroCusto:
                itensPesquisa = listaCentrosCusto;
                tituloModalPesquisa = "Centros de Custo";
                break;

            case TipoPesquisa.Cliente:
                itensPesquisa = listaClientees;
                tituloModalPesquisa = "Clientees";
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

        exibirModalPesquisa = true;
    }

    /// <summary>
    /// Only hides the modal; pesquisaAtual and itensPesquisa keep their last values until the next
    /// AbrirPesquisa.
    /// </summary>
    private void FecharModalPesquisa()
    {
        exibirModalPesquisa = false;
    }

    /// <summary>
    /// Casts the selected object to the type implied by pesquisaAtual, so an item of another type
    /// would raise InvalidCastException. For PlanoFinanceiro the displayed name comes from
    /// Descricao, matching GetDescricaoItem.
    /// </summary>
    private void ReceberSelecaoModal(object selecionado)
    {
        switch (pesquisaAtual)
        {
            case TipoPesquisa.Titularidade:
                var b = (Titularidade)selecionado;
                filtro.TitularidadeId = b.Id;
                filtro.NomeTitularidade = b.Nome;
                break;

            case TipoPesquisa.CentroCusto:
                var co = (CentroCusto)selecionado;
                filtro.CentroCustoId = co.Id;
                filtro.NomeCentroCusto = co.Nome;
                break;

            case TipoPesquisa.Cliente:
                var cl = (Cliente)selecionado;
                filtro.ClienteId = cl.Id;
                filtro.NomeCliente = cl.Nome;
                break;

            case TipoPesquisa.Documento:
                var doc = (Documento)selecionado;
                filtro.DocumentoId = doc.Id;
                filtro.NomeDocumento = doc.Nome;
                break;

            case TipoPesquisa.PlanoFinanceiro:
                var pl = (PlanoFinanceiro)selecionado;
                filtro.PlanoFinanceiroId = pl.Id;
                filtro.NomePlanoFinanceiro = pl.Descricao;
                break;
        }
    }

    /// <summary>
    /// Matches on the runtime type and returns an empty string for any other object. The
    /// null-forgiving operator only silences the compiler, so a null Codigo is still returned as
    /// null.
    /// </summary>
    private string GetCodigoItem(object obj)
    {
        if (obj is Titularidade b) return b.Codigo!;
        if (obj is CentroCusto c) return c.Codigo!;
        if (obj is Cliente cl) return cl.Codigo!;
        if (obj is Documento d) return d.Codigo!;
        if (obj is PlanoFinanceiro p) return p.Codigo!;
        return "";
    }

    /// <summary>
    /// Same type dispatch as GetCodigoItem. PlanoFinanceiro uses Descricao, so the modal shows the
    /// same text that ReceberSelecaoModal later stores in the filter.
    /// </summary>
    private string GetDescricaoItem(object obj)
    {
        if (obj is Titularidade b) return b.Nome!;
        if (obj is CentroCusto c) return c.Nome!;
        if (obj is Cliente cl) return cl.Nome!;
        if (obj is Documento d) return d.Nome!;
        if (obj is PlanoFinanceiro p) return p.Descricao!;
        return "";
    }

    /// <summary>
    /// Each Limpar method resets its Id to null and its name to empty together. The empty name
    /// switches the field's icon back to Search, so the next adornment click opens the modal again.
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

    private void LimparCliente()
    {
        filtro.ClienteId = null;
        filtro.NomeCliente = "";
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
}
