/*
 * A Blazor page, built in code rather than markup, collects report filters and downloads an
 * account statement as a PDF or CSV file. The holder, bank-account and cash-account lookup lists
 * are loaded once at start-up. A single search modal is reused for all three lookups:
 * `pesquisaAtual` records which lookup opened it, so the shared selection callback knows which
 * type to cast to and which filter fields to set. Both export buttons send the same filter to the
 * query service, turn the returned rows into bytes with the export service, and pass those bytes
 * as base64 to a JavaScript function named `downloadFile`.
 */
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Application.Services.CaixasBanco.Relatorios;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.CaixasBanco.Relatorios;

/// <summary>
/// Only users in at least one of the two listed roles can reach this route.
/// </summary>
[Authorize(Roles = "CaixasBanco.RelatorioExtratoConta,Administrador")]
[Route("/relatorioextratoconta")]
public class RelatorioExtratoContaPage : ComponentBase
{
    [Inject] private IJSRuntime JS { get; set; } = default!;

    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private ContaCaixaService ContaCaixaService { get; set; } = default!;
    [Inject] private ContaBancoService ContaBancoService { get; set; } = default!;
    [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;

    [Inject] private ExtratoContaRelatorioExportService ExportService { get; set; } = default!;
    [Inject] private ExtratoContaRelatorioQueryService RelatorioService { get; set; } = default!;

    /// <summary>
    /// Holds the ids sent to the query and the display texts shown in the read-only fields. The
    /// render callbacks change it in place, and the next render reads it again.
    /// </summary>
    private FiltroRelatorio filtro = new();

    /// <summary>
    /// These start empty and are replaced in `OnInitializedAsync`. `AbrirPesquisa` copies the list
    /// reference that exists when it runs, so a modal opened before loading ends keeps showing the
    /// old empty list.
    /// </summary>
    private List<Titularidade> listaTitularidades = new();
    private List<ContaBanco> listaContasBanco = new();
    private List<ContaCaixa> listaContasCaixa = new();

    /// <summary>
    /// Sequence numbers are fixed literals, so Blazor's diff can match frames between renders. The
    /// modal is always in the tree, and `Exibindo` alone decides whether it shows.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(4, "Relatório de Extrato de Contas")));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(5);
        builder.AddComponentParameter(6, "Class", "mb-4");
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(7);
        builder.AddComponentParameter(8, "Class", "pa-4");
        builder.AddComponentParameter(9, "Elevation", 3);
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment)RenderConteudoFiltros);
        builder.CloseComponent();

        builder.OpenComponent<ModalPesquisaGenerica>(11);
        builder.AddComponentParameter(12, "Exibindo", exibirModalPesquisa);
        builder.AddComponentParameter(13, "TituloModal", tituloModalPesquisa);
        builder.AddComponentParameter(14, "Itens", (System.Collections.IEnumerable?)itensPesquisa);
        // Passing `this` as the receiver makes the page re-render after each modal callback, so
        // the chosen names appear in the fields.
        builder.AddComponentParameter(15, "GetCodigo", (Func<object, string>)GetCodigoItem);
        builder.AddComponentParameter(16, "GetDescricao", (Func<object, string>)GetDescricaoItem);
        builder.AddComponentParameter(17, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
        builder.AddComponentParameter(18, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
        builder.CloseComponent();
    }

    /// <summary>
    /// Numbering starts again at 0 because this fragment is the `MudPaper` child content, which
    /// gets its own sequence space.
    /// </summary>
    private void RenderConteudoFiltros(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h6);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(4, "Filtros")));
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(5);
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)RenderGradeFiltros);
        builder.CloseComponent();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "mt-4 d-flex gap-2");

        builder.OpenComponent<MudButton>(9);
        builder.AddComponentParameter(10, "Variant", Variant.Filled);
        builder.AddComponentParameter(11, "Color", Color.Error);
        builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarPdfAsync));
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(texto => texto.AddContent(14, "Gerar PDF")));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(15);
        builder.AddComponentParameter(16, "Variant", Variant.Filled);
        builder.AddComponentParameter(17, "Color", Color.Success);
        builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarCsvAsync));
        builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(texto => texto.AddContent(20, "Gerar CSV")));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Each helper call opens a region with the given number, so the helpers can reuse inner
    /// numbers from 0 without clashing. Numbers 0 to 4 are used by the regions, and the checkbox
    /// continues from 5.
    /// </summary>
    private void RenderGradeFiltros(RenderTreeBuilder builder)
    {
        RenderCampoPesquisa(builder, 0, filtro.NomeTitularidade, "Titularidade", TipoPesquisa.Titularidade, LimparTitularidade);
        RenderCampoPesquisa(builder, 1, filtro.NomeContaBanco, "Conta Banco", TipoPesquisa.ContaBanco, LimparContaBanco);
        RenderCampoPesquisa(builder, 2, filtro.NomeContaCaixa, "Conta Caixa", TipoPesquisa.ContaCaixa, LimparContaCaixa);

        RenderCampoData(builder, 3, "Data Inicial", filtro.DataInicio, valor => filtro.DataInicio = valor);
        RenderCampoData(builder, 4, "Data Final", filtro.DataFim, valor => filtro.DataFim = valor);

        builder.OpenComponent<MudItem>(5);
        builder.AddComponentParameter(6, "xs", 12);
        builder.AddComponentParameter(7, "md", 3);
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudCheckBox<bool>>(9);
            item.AddComponentParameter(10, "Label", "Somente Conciliados");
            item.AddComponentParameter(11, "Color", Color.Primary);
            item.AddComponentParameter(12, "Value", filtro.ApenasConciliados);
            item.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<bool>(this, valor => filtro.ApenasConciliados = valor));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The field is read-only, so its value changes only through the modal or through `limpar`. The
    /// adornment icon works as a toggle: when the value is empty it shows Search and opens the
    /// lookup, and when a value is present it shows Clear and calls `limpar`. The `valor` checked
    /// on click is the one captured at the last render.
    /// </summary>
    private void RenderCampoPesquisa(RenderTreeBuilder builder, int sequencia, string valor, string rotulo, TipoPesquisa tipo, Action limpar)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", 4);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudTextField<string>>(4);
            item.AddComponentParameter(5, "Value", valor);
            item.AddComponentParameter(6, "Label", rotulo);
            item.AddComponentParameter(7, "Variant", Variant.Outlined);
            item.AddComponentParameter(8, "ReadOnly", true);
            item.AddComponentParameter(9, "Adornment", Adornment.End);
            item.AddComponentParameter(10, "AdornmentIcon", string.IsNullOrEmpty(valor) ? Icons.Material.Filled.Search : Icons.Material.Filled.Clear);
            item.AddComponentParameter(11, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                if (string.IsNullOrEmpty(valor))
                    AbrirPesquisa(tipo);
                else
                    limpar();
            }));
            item.AddComponentParameter(12, "Clearable", true);
            // The clear button also calls `limpar`, so clearing resets both the id and the name,
            // not only the visible text.
            item.AddComponentParameter(13, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, limpar));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// `alterar` writes the picked date, or null, straight into `filtro`. Because the callback is
    /// bound to `this`, the page re-renders and the picker gets the stored value back.
    /// </summary>
    private void RenderCampoData(RenderTreeBuilder builder, int sequencia, string rotulo, DateTime? valor, Action<DateTime?> alterar)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", 3);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudDatePicker>(4);
            item.AddComponentParameter(5, "Label", rotulo);
            item.AddComponentParameter(6, "Variant", Variant.Outlined);
            item.AddComponentParameter(7, "Date", valor);
            item.AddComponentParameter(8, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, alterar));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    protected override async Task OnInitializedAsync()
    {
        listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "", "Todos");
        listaContasBanco = await ContaBancoService.BuscarFiltradoAsync("", "", "", "", "");
        listaContasCaixa = await ContaCaixaService.BuscarFiltradoAsync("", "", "", "");
    }

    /// <summary>
    /// Ids and dates that were never chosen are passed as null. An empty result shows a warning and
    /// stops before any file is built or sent.
    /// </summary>
    private async Task GerarPdfAsync()
    {
        var dados = await RelatorioService.ObterExtratoAsync(
            filtro.TitularidadeId,
            filtro.ContaBancoId,
            filtro.ContaCaixaId,
            filtro.DataInicio,
            filtro.DataFim,
            filtro.ApenasConciliados);

        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        // The account number and name used in the export come from the most recent bank or cash
        // selection made in `ReceberSelecaoModal`.
        var bytes = ExportService.GerarPdf(dados, filtro.NumeroContaSelecionada, filtro.NomeContaSelecionada);
        // The file content travels to JavaScript as a base64 string, not as a raw byte array.
        var base64 = Convert.ToBase64String(bytes);

        await JS.InvokeVoidAsync(
            "downloadFile",
            "Relatorio_ExtratoConta.pdf",
            "application/pdf",
            base64);

        Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }

    /// <summary>
    /// Follows the same path as `GerarPdfAsync`. Only the export method, the file name and the MIME
    /// type differ.
    /// </summary>
    private async Task GerarCsvAsync()
    {
        var dados = await RelatorioService.ObterExtratoAsync(
            filtro.TitularidadeId,
            filtro.ContaBancoId,
            filtro.ContaCaixaId,
            filtro.DataInicio,
            filtro.DataFim,
            filtro.ApenasConciliados);

        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var bytes = ExportService.GerarCsv(dados, filtro.NumeroContaSelecionada, filtro.NomeContaSelecionada);
        var base64 = Convert.ToBase64String(bytes);

        await JS.InvokeVoidAsync(
            "downloadFile",
            "Relatorio_ExtratoConta.csv",
            "text/csv",
            base64);

        Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }


    private bool exibirModalPesquisa;
    private string tituloModalPesquisa = "";
    private enum TipoPesquisa
    {
        Titularidade,
        ContaBanco,
        ContaCaixa
    }
    /// <summary>
    /// Must be set before the modal can report a selection. `ReceberSelecaoModal` relies on it to
    /// know which entity type the `object` it receives is.
    /// </summary>
    private TipoPesquisa pesquisaAtual;
    private IEnumerable<object>? itensPesquisa;

    /// <summary>
    /// Sets the lookup kind, the list and the title together, then shows the modal. For example,
    /// `ContaCaixa` shows `listaContasCaixa` under the title "Contas Caixa".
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
        }

        exibirModalPesquisa = true;
    }

    /// <summary>
    /// Only hides the modal. `pesquisaAtual` and `itensPesquisa` keep their values until the next
    /// `AbrirPesquisa`.
    /// </summary>
    private void FecharModalPesquisa()
    {
        exibirModalPesquisa = false;
    }

    /// <summary>
    /// Each cast matches the list that `AbrirPesquisa` gave the modal for the same kind. Choosing a
    /// bank account clears the cash account, and choosing a cash account clears the bank account,
    /// so at most one account filter is set at a time. For example, picking a cash account after a
    /// bank account leaves `ContaBancoId` null.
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
                // With agency 1234 and account 5678, the field shows "1234 - 5678".
                filtro.NomeContaBanco = $"{contaBanco.Agencia} - {contaBanco.NumeroConta}";
                filtro.ContaCaixaId = null;
                filtro.NomeContaCaixa = "";

                filtro.NumeroContaSelecionada = contaBanco.NumeroConta;
                filtro.NomeContaSelecionada = contaBanco.NomeAgencia;
                break;

            case TipoPesquisa.ContaCaixa:
                var contaCaixa = (ContaCaixa)selecionado;
                filtro.ContaCaixaId = contaCaixa.Id;
                filtro.NomeContaCaixa = contaCaixa.NumeroContaNomeConta;
                filtro.ContaBancoId = null;
                filtro.NomeContaBanco = "";

                filtro.NumeroContaSelecionada = contaCaixa.NumeroConta;
                filtro.NomeContaSelecionada = contaCaixa.NomeConta;
                break;
        }
    }

    /// <summary>
    /// Supplies the code column for whichever entity type the modal is listing. Any other object
    /// yields an empty string.
    /// </summary>
    private string GetCodigoItem(object obj) =>
        obj switch
        {
            Titularidade t => t.Codigo,
            ContaBanco cb => cb.NumeroConta,
            ContaCaixa cc => cc.NumeroConta,
            _ => ""
        };

    /// <summary>
    /// Supplies the description column in the same way. A bank account is described by its agency
    /// name.
    /// </summary>
    private string GetDescricaoItem(object obj) =>
        obj switch
        {
            Titularidade t => t.Nome,
            ContaBanco cb => cb.NomeAgencia,
            ContaCaixa cc => cc.NomeConta,
            _ => ""
        };

    /// <summary>
    /// Resets only the id and the display name. Account-number fields are not touched here.
    /// </summary>
    private void LimparTitularidade()
    {
        filtro.TitularidadeId = null;
        filtro.NomeTitularidade = "";
    }

    /// <summary>
    /// Resets only the bank id and its display text. The cash-account filter is left as it is.
    /// </summary>
    private void LimparContaBanco()
    {
        filtro.ContaBancoId = null;
        filtro.NomeContaBanco = "";
    }

    /// <summary>
    /// Resets only the cash id and its display text. The bank-account filter is left as it is.
    /// </summary>
    private void LimparContaCaixa()
    {
        filtro.ContaCaixaId = null;
        filtro.NomeContaCaixa = "";
    }

    /// <summary>
    /// A null id means no choice was made for that filter. The name strings default to empty, which
    /// makes `RenderCampoPesquisa` show the search icon instead of the clear icon.
    /// </summary>
    private class FiltroRelatorio
    {
        public int? TitularidadeId { get; set; }
        public int? ContaBancoId { get; set; }
        public int? ContaCaixaId { get; set; }
        public string NomeTitularidade { get; set; } = "";
        public string NomeContaBanco { get; set; } = "";
        public string NomeContaCaixa { get; set; } = "";
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public bool ApenasConciliados { get; set; }
        public string NumeroContaSelecionada { get; set; } = "";
        public string NomeContaSelecionada { get; set; } = "";
    }
}
