/*
 * Renders a balance-lookup page whose filters are filled through a shared search modal, and shows
 * the returned accounts in a table. OnInitializedAsync loads four lookup lists once, and
 * AbrirPesquisa hands one of them to the modal. The chosen item's id and display name go into the
 * shared filtro object through ReceberSelecaoModal. ConsultarAsync turns filtro into a query DTO
 * and stores the reply in resultado, which drives whether the table is built. The modal's open
 * field must be recorded in pesquisaAtual before a selection arrives, because that value decides
 * which filter pair the selection fills.
 */
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Application.Services.CaixasBanco;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.CaixasBanco;

/// <summary>
/// The page is served at this route and builds its whole UI in code through BuildRenderTree instead
/// of Razor markup.
/// </summary>
[Route("/consultasaldos")]
public class ConsultaSaldosPage : ComponentBase
{
    /// <summary>
    /// Shows the message of any exception thrown by the balance query.
    /// </summary>
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    /// <summary>
    /// The four lookup services below are used only in OnInitializedAsync, to fill the modal lists.
    /// </summary>
    [Inject] private ContaCaixaService ContaCaixaService { get; set; } = default!;
    [Inject] private ContaBancoService ContaBancoService { get; set; } = default!;
    [Inject] private BancoService BancoService { get; set; } = default!;
    [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
    [Inject] private ConsultaSaldosService ConsultaSaldosService { get; set; } = default!;

    /// <summary>
    /// Holds both the ids sent to the query and the names shown in the read-only fields;
    /// LimparFiltros replaces the whole object.
    /// </summary>
    private FiltroTela filtro = new();

    /// <summary>
    /// Stays null until a query succeeds. While it is null no table is rendered, and LimparFiltros
    /// sets it back to null.
    /// </summary>
    private ResultadoConsultaSaldosDto? resultado;

    // Modal de pesquisa
    private bool exibirModalPesquisa;
    private string tituloModalPesquisa = string.Empty;
    /// <summary>
    /// Non-generic because it holds one of four lists with different element types; the modal reads
    /// items only through GetCodigoItem and GetDescricaoItem.
    /// </summary>
    private System.Collections.IEnumerable? itensPesquisa;
    /// <summary>
    /// Remembers which field opened the modal, so ReceberSelecaoModal knows which id and name pair
    /// to fill.
    /// </summary>
    private TipoPesquisa pesquisaAtual;

    /// <summary>
    /// These are loaded once at initialization and handed to the modal as they are, with no further
    /// query.
    /// </summary>
    private List<Titularidade> listaTitularidades = new();
    private List<Banco> listaBancos = new();
    private List<ContaBanco> listaContasBanco = new();
    private List<ContaCaixa> listaContasCaixa = new();
    /// <summary>
    /// Passed to the table's Loading parameter and set only for the duration of ConsultarAsync.
    /// </summary>
    private bool _carregando = false;

    /// <summary>
    /// Sequence numbers are fixed per position so the diff can match frames across renders. The
    /// optional table block uses 10 to 20 and the modal starts at 30, so the modal keeps its
    /// numbers whether or not the table exists.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(0, "Consulta de Saldos")));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(6);
        builder.AddComponentParameter(7, "Class", "pa-4 mb-6");
        builder.AddComponentParameter(8, "Elevation", 3);
        // The method group is cast to RenderFragment, so RenderizarFiltros receives the paper's
        // own builder and numbers its frames from 0.
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderizarFiltros);
        builder.CloseComponent();

        // The table appears only after a query has produced a result.
        if (resultado != null)
        {
            builder.OpenComponent<MudTable<ItemConsultaSaldosDto>>(10);
            builder.AddComponentParameter(11, "Items", resultado.Contas);
            builder.AddComponentParameter(12, "Hover", true);
            builder.AddComponentParameter(13, "Dense", true);
            builder.AddComponentParameter(14, "Striped", true);
            builder.AddComponentParameter(15, "Elevation", 3);
            builder.AddComponentParameter(16, "Loading", _carregando);
            builder.AddComponentParameter(17, "HeaderContent", (RenderFragment)RenderizarCabecalho);
            // RowTemplate maps each item to a fragment, and RenderizarLinha writes that row's
            // cells into the row's builder.
            builder.AddComponentParameter(18, "RowTemplate", (RenderFragment<ItemConsultaSaldosDto>)(item => linha => RenderizarLinha(linha, item)));
            builder.AddComponentParameter(19, "NoRecordsContent", (RenderFragment)(vazio =>
            {
                vazio.OpenComponent<MudText>(0);
                vazio.AddComponentParameter(1, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Nenhum saldo encontrado.")));
                vazio.CloseComponent();
            }));
            builder.AddComponentParameter(20, "PagerContent", (RenderFragment)(pager =>
            {
                pager.OpenComponent<MudTablePager>(0);
                pager.AddComponentParameter(1, "HideRowsPerPage", true);
                pager.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // The modal is always in the tree; its visibility comes only from exibirModalPesquisa.
        builder.OpenComponent<ModalPesquisaGenerica>(30);
        builder.AddComponentParameter(31, "Exibindo", exibirModalPesquisa);
        builder.AddComponentParameter(32, "TituloModal", tituloModalPesquisa);
        builder.AddComponentParameter(33, "Itens", itensPesquisa);
        builder.AddComponentParameter(34, "GetCodigo", (Func<object, string>)GetCodigoItem);
        builder.AddComponentParameter(35, "GetDescricao", (Func<object, string>)GetDescricaoItem);
        // Created with this component as receiver, so this page re-renders after the handler runs
        // and the chosen name appears in its field.
        builder.AddComponentParameter(36, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
        builder.AddComponentParameter(37, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
        builder.CloseComponent();
    }

    private void RenderizarFiltros(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h6);
        builder.AddComponentParameter(2, "Class", "mb-3");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(0, "Filtros de Consulta")));
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(4);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)RenderizarCamposFiltro);
        builder.CloseComponent();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "mt-4 d-flex gap-2");

        builder.OpenComponent<MudButton>(8);
        builder.AddComponentParameter(9, "ButtonType", ButtonType.Button);
        builder.AddComponentParameter(10, "Color", Color.Primary);
        builder.AddComponentParameter(11, "Variant", Variant.Filled);
        // The EventCallback awaits ConsultarAsync and re-renders the page when it completes.
        builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConsultarAsync));
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Consultar")));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(14);
        builder.AddComponentParameter(15, "Color", Color.Secondary);
        builder.AddComponentParameter(16, "Variant", Variant.Outlined);
        builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LimparFiltros));
        builder.AddComponentParameter(18, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Limpar")));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Each search field uses its base sequence plus 0 to 3, so bases spaced by 10 never overlap.
    /// The date picker follows at 40.
    /// </summary>
    private void RenderizarCamposFiltro(RenderTreeBuilder builder)
    {
        AdicionarCampoPesquisa(builder, 0, filtro.NomeTitularidade, "Titularidade", TipoPesquisa.Titularidade, LimparTitularidade);
        AdicionarCampoPesquisa(builder, 10, filtro.NomeBanco, "Banco", TipoPesquisa.Banco, LimparBanco);
        AdicionarCampoPesquisa(builder, 20, filtro.NomeContaBanco, "Conta Banco", TipoPesquisa.ContaBanco, LimparContaBanco);
        AdicionarCampoPesquisa(builder, 30, filtro.NomeContaCaixa, "Conta Caixa", TipoPesquisa.ContaCaixa, LimparContaCaixa);

        builder.OpenComponent<MudItem>(40);
        builder.AddComponentParameter(41, "xs", 12);
        builder.AddComponentParameter(42, "md", 2);
        builder.AddComponentParameter(43, "ChildContent", (RenderFragment)(campo =>
        {
            campo.OpenComponent<MudDatePicker>(0);
            campo.AddComponentParameter(1, "Label", "Data Referência");
            campo.AddComponentParameter(2, "Variant", Variant.Outlined);
            campo.AddComponentParameter(3, "Margin", Margin.Dense);
            campo.AddComponentParameter(4, "DateFormat", "dd/MM/yyyy");
            campo.AddComponentParameter(5, "Date", filtro.DataReferencia);
            // A null date is kept as is; ConsultarAsync substitutes today's date when it builds
            // the query.
            campo.AddComponentParameter(6, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, valor => filtro.DataReferencia = valor));
            campo.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Both valor and limpar are captured when the field renders, so the adornment click acts on
    /// the value shown at that moment. For example, an empty bank name shows the Search icon and
    /// opens the Banco modal. Once a bank is chosen the field re-renders with the Clear icon, and a
    /// click calls LimparBanco.
    /// </summary>
    private void AdicionarCampoPesquisa(RenderTreeBuilder builder, int sequencia, string valor, string rotulo, TipoPesquisa tipo, Action limpar)
    {
        builder.OpenComponent<MudItem>(sequencia);
        builder.AddComponentParameter(sequencia + 1, "xs", 12);
        builder.AddComponentParameter(sequencia + 2, "md", 3);
        builder.AddComponentParameter(sequencia + 3, "ChildContent", (RenderFragment)(campo =>
        {
            campo.OpenComponent<MudTextField<string>>(0);
            campo.AddComponentParameter(1, "Value", valor);
            campo.AddComponentParameter(2, "Label", rotulo);
            campo.AddComponentParameter(3, "Variant", Variant.Outlined);
            // The field is read-only: its value is set only by a modal selection or cleared by the
            // adornment once a value is chosen, since read-only fields hide the clear button.
            campo.AddComponentParameter(4, "ReadOnly", true);
            campo.AddComponentParameter(5, "Margin", Margin.Dense);
            campo.AddComponentParameter(6, "Adornment", Adornment.End);
            // The icon shows the action the click will take: search when the field is empty, clear
            // otherwise.
            campo.AddComponentParameter(7, "AdornmentIcon", string.IsNullOrEmpty(valor) ? Icons.Material.Filled.Search : Icons.Material.Filled.Clear);
            campo.AddComponentParameter(8, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                if (string.IsNullOrEmpty(valor))
                    AbrirPesquisa(tipo);
                else
                    limpar();
            }));
            campo.AddComponentParameter(9, "Clearable", true);
            // The built-in clear button calls the same reset action as the Clear adornment.
            campo.AddComponentParameter(10, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, limpar));
            campo.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Nine columns with bases spaced by 5; each header uses at most base plus 2. The last three
    /// columns hold grand totals.
    /// </summary>
    private void RenderizarCabecalho(RenderTreeBuilder builder)
    {
        AdicionarCabecalho(builder, 0, "Conta");
        AdicionarCabecalho(builder, 5, "Data do Último Lançamento Conciliado");
        AdicionarCabecalho(builder, 10, "Tipo");
        AdicionarCabecalho(builder, 15, "Saldo Não Conciliado", "text-right");
        AdicionarCabecalho(builder, 20, "Saldo Conciliado", "text-right");
        AdicionarCabecalho(builder, 25, "Desvio do Saldo", "text-right");
        AdicionarCabecalho(builder, 30, "Total Não Conciliado", "text-right font-weight-bold");
        AdicionarCabecalho(builder, 35, "Total Conciliado", "text-right font-weight-bold");
        AdicionarCabecalho(builder, 40, "Desvio Total", "text-right font-weight-bold");
    }

    /// <summary>
    /// When classe is null, base plus 1 is skipped; that is allowed because sequence numbers only
    /// need to rise in order.
    /// </summary>
    private static void AdicionarCabecalho(RenderTreeBuilder builder, int sequencia, string titulo, string? classe = null)
    {
        builder.OpenComponent<MudTh>(sequencia);
        if (classe != null)
            builder.AddComponentParameter(sequencia + 1, "Class", classe);
        builder.AddComponentParameter(sequencia + 2, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, titulo)));
        builder.CloseComponent();
    }

    /// <summary>
    /// The first five cells use AdicionarCelula. The deviation cell is built by hand so it can be
    /// coloured. The last three cells repeat totals taken over every account, so they show the same
    /// value on each row.
    /// </summary>
    private void RenderizarLinha(RenderTreeBuilder builder, ItemConsultaSaldosDto item)
    {
        AdicionarCelula(builder, 0, "Conta", null, item.Conta);
        AdicionarCelula(builder, 5, "Data Último Conciliado", null, item.DataUltimoConciliado?.ToString("dd/MM/yyyy") ?? "-");
        AdicionarCelula(builder, 10, "Tipo", null, item.Tipo);
        AdicionarCelula(builder, 15, "Saldo Não Conciliado", "text-right", item.SaldoNaoConciliado.ToString("C2"));
        AdicionarCelula(builder, 20, "Saldo Conciliado", "text-right", item.SaldoConciliado.ToString("C2"));

        builder.OpenComponent<MudTd>(25);
        builder.AddComponentParameter(26, "DataLabel", "Desvio");
        builder.AddComponentParameter(27, "Class", "text-right");
        builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(celula =>
        {
            celula.OpenComponent<MudText>(0);
            // Only an exact zero is shown in the success colour; any positive or negative
            // deviation gets the warning colour.
            celula.AddComponentParameter(1, "Color", item.Desvio == 0 ? Color.Success : Color.Warning);
            celula.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, item.Desvio.ToString("C2"))));
            celula.CloseComponent();
        }));
        builder.CloseComponent();

        // The null-forgiving operator relies on rows being rendered only by the table, and the
        // table exists only when resultado is not null.
        var contas = resultado!.Contas;
        // The sums are recomputed for each rendered row. For example, with SaldoConciliado values
        // of 100 and 50, both rows show 150 under Total Conciliado. C2 formats the value with the
        // current culture's currency symbol and two decimals.
        AdicionarCelula(builder, 30, "Totais", "text-right", contas.Sum(c => c.SaldoNaoConciliado).ToString("C2"));
        AdicionarCelula(builder, 35, "Totais", "text-right", contas.Sum(c => c.SaldoConciliado).ToString("C2"));
        AdicionarCelula(builder, 40, "Desvio Total", "text-right", contas.Sum(c => c.Desvio).ToString("C2"));
    }

    /// <summary>
    /// Content is taken as object so that strings and preformatted values share one cell builder.
    /// </summary>
    private static void AdicionarCelula(RenderTreeBuilder builder, int sequencia, string rotulo, string? classe, object? conteudo)
    {
        builder.OpenComponent<MudTd>(sequencia);
        builder.AddComponentParameter(sequencia + 1, "DataLabel", rotulo);
        if (classe != null)
            builder.AddComponentParameter(sequencia + 2, "Class", classe);
        builder.AddComponentParameter(sequencia + 3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, conteudo)));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaBancos = await BancoService.BuscarFiltradoAsync("", "", "Todos");
        listaContasBanco = await ContaBancoService.BuscarFiltradoAsync("", "Todos", "", "", "");
        listaContasCaixa = await ContaCaixaService.BuscarFiltradoAsync("", "", "", "Todos");
    }

    /// <summary>
    /// An unselected filter leaves its id null in the DTO, and a missing date becomes today. If the
    /// service throws, the exception message is shown in the snackbar and resultado keeps its
    /// previous value.
    /// </summary>
    private async Task ConsultarAsync()
    {
        try
        {
            _carregando = true;

            resultado = await ConsultaSaldosService.ConsultarAsync(new FiltroConsultaSaldosDto
            {
                TitularidadeId = filtro.TitularidadeId,
                BancoId = filtro.BancoId,
                ContaBancoId = filtro.ContaBancoId,
                ContaCaixaId = filtro.ContaCaixaId,
                DataReferencia = filtro.DataReferencia ?? DateTime.Today
            });

            // Requests a render as soon as the result is assigned, before the finally block runs.
            StateHasChanged();
        }
        catch (Exception ex)
        {
            Snackbar.Add(ex.Message, Severity.Error);
        }
        finally
        {
            // Runs on success and on failure, so the loading flag is never left set.
            _carregando = false;
        }
    }

    /// <summary>
    /// The new FiltroTela also resets the date to today. Clearing resultado removes the table.
    /// Awaiting a completed task only satisfies the async signature.
    /// </summary>
    private async Task LimparFiltros()
    {
        filtro = new FiltroTela();
        resultado = null;
        await Task.CompletedTask;
    }

    // =================================================================
    // Modal de pesquisa
    // =================================================================
    private void AbrirPesquisa(TipoPesquisa tipo)
    {
        // Must be set before the modal opens, because the selection callback reads it to route the
        // chosen item.
        pesquisaAtual = tipo;

        // Picks the cached list and title that match the field that was clicked.
        switch (tipo)
        {
            case TipoPesquisa.Titularidade:
                itensPesquisa = listaTitularidades;
                tituloModalPesquisa = "Titularidades";
                break;
            case TipoPesquisa.Banco:
                itensPesquisa = listaBancos;
                tituloModalPesquisa = "Bancos";
                break;
            case TipoPesquisa.ContaBanco:
                itensPesquisa = listaContasBanco;
                tituloModalPesquisa = "Contas Bancárias";
                break;
            case TipoPesquisa.ContaCaixa:
                itensPesquisa = listaContasCaixa;
                tituloModalPesquisa = "Contas Caixa";
                break;
        }

        exibirModalPesquisa = true;
    }

    /// <summary>
    /// Only hides the modal; itensPesquisa and pesquisaAtual keep their last values until the next
    /// AbrirPesquisa.
    /// </summary>
    private void FecharModalPesquisa() => exibirModalPesquisa = false;

    /// <summary>
    /// The type check guards each case: an object that does not match the field being searched is
    /// ignored and filtro is left unchanged.
    /// </summary>
    private void ReceberSelecaoModal(object selecionado)
    {
        switch (pesquisaAtual)
        {
            case TipoPesquisa.Titularidade:
                if (selecionado is Titularidade titularidade)
                {
                    filtro.TitularidadeId = titularidade.Id;
                    filtro.NomeTitularidade = titularidade.Nome;
                }
                break;
            case TipoPesquisa.Banco:
                if (selecionado is Banco banco)
                {
                    filtro.BancoId = banco.Id;
                    filtro.NomeBanco = banco.Nome;
                }
                break;
            case TipoPesquisa.ContaBanco:
                if (selecionado is ContaBanco conta)
                {
                    // The display name joins the account number and branch name, for example "1234
                    // - Centro".
                    filtro.ContaBancoId = conta.Id; filtro.NomeContaBanco = $"{conta.NumeroConta} - {conta.NomeAgencia}";
                }
                break;
            case TipoPesquisa.ContaCaixa:
                if (selecionado is ContaCaixa caixa)
                {
                    filtro.ContaCaixaId = caixa.Id;
                    filtro.NomeContaCaixa = caixa.NumeroContaNomeConta;
                }
                break;
        }
    }

    /// <summary>
    /// Supplies the modal's code column for each of the four entity types; any other object yields
    /// an empty string.
    /// </summary>
    private string GetCodigoItem(object obj) => obj switch
    {
        Titularidade t => t.Codigo,
        Banco b => b.Codigo,
        ContaBanco cb => cb.NumeroConta,
        ContaCaixa cc => cc.NumeroConta,
        _ => string.Empty
    };

    /// <summary>
    /// Supplies the modal's description column, with the same type mapping and fallback as
    /// GetCodigoItem.
    /// </summary>
    private string GetDescricaoItem(object obj) => obj switch
    {
        Titularidade t => t.Nome,
        Banco b => b.Nome,
        ContaBanco cb => cb.NomeAgencia,
        ContaCaixa cc => cc.NomeConta,
        _ => string.Empty
    };

    /// <summary>
    /// Emptying the name also switches the field's adornment back to the Search icon on the next
    /// render.
    /// </summary>
    private void LimparTitularidade() { filtro.TitularidadeId = null; filtro.NomeTitularidade = string.Empty; }

    private void LimparBanco() { filtro.BancoId = null; filtro.NomeBanco = string.Empty; }

    private void LimparContaBanco() { filtro.ContaBancoId = null; filtro.NomeContaBanco = string.Empty; }

    private void LimparContaCaixa() { filtro.ContaCaixaId = null; filtro.NomeContaCaixa = string.Empty; }

    // =================================================================
    // Filtro visual da tela
    // =================================================================
    private class FiltroTela
    {
        /// <summary>
        /// A null id leaves that field unfiltered in the query DTO.
        /// </summary>
        public int? TitularidadeId { get; set; }
        public int? BancoId { get; set; }
        public int? ContaBancoId { get; set; }
        public int? ContaCaixaId { get; set; }

        /// <summary>
        /// The name fields are for display only and are never sent to the service.
        /// </summary>
        public string NomeTitularidade { get; set; } = string.Empty;
        public string NomeBanco { get; set; } = string.Empty;
        public string NomeContaBanco { get; set; } = string.Empty;
        public string NomeContaCaixa { get; set; } = string.Empty;

        /// <summary>
        /// Takes today's date when the object is created, including when LimparFiltros creates a
        /// new one.
        /// </summary>
        public DateTime? DataReferencia { get; set; } = DateTime.Today;
    }

    /// <summary>
    /// Identifies which search field opened the modal.
    /// </summary>
    private enum TipoPesquisa { Titularidade, Banco, ContaBanco, ContaCaixa }
}
