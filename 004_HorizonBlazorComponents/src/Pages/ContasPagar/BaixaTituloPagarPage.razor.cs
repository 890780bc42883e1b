// Horizon.Blazor/Components/Pages/ContasPagar/BaixaTituloPagarPage.razor.cs
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Services.ContasPagar;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Enuns;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Globalization;

namespace Horizon.Blazor.Components.Pages.ContasPagar;

/// <summary>
/// Lets a user filter open payable instalments, select some and settle them in one batch, with a
/// quick title editor and a shared lookup modal alongside. OnInitializedAsync loads the account
/// lists and the lookup caches once. PesquisarAsync then turns the filtro fields into a
/// BaixaService query and fills parcelas, and the table writes the user's picks into
/// parcelasSelecionadas. ProcessarBaixaAsync sends those ids with dadosBaixa to the service, resets
/// the form and queries again. The markup is built by hand in BuildRenderTree and its Renderizar
/// helpers, which read these fields on each render and change them only through the EventCallbacks
/// they create.
/// </summary>
[Route("/baixatitulopagar")]
public class BaixaTituloPagarPage : ComponentBase
{
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private ContaCaixaService ContaCaixaService { get; set; } = default!;
    [Inject] private ContaBancoService ContaBancoService { get; set; } = default!;

    [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
    [Inject] private DocumentoService DocumentoService { get; set; } = default!;
    [Inject] private CredorService CredorService { get; set; } = default!;
    [Inject] private ContasPagarService ContasPagarService { get; set; } = default!;

    /// <summary>
    /// Serves the query for open instalments, the batch settlement and the fetch of a title for the
    /// quick editor. Saving an edited title goes through ContasPagarService instead.
    /// </summary>
    [Inject] private BaixaTituloPagarService BaixaService { get; set; } = default!;
    /// <summary>
    /// Holds the search criteria that the filter inputs edit. Only PesquisarAsync reads them, so
    /// edits have no effect until the user runs a query.
    /// </summary>
    private FiltroBaixa filtro = new();
    /// <summary>
    /// Holds the settlement form. ProcessarBaixaAsync replaces it with a new instance after a
    /// successful batch, which restores its defaults.
    /// </summary>
    private DadosBaixa dadosBaixa = new();

    /// <summary>
    /// Stays null until the first query, and RenderizarParcelas shows a waiting message for that
    /// case. After a query it is a list, possibly empty, returned by the service.
    /// </summary>
    private List<ParcelaTituloPagar>? parcelas;
    /// <summary>
    /// The table's selection. MudTable hands back a set through SelectedItemsChanged and the field
    /// is reassigned to it, so Clear elsewhere always acts on the set the table currently uses.
    /// </summary>
    private HashSet<ParcelaTituloPagar> parcelasSelecionadas = new();

    /// <summary>
    /// Active bank and cash accounts loaded at start. They fill the "Conta Origem" select, where
    /// each entry's value encodes its kind and id.
    /// </summary>
    private List<ContaBanco>? listaContasBancos;
    private List<ContaCaixa>? listaContasCaixas;

    // Variáveis da Pesquisa
    private bool exibirModalPesquisa;
    /// <summary>
    /// Heading shown by the lookup modal. AbrirPesquisa sets it together with the items.
    /// </summary>
    private string tituloModalPesquisa = "";
    /// <summary>
    /// Remembers which lookup is open, so ReceberSelecaoModal knows which filter pair to fill when
    /// the modal returns an item.
    /// </summary>
    private TipoPesquisa pesquisaAtual;
    /// <summary>
    /// Non-generic so it can hold any of the three cache lists. The modal reads items back through
    /// GetCodigoItem and GetDescricaoItem.
    /// </summary>
    private System.Collections.IEnumerable? itensPesquisa;

    /// <summary>
    /// Loaded once in OnInitializedAsync and reused each time the modal opens, so opening a lookup
    /// runs no query. They stay null until loading finishes.
    /// </summary>
    private List<Credor>? cacheCredores;
    private List<Documento>? cacheDocumentos;
    private List<Titularidade>? cacheTitularidades;

    // Variáveis do Modal de Edição Rápida
    private bool exibirModalEdicaoTitulo;
    /// <summary>
    /// The title the quick editor binds to. Its fields are edited in place, and
    /// SalvarEdicaoTituloRapida saves this same object.
    /// </summary>
    private TituloPagar? tituloEmEdicao;
    /// <summary>
    /// Options for the edit dialog: extra large, full width, with a close button.
    /// </summary>
    private DialogOptions dialogOptions = new() { MaxWidth = MaxWidth.ExtraLarge, FullWidth = true, CloseButton = true };

    /// <summary>
    /// Sum of ValorLiquidoAtual over the selection, and 0 when nothing is selected. For example,
    /// 100.00 plus 250.50 gives 350.50, shown as "R$ 350,50" under the Br culture.
    /// </summary>
    private decimal ValorTotalSelecionado => parcelasSelecionadas.Sum(p => p.ValorLiquidoAtual);

    /// <summary>
    /// All currency text uses pt-BR, so "C2" gives reais with a comma decimal whatever the server
    /// culture is.
    /// </summary>
    private static readonly CultureInfo Br = new("pt-BR");

    protected override async Task OnInitializedAsync()
    {
        listaContasBancos = await ContaBancoService.BuscarFiltradoAsync(string.Empty, "Ativos", string.Empty,
            string.Empty, string.Empty);
        listaContasCaixas = await ContaCaixaService.BuscarFiltradoAsync(string.Empty, string.Empty, string.Empty,
            "Ativos");

        // Consulta uma única vez ao inicializar os dados pesquisáveis
        cacheCredores = await CredorService.BuscarFiltradoAsync(string.Empty, string.Empty, string.Empty, "Ativos",
            "Todos");
        // These caches feed only the lookup modal. Filtering inside the modal works on these
        // in-memory lists.
        cacheDocumentos = await DocumentoService.BuscarFiltradoAsync(string.Empty, string.Empty, "Ativos");
        cacheTitularidades =
            await TitularidadeService.BuscarFiltradoAsync(string.Empty, string.Empty, string.Empty, "Ativos", "Todos");
    }

    /// <summary>
    /// Builds the service query from filtro and replaces parcelas with the result. It runs from the
    /// "Consultar Parcelas" button and again after each successful settlement or title save.
    /// </summary>
    private async Task PesquisarAsync()
    {
        // The payment form filter has three outcomes. "SemForma" sends semForma true with no type.
        // A string that Enum.TryParse accepts sends that TipoForma. Any other string, which
        // TryParse rejects, sends null and false. For example, "Pix" gives TipoForma.Pix and
        // semForma false.
        TipoForma? tipoForma = null;
        // Checked before parsing, so this option never reaches Enum.TryParse.
        var semForma = filtro.FormaPagamento == "SemForma";
        if (!semForma && Enum.TryParse<TipoForma>(filtro.FormaPagamento, out var p))
        {
            tipoForma = p;
        }

        // The ids, number, date range and form go as filtro holds them. The display names in
        // filtro are not sent.
        parcelas = await BaixaService.BuscarParcelasAbertasAsync(
            filtro.CredorId,
            filtro.DocumentoId,
            filtro.TitularidadeId,
            filtro.NumeroTitulo,
            filtro.DataInicio,
            filtro.DataFim,
            tipoForma,
            semForma);

        // The old selection referred to the previous rows. Clearing it also hides the settlement
        // panel, which is drawn only while something is selected.
        parcelasSelecionadas.Clear();
    }

    /// <summary>
    /// Settles the selected instalments in one command. It does nothing when the selection is
    /// empty, and it stops with an error message when a non-cancellation type has no source
    /// account.
    /// </summary>
    private async Task ProcessarBaixaAsync()
    {
        if (!parcelasSelecionadas.Any())
        {
            return;
        }

        // Only Cancelamento may go without an account. The message puts the enum name of the
        // chosen type into the text.
        if (dadosBaixa.TipoBaixa != TipoBaixaPagar.Cancelamento && string.IsNullOrEmpty(dadosBaixa.ContaSelecionadaStr))
        {
            Snackbar.Add($"Para efetuar um {dadosBaixa.TipoBaixa}, selecione a Conta de Origem (Caixa ou Banco).",
                Severity.Error);
            return;
        }

        // At most one of these ids ends up set, taken from the select value that RenderizarBaixa
        // builds as "B_{id}" for a bank or "C_{id}" for cash.
        int? cxId = null;
        int? bcId = null;
        // An empty string leaves both ids null. A value chosen before switching to Cancelamento is
        // still in the string and is still parsed here.
        if (!string.IsNullOrEmpty(dadosBaixa.ContaSelecionadaStr))
        {
            // For example, "B_7" splits into "B" and "7", which gives bcId 7 and cxId null, and
            // "C_3" gives cxId 3. Any other prefix leaves both null.
            var partes = dadosBaixa.ContaSelecionadaStr.Split('_');
            if (partes[0] == "B")
            {
                bcId = int.Parse(partes[1]);
            }
            else if (partes[0] == "C")
            {
                cxId = int.Parse(partes[1]);
            }
        }

        try
        {
            // Only the ids go to the service. The amounts come from whatever the service holds,
            // not from the values shown in the grid.
            var idsSelecionados = parcelasSelecionadas.Select(p => p.Id).ToList();

            await BaixaService.EfetuarBaixaAsync(new EfetuarBaixaPagarCommand(
                idsSelecionados,
                dadosBaixa.TipoBaixa,
                dadosBaixa.DataBaixa,
                cxId,
                bcId,
                dadosBaixa.Observacao));

            Snackbar.Add("Baixa(s) processada(s) com sucesso!", Severity.Success);

            // On success the form goes back to its defaults: Pagamento, today's date, no account
            // and an empty note. The query then runs again so the grid shows what the service now
            // returns as open.
            dadosBaixa = new DadosBaixa();
            parcelasSelecionadas.Clear();
            await PesquisarAsync();
        }
        catch (Exception ex)
        {
            // Any failure from the service is shown with its message, and the form, the selection
            // and the grid stay as they were, so the user can retry.
            Snackbar.Add("Erro ao processar baixa: " + ex.Message, Severity.Error);
        }
    }

    /// <summary>
    /// Chip label for a payment form. Pix is written as "PIX", and every other member shows its
    /// enum name.
    /// </summary>
    private static string Rotulo(TipoForma tipo) => tipo switch
    {
        TipoForma.Pix => "PIX",
        _ => tipo.ToString()
    };

    #region Métodos do Modal de Edição Rápida

    /// <summary>
    /// Fetches a fresh copy of the title each time. When the service returns null, the dialog stays
    /// closed and tituloEmEdicao becomes null.
    /// </summary>
    private async Task AbrirModalEdicaoTituloAsync(int tituloPagarId)
    {
        tituloEmEdicao = await BaixaService.ObterTituloParaEdicaoAsync(tituloPagarId);
        exibirModalEdicaoTitulo = tituloEmEdicao != null;
    }

    /// <summary>
    /// Only hides the dialog. Edits already typed stay on the in-memory tituloEmEdicao until the
    /// next open fetches a new one.
    /// </summary>
    private void FecharModalEdicaoTitulo()
    {
        exibirModalEdicaoTitulo = false;
    }

    /// <summary>
    /// Saves the edited title with its instalments, then closes the dialog and queries again so the
    /// grid shows the new values. When there is no title in edit, it does nothing.
    /// </summary>
    private async Task SalvarEdicaoTituloRapida()
    {
        if (tituloEmEdicao != null)
        {
            try
            {
                await ContasPagarService.SalvarComParcelasAsync(tituloEmEdicao);

                FecharModalEdicaoTitulo();
                Snackbar.Add("Título atualizado com sucesso!", Severity.Success);

                // Atualiza a grelha para refletir os novos valores
                await PesquisarAsync();
            }
            catch (InvalidOperationException ex)
            {
                // An InvalidOperationException shows only its own message as a warning, and any
                // other exception shows as an error with a prefix. In both cases the dialog stays
                // open with the user's edits.
                Snackbar.Add(ex.Message, Severity.Warning);
            }
            catch (Exception ex)
            {
                Snackbar.Add("Erro ao salvar o título: " + ex.Message, Severity.Error);
            }
        }
    }

    #endregion

    #region métodos para a pesquisa por codigo e descirçaõ

    /// <summary>
    /// Picks which cache list the shared modal shows and which filter id and name pair a selection
    /// fills.
    /// </summary>
    private enum TipoPesquisa
    {
        Credor,
        Documento,
        Titularidade,
    }

    /// <summary>
    /// Points the modal at the matching cache and title, then shows it. A cache that has not loaded
    /// yet is passed on as null items.
    /// </summary>
    private void AbrirPesquisa(TipoPesquisa tipo)
    {
        pesquisaAtual = tipo;

        switch (tipo)
        {
            case TipoPesquisa.Credor:
                itensPesquisa = cacheCredores;
                tituloModalPesquisa = "Filtrar Credor";
                break;
            case TipoPesquisa.Documento:
                itensPesquisa = cacheDocumentos;
                tituloModalPesquisa = "Filtrar Documento";
                break;
            case TipoPesquisa.Titularidade:
                itensPesquisa = cacheTitularidades;
                tituloModalPesquisa = "Filtrar Titularidade";
                break;
        }

        exibirModalPesquisa = true;
    }

    /// <summary>
    /// Clears the id and the display name together, so the query and the field's icon agree that no
    /// filter is set.
    /// </summary>
    private void LimparFiltro(TipoPesquisa tipo)
    {
        switch (tipo)
        {
            case TipoPesquisa.Credor:
                filtro.CredorId = null;
                filtro.NomeCredor = string.Empty;
                break;
            case TipoPesquisa.Documento:
                filtro.DocumentoId = null;
                filtro.NomeDocumento = string.Empty;
                break;
            case TipoPesquisa.Titularidade:
                filtro.TitularidadeId = null;
                filtro.NomeTitularidade = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Fills a filter only when the item's runtime type matches the open lookup. A null or
    /// mismatched item changes nothing.
    /// </summary>
    private void ReceberSelecaoModal(object? selecionado)
    {
        if (pesquisaAtual == TipoPesquisa.Credor && selecionado is Credor credor)
        {
            filtro.CredorId = credor.Id;
            filtro.NomeCredor = credor.Nome;
        }
        else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento doc)
        {
            filtro.DocumentoId = doc.Id;
            filtro.NomeDocumento = doc.Nome;
        }
        else if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade tit)
        {
            filtro.TitularidadeId = tit.Id;
            filtro.NomeTitularidade = tit.Nome;
        }
    }

    private void FecharModalPesquisa() => exibirModalPesquisa = false;

    /// <summary>
    /// Lets the generic modal read a code from items it holds only as object. Types other than the
    /// three lookups give an empty string.
    /// </summary>
    private string GetCodigoItem(object obj)
    {
        if (obj is Credor c)
        {
            return c.Codigo;
        }

        if (obj is Titularidade t)
        {
            return t.Codigo;
        }

        if (obj is Documento d)
        {
            return d.Codigo;
        }

        return "";
    }

    /// <summary>
    /// Same pattern as GetCodigoItem, returning the name that is shown as the description.
    /// </summary>
    private string GetDescricaoItem(object obj)
    {
        if (obj is Credor c)
        {
            return c.Nome;
        }

        if (obj is Titularidade t)
        {
            return t.Nome;
        }

        if (obj is Documento d)
        {
            return d.Nome;
        }

        return "";
    }

    #endregion

    #region Layout

    /// <summary>
    /// Draws, in order: the title, the filters panel, the parcels panel, the settlement panel only
    /// while something is selected, the edit dialog and the lookup modal. Sequence numbers are
    /// fixed literals so Blazor's diff can match frames between renders. Each nested fragment
    /// starts its own numbering at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", Texto("Baixa de Títulos a Pagar"));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(6);
        builder.AddComponentParameter(7, "Class", "pa-4 mb-6");
        builder.AddComponentParameter(8, "Elevation", 3);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderizarFiltros);
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(10);
        builder.AddComponentParameter(11, "Class", "pa-4 mb-6");
        builder.AddComponentParameter(12, "Elevation", 3);
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)RenderizarParcelas);
        builder.CloseComponent();

        // Frames 14–18 appear only under this condition. Keeping their numbers fixed keeps the
        // later frames stable whether the panel is drawn or not.
        if (parcelasSelecionadas.Any())
        {
            builder.OpenComponent<MudPaper>(14);
            builder.AddComponentParameter(15, "Class", "pa-4 mb-6");
            builder.AddComponentParameter(16, "Elevation", 3);
            builder.AddComponentParameter(17, "Style", "border-left: 5px solid var(--mud-palette-success);");
            builder.AddComponentParameter(18, "ChildContent", (RenderFragment)RenderizarBaixa);
            builder.CloseComponent();
        }

        builder.OpenComponent<MudDialog>(19);
        builder.AddComponentParameter(20, "Options", dialogOptions);
        // Visible and VisibleChanged form a two-way binding, so closing from the dialog's own
        // close button also sets exibirModalEdicaoTitulo to false.
        builder.AddComponentParameter(21, "Visible", exibirModalEdicaoTitulo);
        builder.AddComponentParameter(22, "VisibleChanged",
            EventCallback.Factory.Create<bool>(this, v => exibirModalEdicaoTitulo = v));
        builder.AddComponentParameter(23, "TitleContent", (RenderFragment)(b =>
        {
            b.OpenComponent<MudText>(0);
            b.AddComponentParameter(1, "Typo", Typo.h6);
            b.AddComponentParameter(2, "Color", Color.Warning);
            b.AddComponentParameter(3, "ChildContent", (RenderFragment)(t =>
            {
                t.OpenComponent<MudIcon>(0);
                t.AddComponentParameter(1, "Icon", Icons.Material.Filled.Edit);
                t.AddComponentParameter(2, "Class", "mr-2");
                t.CloseComponent();
                t.AddContent(3, " Editando Título: ");
                // Uses the null-conditional so the title renders empty rather than failing while
                // no title is in edit.
                t.AddContent(4, tituloEmEdicao?.Codigo);
            }));
            b.CloseComponent();
        }));
        // The body draws nothing while tituloEmEdicao is null.
        builder.AddComponentParameter(24, "DialogContent", (RenderFragment)RenderizarEdicaoTitulo);
        builder.AddComponentParameter(25, "DialogActions", (RenderFragment)(b =>
        {
            b.OpenComponent<MudButton>(0);
            b.AddComponentParameter(1, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, FecharModalEdicaoTitulo));
            b.AddComponentParameter(2, "ChildContent", Texto("Cancelar"));
            b.CloseComponent();

            b.OpenComponent<MudButton>(3);
            b.AddComponentParameter(4, "Color", Color.Warning);
            b.AddComponentParameter(5, "Variant", Variant.Filled);
            b.AddComponentParameter(6, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, SalvarEdicaoTituloRapida));
            b.AddComponentParameter(7, "ChildContent", Texto("Salvar Alterações"));
            b.CloseComponent();
        }));
        builder.CloseComponent();

        // The shared lookup modal gets the current state and delegates. Its selection comes back
        // through ReceberSelecaoModal, and its close through FecharModalPesquisa.
        builder.OpenComponent<ModalPesquisaGenerica>(26);
        builder.AddComponentParameter(27, "Exibindo", exibirModalPesquisa);
        builder.AddComponentParameter(28, "TituloModal", tituloModalPesquisa);
        builder.AddComponentParameter(29, "Itens", itensPesquisa);
        builder.AddComponentParameter(30, "GetCodigo", new Func<object, string>(GetCodigoItem));
        builder.AddComponentParameter(31, "GetDescricao", new Func<object, string>(GetDescricaoItem));
        builder.AddComponentParameter(32, "OnSelecionado",
            EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
        // The non-generic overload, because FecharModalPesquisa takes no event argument.
        builder.AddComponentParameter(33, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
        builder.CloseComponent();
    }

    /// <summary>
    /// The three lookup fields go through CampoPesquisa, which keeps them read-only. The other
    /// inputs write straight into filtro through their ValueChanged callbacks.
    /// </summary>
    private void RenderizarFiltros(RenderTreeBuilder b)
    {
        b.OpenComponent<MudText>(0);
        b.AddComponentParameter(1, "Typo", Typo.h6);
        b.AddComponentParameter(2, "Class", "mb-4");
        b.AddComponentParameter(3, "Color", Color.Primary);
        b.AddComponentParameter(4, "ChildContent",
            (RenderFragment)(t => t.AddMarkupContent(0, "<strong>1. Filtros de Pesquisa</strong>")));
        b.CloseComponent();

        b.OpenComponent<MudGrid>(5);
        b.AddComponentParameter(6, "ChildContent", (RenderFragment)(g =>
        {
            Item(g, 12, 4, CampoPesquisa(filtro.NomeCredor, "Credor", TipoPesquisa.Credor));
            Item(g, 12, 4, CampoPesquisa(filtro.NomeDocumento, "Documento", TipoPesquisa.Documento));
            Item(g, 12, 4, CampoPesquisa(filtro.NomeTitularidade, "Titularidade", TipoPesquisa.Titularidade));

            Item(g, 12, 4, c =>
            {
                c.OpenComponent<MudTextField<string>>(0);
                c.AddComponentParameter(1, "Label", "Número do Título");
                c.AddComponentParameter(2, "Variant", Variant.Outlined);
                c.AddComponentParameter(3, "Margin", Margin.Dense);
                c.AddComponentParameter(4, "Value", filtro.NumeroTitulo);
                c.AddComponentParameter(5, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, v => filtro.NumeroTitulo = v));
                c.CloseComponent();
            });

            Item(g, 12, 4, c =>
            {
                c.OpenComponent<MudDatePicker>(0);
                c.AddComponentParameter(1, "Label", "Vencimento Inicial");
                c.AddComponentParameter(2, "Variant", Variant.Outlined);
                c.AddComponentParameter(3, "Margin", Margin.Dense);
                c.AddComponentParameter(4, "Date", filtro.DataInicio);
                c.AddComponentParameter(5, "DateChanged",
                    EventCallback.Factory.Create<DateTime?>(this, v => filtro.DataInicio = v));
                c.CloseComponent();
            });

            Item(g, 12, 4, c =>
            {
                c.OpenComponent<MudDatePicker>(0);
                c.AddComponentParameter(1, "Label", "Vencimento Final");
                c.AddComponentParameter(2, "Variant", Variant.Outlined);
                c.AddComponentParameter(3, "Margin", Margin.Dense);
                c.AddComponentParameter(4, "Date", filtro.DataFim);
                c.AddComponentParameter(5, "DateChanged",
                    EventCallback.Factory.Create<DateTime?>(this, v => filtro.DataFim = v));
                c.CloseComponent();
            });

            Item(g, 12, 4, c =>
            {
                // Option values are the strings PesquisarAsync interprets: "SemForma" is
                // special-cased, and the rest go through Enum.TryParse. The visible text can
                // differ from the value, as "Pix" shows as "PIX".
                c.OpenComponent<MudSelect<string>>(0);
                c.AddComponentParameter(1, "Label", "Forma de Pagamento");
                c.AddComponentParameter(2, "Variant", Variant.Outlined);
                c.AddComponentParameter(3, "Margin", Margin.Dense);
                c.AddComponentParameter(4, "Value", filtro.FormaPagamento);
                c.AddComponentParameter(5, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, v => filtro.FormaPagamento = v));
                c.AddComponentParameter(6, "ChildContent", (RenderFragment)(s =>
                {
                    OpcaoSelect(s, "Todas", "Todas");
                    OpcaoSelect(s, "Pix", "PIX");
                    OpcaoSelect(s, "Dinheiro", "Dinheiro");
                    OpcaoSelect(s, "Boleto", "Boleto");
                    OpcaoSelect(s, "Outros", "Outros");
                    OpcaoSelect(s, "SemForma", "Sem forma associada");
                }));
                c.CloseComponent();
            });
        }));
        b.CloseComponent();

        b.OpenComponent<MudButton>(7);
        b.AddComponentParameter(8, "Color", Color.Primary);
        b.AddComponentParameter(9, "Variant", Variant.Filled);
        // Querying runs only from this button. Changing a filter does not query again by itself.
        b.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PesquisarAsync));
        b.AddComponentParameter(11, "Class", "mt-4");
        b.AddComponentParameter(12, "ChildContent", Texto("Consultar Parcelas"));
        b.CloseComponent();
    }

    /// <summary>
    /// Three states: null before any query shows a waiting note, an empty list shows a no-results
    /// message, and otherwise the multi-select table plus the selected total.
    /// </summary>
    private void RenderizarParcelas(RenderTreeBuilder b)
    {
        b.OpenComponent<MudText>(0);
        b.AddComponentParameter(1, "Typo", Typo.h6);
        b.AddComponentParameter(2, "Class", "mb-4");
        b.AddComponentParameter(3, "Color", Color.Info);
        b.AddComponentParameter(4, "ChildContent",
            (RenderFragment)(t => t.AddMarkupContent(0, "<strong>2. Parcelas em Aberto</strong>")));
        b.CloseComponent();

        if (parcelas == null)
        {
            b.OpenComponent<MudText>(5);
            b.AddComponentParameter(6, "ChildContent",
                (RenderFragment)(t => t.AddMarkupContent(0, "<em>Aguardando consulta...</em>")));
            b.CloseComponent();
            return;
        }

        if (!parcelas.Any())
        {
            b.OpenComponent<MudText>(7);
            b.AddComponentParameter(8, "Color", Color.Error);
            b.AddComponentParameter(9, "ChildContent", Texto("Nenhuma parcela em aberto encontrada para estes filtros."));
            b.CloseComponent();
            return;
        }

        // The table binds to the list the last query returned, with a fixed header and a 400px
        // height so long lists scroll inside the panel.
        b.OpenComponent<MudTable<ParcelaTituloPagar>>(10);
        b.AddComponentParameter(11, "Items", parcelas);
        b.AddComponentParameter(12, "Hover", true);
        b.AddComponentParameter(13, "Dense", true);
        b.AddComponentParameter(14, "FixedHeader", true);
        b.AddComponentParameter(15, "Elevation", 0);
        b.AddComponentParameter(16, "Height", "400px");
        b.AddComponentParameter(17, "MultiSelection", true);
        b.AddComponentParameter(18, "SelectedItems", parcelasSelecionadas);
        b.AddComponentParameter(19, "SelectedItemsChanged",
            EventCallback.Factory.Create<HashSet<ParcelaTituloPagar>>(this, v => parcelasSelecionadas = v));
        b.AddComponentParameter(20, "HeaderContent", (RenderFragment)(h =>
        {
            Cabecalho(h, "Credor", null);
            Cabecalho(h, "Doc.", null);
            Cabecalho(h, "Título", null);
            Cabecalho(h, "Parcela", null);
            Cabecalho(h, "Vencimento", null);
            Cabecalho(h, "Valor Parcela", "text-align: right");
            Cabecalho(h, "Valor Líquido Atual", "text-align: right");
            Cabecalho(h, "Forma de Pagamento", null);
            Cabecalho(h, "Ações", null);
        }));
        b.AddComponentParameter(21, "RowTemplate", (RenderFragment<ParcelaTituloPagar>)(context => r =>
        {
            // Navigation properties are read with null-conditionals, so a missing credor or
            // document shows an empty cell.
            Celula(r, "Credor", null, Texto(context.TituloPagar?.Credor?.Nome));
            Celula(r, "Doc.", null, Texto(context.TituloPagar?.Documento?.Codigo));
            Celula(r, "Título", null, c =>
            {
                c.OpenElement(0, "strong");
                c.AddContent(1, context.TituloPagar?.Codigo);
                c.CloseElement();
            });
            Celula(r, "Parcela", null, c =>
            {
                c.AddContent(0, context.NumeroParcela);
                c.AddContent(1, " / ");
                // Shown as instalment over total, for example "2 / 5".
                c.AddContent(2, context.TituloPagar?.NumeroParcelas);
            });
            Celula(r, "Vencimento", null, c =>
            {
                // A lifted comparison: a null DataVencimento compares false, so it is never marked
                // overdue. A date before today, such as yesterday, shows in bold error colour,
                // while today's date does not.
                var vencida = context.DataVencimento < DateTime.Today;
                c.OpenComponent<MudText>(0);
                c.AddComponentParameter(1, "Color", vencida ? Color.Error : Color.Default);
                c.AddComponentParameter(2, "Style", vencida ? "font-weight: bold;" : "");
                c.AddComponentParameter(3, "ChildContent", Texto(context.DataVencimento?.ToString("dd/MM/yyyy")));
                c.CloseComponent();
            });
            Celula(r, "Valor Parcela", "text-align: right", Texto(context.ValorParcela.ToString("C2", Br)));
            Celula(r, "Valor Líquido Atual", "text-align: right", c =>
            {
                c.OpenComponent<MudText>(0);
                c.AddComponentParameter(1, "Color", Color.Primary);
                c.AddComponentParameter(2, "ChildContent", (RenderFragment)(t =>
                {
                    t.OpenElement(0, "strong");
                    t.AddContent(1, context.ValorLiquidoAtual.ToString("C2", Br));
                    t.CloseElement();
                }));
                c.CloseComponent();
            });
            Celula(r, "Forma de Pagamento", null, c =>
            {
                // No forms gives a "Sem forma" caption. Otherwise there is one chip per form, and
                // the sequence numbers repeat on each pass of the loop, which Blazor allows.
                if (context.FormasPagamento.Count == 0)
                {
                    c.OpenComponent<MudText>(0);
                    c.AddComponentParameter(1, "Typo", Typo.caption);
                    c.AddComponentParameter(2, "Color", Color.Secondary);
                    c.AddComponentParameter(3, "ChildContent", Texto("Sem forma"));
                    c.CloseComponent();
                    return;
                }

                foreach (var forma in context.FormasPagamento)
                {
                    c.OpenComponent<MudChip<string>>(4);
                    c.AddComponentParameter(5, "Size", Size.Small);
                    c.AddComponentParameter(6, "Variant", Variant.Outlined);
                    c.AddComponentParameter(7, "ChildContent", Texto(Rotulo(forma.Tipo)));
                    c.CloseComponent();
                }
            });
            // The action column passes no label, so Celula sets no DataLabel.
            Celula(r, null, null, c =>
            {
                c.OpenComponent<MudButton>(0);
                c.AddComponentParameter(1, "Color", Color.Warning);
                c.AddComponentParameter(2, "Size", Size.Small);
                c.AddComponentParameter(3, "Variant", Variant.Outlined);
                c.AddComponentParameter(4, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this,
                        () => AbrirModalEdicaoTituloAsync(context.TituloPagarId)));
                c.AddComponentParameter(5, "ChildContent", Texto("Editar Título"));
                c.CloseComponent();
            });
        }));
        b.CloseComponent();

        b.OpenElement(22, "div");
        b.AddAttribute(23, "class", "mt-4 text-right");
        b.OpenComponent<MudText>(24);
        b.AddComponentParameter(25, "Typo", Typo.h6);
        b.AddComponentParameter(26, "ChildContent", (RenderFragment)(t =>
        {
            t.AddContent(0, "Total Selecionado: ");
            t.OpenElement(1, "span");
            t.AddAttribute(2, "style", "color: var(--mud-palette-error);");
            // Recomputed on each render from the current selection, so it follows every check and
            // uncheck in the table.
            t.AddContent(3, ValorTotalSelecionado.ToString("C2", Br));
            t.CloseElement();
        }));
        b.CloseComponent();
        b.CloseElement();
    }

    /// <summary>
    /// Rendered only while the selection is non-empty. The fields edit dadosBaixa, and the confirm
    /// button calls ProcessarBaixaAsync.
    /// </summary>
    private void RenderizarBaixa(RenderTreeBuilder b)
    {
        b.OpenComponent<MudText>(0);
        b.AddComponentParameter(1, "Typo", Typo.h6);
        b.AddComponentParameter(2, "Class", "mb-4");
        b.AddComponentParameter(3, "Color", Color.Success);
        b.AddComponentParameter(4, "ChildContent", (RenderFragment)(t =>
        {
            t.OpenElement(0, "strong");
            t.AddContent(1, "3. Efetuar Baixa (");
            t.AddContent(2, parcelasSelecionadas.Count);
            t.AddContent(3, " selecionadas)");
            t.CloseElement();
        }));
        b.CloseComponent();

        b.OpenComponent<MudGrid>(5);
        b.AddComponentParameter(6, "Class", "align-end");
        b.AddComponentParameter(7, "ChildContent", (RenderFragment)(g =>
        {
            Item(g, 12, 3, c =>
            {
                c.OpenComponent<MudSelect<TipoBaixaPagar>>(0);
                c.AddComponentParameter(1, "Label", "Tipo de Baixa");
                c.AddComponentParameter(2, "Variant", Variant.Outlined);
                c.AddComponentParameter(3, "Value", dadosBaixa.TipoBaixa);
                c.AddComponentParameter(4, "ValueChanged",
                    EventCallback.Factory.Create<TipoBaixaPagar>(this, v => dadosBaixa.TipoBaixa = v));
                c.AddComponentParameter(5, "ChildContent", (RenderFragment)(s =>
                {
                    OpcaoSelect(s, TipoBaixaPagar.Pagamento, "Pagamento (Debita Saldo)");
                    OpcaoSelect(s, TipoBaixaPagar.Adiantamento, "Adiantamento");
                    OpcaoSelect(s, TipoBaixaPagar.Cancelamento, "Cancelamento");
                }));
                c.CloseComponent();
            });

            Item(g, 12, 4, c =>
            {
                c.OpenComponent<MudSelect<string>>(0);
                c.AddComponentParameter(1, "Label", "Conta Origem");
                c.AddComponentParameter(2, "Variant", Variant.Outlined);
                // Disabled under Cancelamento, the only type ProcessarBaixaAsync accepts without
                // an account. Disabling does not clear a value already chosen.
                c.AddComponentParameter(3, "Disabled", dadosBaixa.TipoBaixa == TipoBaixaPagar.Cancelamento);
                c.AddComponentParameter(4, "Value", dadosBaixa.ContaSelecionadaStr);
                c.AddComponentParameter(5, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, v => dadosBaixa.ContaSelecionadaStr = v));
                c.AddComponentParameter(6, "ChildContent", (RenderFragment)(s =>
                {
                    // The empty value stands for no account, which the validation in
                    // ProcessarBaixaAsync checks with IsNullOrEmpty.
                    OpcaoSelect(s, "", "-- Selecione uma Conta --");

                    if (listaContasBancos != null)
                    {
                        foreach (var cb in listaContasBancos)
                        {
                            s.OpenComponent<MudSelectItem<string>>(10);
                            // The "B_" prefix and the id form the string that ProcessarBaixaAsync
                            // splits back into bcId. Bank accounts are listed before cash
                            // accounts.
                            s.AddComponentParameter(11, "Value", $"B_{cb.Id}");
                            s.AddComponentParameter(12, "ChildContent", (RenderFragment)(t =>
                            {
                                t.AddContent(0, "Banco: ");
                                t.AddContent(1, cb.Banco?.Nome);
                                t.AddContent(2, " - ");
                                t.AddContent(3, cb.AgenciaConta);
                            }));
                            s.CloseComponent();
                        }
                    }

                    if (listaContasCaixas != null)
                    {
                        foreach (var cc in listaContasCaixas)
                        {
                            s.OpenComponent<MudSelectItem<string>>(13);
                            // The "C_" prefix is read back as cxId.
                            s.AddComponentParameter(14, "Value", $"C_{cc.Id}");
                            s.AddComponentParameter(15, "ChildContent", (RenderFragment)(t =>
                            {
                                t.AddContent(0, "Caixa: ");
                                t.AddContent(1, cc.NomeConta);
                            }));
                            s.CloseComponent();
                        }
                    }
                }));
                c.CloseComponent();
            });

            Item(g, 12, 2, c =>
            {
                c.OpenComponent<MudDatePicker>(0);
                c.AddComponentParameter(1, "Label", "Data da Baixa");
                c.AddComponentParameter(2, "Variant", Variant.Outlined);
                // Bound to the nullable date. If the user clears it, DataBaixa falls back to today
                // when the command is built.
                c.AddComponentParameter(3, "Date", dadosBaixa.DataBaixaNullable);
                c.AddComponentParameter(4, "DateChanged",
                    EventCallback.Factory.Create<DateTime?>(this, v => dadosBaixa.DataBaixaNullable = v));
                c.CloseComponent();
            });

            Item(g, 12, 3, c =>
            {
                c.OpenComponent<MudButton>(0);
                c.AddComponentParameter(1, "Color", Color.Success);
                c.AddComponentParameter(2, "Variant", Variant.Filled);
                c.AddComponentParameter(3, "Size", Size.Large);
                c.AddComponentParameter(4, "FullWidth", true);
                c.AddComponentParameter(5, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, ProcessarBaixaAsync));
                c.AddComponentParameter(6, "ChildContent", Texto("Confirmar Baixa"));
                c.CloseComponent();
            });

            // Passing null for md makes Item add only xs for this full-row note field.
            Item(g, 12, null, c =>
            {
                c.OpenComponent<MudTextField<string>>(0);
                c.AddComponentParameter(1, "Label", "Observações do Pagamento");
                c.AddComponentParameter(2, "Variant", Variant.Outlined);
                c.AddComponentParameter(3, "Placeholder", "Ex: Pago via PIX pelo App...");
                c.AddComponentParameter(4, "Value", dadosBaixa.Observacao);
                c.AddComponentParameter(5, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, v => dadosBaixa.Observacao = v));
                c.CloseComponent();
            });
        }));
        b.CloseComponent();
    }

    /// <summary>
    /// Binds three title fields to tituloEmEdicao in place. The callbacks use the null-forgiving
    /// operator because they run later and write to whichever title the field holds at that moment.
    /// </summary>
    private void RenderizarEdicaoTitulo(RenderTreeBuilder b)
    {
        if (tituloEmEdicao == null)
        {
            return;
        }

        b.OpenComponent<MudGrid>(0);
        b.AddComponentParameter(1, "ChildContent", (RenderFragment)(g =>
        {
            Item(g, 12, 4, c =>
            {
                c.OpenComponent<MudDatePicker>(0);
                c.AddComponentParameter(1, "Label", "Data Emissão");
                c.AddComponentParameter(2, "Variant", Variant.Outlined);
                c.AddComponentParameter(3, "Date", tituloEmEdicao.DataEmissao);
                c.AddComponentParameter(4, "DateChanged",
                    EventCallback.Factory.Create<DateTime?>(this, v => tituloEmEdicao!.DataEmissao = v));
                c.CloseComponent();
            });

            Item(g, 12, 4, c =>
            {
                c.OpenComponent<MudNumericField<decimal>>(0);
                c.AddComponentParameter(1, "Label", "Valor Bruto (R$)");
                c.AddComponentParameter(2, "Variant", Variant.Outlined);
                c.AddComponentParameter(3, "Step", 0.01m);
                c.AddComponentParameter(4, "Value", tituloEmEdicao.ValorBruto);
                c.AddComponentParameter(5, "ValueChanged",
                    EventCallback.Factory.Create<decimal>(this, v => tituloEmEdicao!.ValorBruto = v));
                c.CloseComponent();
            });

            Item(g, 12, 4, c =>
            {
                c.OpenComponent<MudTextField<string>>(0);
                c.AddComponentParameter(1, "Label", "Observações");
                c.AddComponentParameter(2, "Variant", Variant.Outlined);
                c.AddComponentParameter(3, "Value", tituloEmEdicao.Observacoes);
                c.AddComponentParameter(4, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, v => tituloEmEdicao!.Observacoes = v));
                c.CloseComponent();
            });
        }));
        b.CloseComponent();

        b.OpenComponent<MudAlert>(2);
        b.AddComponentParameter(3, "Severity", Severity.Info);
        b.AddComponentParameter(4, "Class", "mt-4");
        b.AddComponentParameter(5, "ChildContent", (RenderFragment)(t => t.AddMarkupContent(0,
            "<strong>Nota:</strong> Para edições complexas (retenções, rateios e recálculo de parcelas), utilize o ecrã de Gestão de Contas a Pagar.")));
        b.CloseComponent();
    }

    /// <summary>
    /// The fragment captures valor as it was at render time, so both the icon and the click branch
    /// follow the name shown. For example, an empty NomeCredor shows a search icon that opens the
    /// modal, and after a pick the name is set, the icon becomes a clear icon, and a click clears
    /// the filter.
    /// </summary>
    private RenderFragment CampoPesquisa(string valor, string rotulo, TipoPesquisa tipo) => b =>
    {
        b.OpenComponent<MudTextField<string>>(0);
        b.AddComponentParameter(1, "Value", valor);
        b.AddComponentParameter(2, "Label", rotulo);
        b.AddComponentParameter(3, "Variant", Variant.Outlined);
        b.AddComponentParameter(4, "Margin", Margin.Dense);
        // The field is read-only, so the filter changes only through the search modal or the
        // adornment, which clears a chosen filter. Each of those sets the id and the name together.
        b.AddComponentParameter(5, "ReadOnly", true);
        b.AddComponentParameter(6, "Adornment", Adornment.End);
        b.AddComponentParameter(7, "AdornmentIcon",
            string.IsNullOrEmpty(valor) ? Icons.Material.Filled.Search : Icons.Material.Filled.Clear);
        b.AddComponentParameter(8, "OnAdornmentClick",
            EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                if (string.IsNullOrEmpty(valor))
                {
                    AbrirPesquisa(tipo);
                }
                else
                {
                    LimparFiltro(tipo);
                }
            }));
        // The built-in clear button leads to the same LimparFiltro as the adornment.
        b.AddComponentParameter(9, "Clearable", true);
        b.AddComponentParameter(10, "OnClearButtonClick",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => LimparFiltro(tipo)));
        b.CloseComponent();
    };

    /// <summary>
    /// Wraps plain text in a fragment at sequence 0. A null string adds nothing.
    /// </summary>
    private static RenderFragment Texto(string? texto) => b => b.AddContent(0, texto);

    /// <summary>
    /// Wraps content in a MudItem with xs always set. The md breakpoint is added only when given,
    /// which lets one field use just xs.
    /// </summary>
    private static void Item(RenderTreeBuilder b, int xs, int? md, RenderFragment conteudo)
    {
        b.OpenComponent<MudItem>(0);
        b.AddComponentParameter(1, "xs", xs);
        if (md.HasValue)
        {
            b.AddComponentParameter(2, "md", md.Value);
        }

        b.AddComponentParameter(3, "ChildContent", conteudo);
        b.CloseComponent();
    }

    /// <summary>
    /// Generic, so the same helper serves the string selects and the TipoBaixaPagar select.
    /// </summary>
    private static void OpcaoSelect<T>(RenderTreeBuilder b, T valor, string texto)
    {
        b.OpenComponent<MudSelectItem<T>>(0);
        b.AddComponentParameter(1, "Value", valor);
        b.AddComponentParameter(2, "ChildContent", Texto(texto));
        b.CloseComponent();
    }

    /// <summary>
    /// Table header cell. The inline style is set only for the right-aligned money columns.
    /// </summary>
    private static void Cabecalho(RenderTreeBuilder b, string texto, string? estilo)
    {
        b.OpenComponent<MudTh>(0);
        if (estilo != null)
        {
            b.AddComponentParameter(1, "Style", estilo);
        }

        b.AddComponentParameter(2, "ChildContent", Texto(texto));
        b.CloseComponent();
    }

    /// <summary>
    /// Table cell. DataLabel and Style are added only when given, so a null label or style leaves
    /// that parameter unset on MudTd.
    /// </summary>
    private static void Celula(RenderTreeBuilder b, string? rotulo, string? estilo, RenderFragment conteudo)
    {
        b.OpenComponent<MudTd>(0);
        if (rotulo != null)
        {
            b.AddComponentParameter(1, "DataLabel", rotulo);
        }

        if (estilo != null)
        {
            b.AddComponentParameter(2, "Style", estilo);
        }

        b.AddComponentParameter(3, "ChildContent", conteudo);
        b.CloseComponent();
    }

    #endregion


    #region Auxiliares

    /// <summary>
    /// Each lookup keeps an id for the query and a name for display, always set and cleared
    /// together. FormaPagamento starts as "Todas", the first option of the select.
    /// </summary>
    public class FiltroBaixa
    {
        public int? CredorId { get; set; }
        public string NomeCredor { get; set; } = string.Empty;
        public int? DocumentoId { get; set; }
        public string NomeDocumento { get; set; } = string.Empty;
        public int? TitularidadeId { get; set; }
        public string NomeTitularidade { get; set; } = string.Empty;
        public string NumeroTitulo { get; set; } = string.Empty;
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public string FormaPagamento { get; set; } = "Todas";
    }

    /// <summary>
    /// Starts as a Pagamento dated today with no account or note. DataBaixaNullable is what the
    /// date picker binds to, and DataBaixa gives the command a non-null date by falling back to
    /// today.
    /// </summary>
    public class DadosBaixa
    {
        public TipoBaixaPagar TipoBaixa { get; set; } = TipoBaixaPagar.Pagamento;
        public string ContaSelecionadaStr { get; set; } = string.Empty;
        public DateTime? DataBaixaNullable { get; set; } = DateTime.Today;
        public DateTime DataBaixa => DataBaixaNullable ?? DateTime.Today;
        public string Observacao { get; set; } = string.Empty;
    }

    #endregion
}
