/*
 * Blazor page for Contas a Pagar that lists bill installments (parcelas) and lets the user attach
 * exactly one payment method to a chosen installment. Query and edit are two views inside one
 * component. BuildRenderTree draws the render tree by hand, picks the view from visaoAtual, and
 * always appends a shared search modal. That modal fills the Titularidade, Centro de Custo, Credor
 * and Documento filters from lists loaded once at start. ConsultarAsync pulls installments from
 * IConsultaTituloPagarRepository, narrows them in memory and maps each to ParcelaViewDto with a
 * computed Pendente/Associada/Divergente status. AbrirCadastroAsync reads the installment's stored
 * payment methods, seeds formaAtual from the first one and switches views; SalvarAsync and
 * RemoverAsync write through IFormaPagamentoRecebimentoRepository and, on success,
 * VoltarConsultaAsync resets the edit state and reruns the query.
 */
using Horizon.Application.DTOs.FormasPagamentoRecebimento;
using Horizon.Application.Interfaces.Repositories.ContasPagar;
using Horizon.Application.Interfaces.Repositories.FormasPagamentoRecebimento;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Enuns;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.ContasPagar;

/// <summary>
/// Associação de Forma de Pagamento (Contas a Pagar): consulta de parcelas e cadastro
/// de 1 forma por parcela, na mesma tela (alternância entre duas visões).
/// Ao selecionar uma parcela, os campos se reinicializam por completo.
/// </summary>
[Route("/associacao-pagamento")]
public class AssociacaoFormaPagamentoPage : ComponentBase
{
    /// <summary>
    /// The four entity services are used only in OnInitializedAsync, to fill the search modal
    /// lists. FormaRepo and ConsultaRepository carry every read and write of installments and their
    /// payment methods.
    /// </summary>
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private CentroCustoService CentroCustoService { get; set; } = null!;
    [Inject] private DocumentoService DocumentoService { get; set; } = null!;
    [Inject] private TitularidadeService TitularidadeService { get; set; } = null!;
    [Inject] private CredorService CredorService { get; set; } = null!;
    [Inject] private IFormaPagamentoRecebimentoRepository FormaRepo { get; set; } = null!;
    [Inject] private IConsultaTituloPagarRepository ConsultaRepository { get; set; } = null!;

    // --- Controle das visões ---
    private enum VisaoAtiva    { Consulta, Cadastro }
    /// <summary>
    /// TipoPesquisa tells AbrirPesquisa, LimparFiltro and ReceberSelecaoModal which of the four
    /// lookup filters the shared modal is serving. SituacaoAssociacao below is computed in
    /// MapearParcela.
    /// </summary>
    private enum TipoPesquisa { Titularidade, CentroCusto, Credor, Documento }
    /// <summary>Situação da forma de pagamento da parcela.</summary>
    public enum SituacaoAssociacao { Pendente, Associada, Divergente }

    /// <summary>
    /// visaoAtual picks the view, but the edit view also needs parcelaAtual and formaAtual.
    /// AbrirCadastroAsync therefore assigns it last, and VoltarConsultaAsync clears all three
    /// together. carregando drives the table's Loading flag while ConsultarAsync runs.
    /// </summary>
    private VisaoAtiva visaoAtual = VisaoAtiva.Consulta;
    private bool carregando;

    // --- Pesquisa genérica ---
    private bool exibirModalPesquisa;
    /// <summary>
    /// pesquisaAtual remembers which filter opened the modal, since the modal reports back only an
    /// untyped object. itensPesquisa is non-generic so any of the four lists below can be handed to
    /// it; the lists stay null until OnInitializedAsync has loaded them.
    /// </summary>
    private TipoPesquisa pesquisaAtual;
    private System.Collections.IEnumerable? itensPesquisa;
    private List<Titularidade>?  listaTitularidades;
    private List<CentroCusto>?   listaCentrosCusto;
    private List<Credor>?        listaCredores;
    private List<Documento>?     listaDocumentos;
    private string tituloModalPesquisa = "";

    /// <summary>
    /// pt-BR culture used for every money string. For 1234.5m, N2 gives "1.234,50" and C2 gives the
    /// value with the real sign, as in "R$ 1.234,50".
    /// </summary>
    private static readonly System.Globalization.CultureInfo Br = new("pt-BR");

    /// <summary>Filtros da busca (Titularidade, Centro de Custo, Credor,
    /// Documento, Nº do documento, Nº do título e somente pendentes).</summary>
    public class FiltroAssociacao
    {
        /// <summary>
        /// Each lookup filter keeps an Id and a Nome. The Id is sent to the query or used to
        /// filter; the Nome is shown in the read-only search field. Both are set together in
        /// ReceberSelecaoModal and cleared together in LimparFiltro, and an empty Nome is what
        /// makes the field offer search instead of clear.
        /// </summary>
        public int? TitularidadeId { get; set; }
        public string NomeTitularidade { get; set; } = string.Empty;

        public int? CentroCustoId { get; set; }
        public string NomeCentroCusto { get; set; } = string.Empty;

        public int? CredorId { get; set; }
        public string NomeCredor { get; set; } = string.Empty;

        public int? DocumentoId { get; set; }
        public string NomeDocumento { get; set; } = string.Empty;

        /// <summary>
        /// Free-text criteria. NumeroDocumento is matched in memory as a case-insensitive
        /// substring, and NumeroTitulo goes to the repository. SomentePendentes hides only
        /// Associada rows, so Divergente rows still show.
        /// </summary>
        public string NumeroDocumento { get; set; } = string.Empty;
        public string NumeroTitulo { get; set; } = string.Empty;
        public bool SomentePendentes { get; set; }
    }

    /// <summary>Dados de apresentação de uma parcela na tela.</summary>
    public class ParcelaViewDto
    {
        /// <summary>
        /// Filled only by MapearParcela. ValorLiquido is parcel value plus surcharge minus
        /// discount, ChavesPix lists the creditor's keys with the default first, ChavePixPadrao is
        /// the first of them, and Formas holds each distinct payment type once.
        /// </summary>
        public int Id { get; set; }
        public string TituloCodigo { get; set; } = "";
        public string DocumentoNome { get; set; } = "";
        public string NumeroDocumento { get; set; } = "";
        public string TitularidadeNome { get; set; } = "";
        public int NumeroParcela { get; set; }
        public string CredorNome { get; set; } = "";
        public DateTime? DataVencimento { get; set; }
        public decimal ValorParcela { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorLiquido { get; set; }
        public bool Quitada { get; set; }
        public List<string> ChavesPix { get; set; } = new();
        public string? ChavePixPadrao { get; set; }
        public List<TipoForma> Formas { get; set; } = new();
        public SituacaoAssociacao Situacao { get; set; }
    }

    /// <summary>
    /// LimparTodosFiltros replaces filtro as a whole, while the field callbacks change it in place.
    /// Parcelas is replaced only when a query succeeds, so a failed query leaves the previous rows
    /// in the table.
    /// </summary>
    private FiltroAssociacao filtro = new();
    private List<ParcelaViewDto> Parcelas = new List<ParcelaViewDto>();

    // --- Cadastro (1 forma por parcela) ---
    private ParcelaViewDto? parcelaAtual;
    /// <summary>
    /// Edit state, meaningful only in the Cadastro view. chavesDisponiveis feeds the PIX
    /// autocomplete, formaAtual is the command SalvarAsync sends, formasAnteriores counts the
    /// methods stored when the installment was opened, and salvando disables save and remove while
    /// a write runs.
    /// </summary>
    private List<string> chavesDisponiveis = new();
    private FormaPagamentoRecebimentoRateioCommand? formaAtual;
    private int formasAnteriores;
    private bool salvando;

    /// <summary>
    /// Loads the four lookup lists one after another, then runs the first query with empty filters,
    /// so the table is already filled when the page first shows.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        listaTitularidades  = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaCentrosCusto   = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
        listaCredores       = await CredorService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaDocumentos     = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
        await ConsultarAsync();
    }

    /// <summary>
    /// Display label for a payment type: Pix is spelled "PIX" and every other value uses its enum
    /// name, both in the table chips and in the type selector.
    /// </summary>
    private static string Rotulo(TipoForma tipo) =>
        tipo == TipoForma.Pix ? "PIX" : tipo.ToString();

    // =================================================================
    // LAYOUT
    // =================================================================

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each view and helper below opens its own region, so its internal sequence numbers can
        // restart at 0 without clashing with the numbers used here.
        builder.OpenComponent<PageTitle>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(b => b.AddContent(2, "Associação de Forma de Pagamento")));
        builder.CloseComponent();

        // Page heading and divider sit above both views, so they stay in place while the user
        // switches between query and edit.
        builder.OpenComponent<MudText>(3);
        builder.AddComponentParameter(4, "Typo", Typo.h4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(b => b.AddContent(7, "Contas a Pagar · Associação de Forma de Pagamento")));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(8);
        builder.AddComponentParameter(9, "Class", "mb-4");
        builder.CloseComponent();

        // Exactly one view is drawn. The Cadastro branch also demands parcelaAtual and formaAtual,
        // so if visaoAtual is Cadastro while either is null, the area below the heading stays
        // empty.
        if (visaoAtual == VisaoAtiva.Consulta)
        {
            builder.OpenRegion(10);
            RenderizarConsulta(builder);
            builder.CloseRegion();
        }
        else if (visaoAtual == VisaoAtiva.Cadastro && parcelaAtual is not null && formaAtual is not null)
        {
            builder.OpenRegion(11);
            RenderizarCadastro(builder, parcelaAtual, formaAtual);
            builder.CloseRegion();
        }

        // The search modal is rendered in both views and shown or hidden only through Exibindo.
        // Its selection and close callbacks land in ReceberSelecaoModal and FecharModalPesquisa.
        builder.OpenComponent<ModalPesquisaGenerica>(12);
        builder.AddComponentParameter(13, "Exibindo", exibirModalPesquisa);
        builder.AddComponentParameter(14, "TituloModal", tituloModalPesquisa);
        builder.AddComponentParameter(15, "Itens", itensPesquisa);
        builder.AddComponentParameter(16, "GetCodigo", new Func<object, string>(GetCodigoItem));
        builder.AddComponentParameter(17, "GetDescricao", new Func<object, string>(GetDescricaoItem));
        builder.AddComponentParameter(18, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
        builder.AddComponentParameter(19, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
        builder.CloseComponent();
    }

    /// <summary>
    /// Draws the filter panel and the result table. Filter edits only update filtro; the table
    /// changes only when ConsultarAsync runs, from Consultar, Limpar Tudo or a return from the edit
    /// view.
    /// </summary>
    private void RenderizarConsulta(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "pa-4 mb-6");
        builder.AddComponentParameter(2, "Elevation", 3);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b =>
        {
            b.OpenComponent<MudText>(4);
            b.AddComponentParameter(5, "Typo", Typo.h6);
            b.AddComponentParameter(6, "Class", "mb-4");
            b.AddComponentParameter(7, "ChildContent", (RenderFragment)(t => t.AddContent(8, "Filtros de Pesquisa")));
            b.CloseComponent();

            b.OpenComponent<MudGrid>(9);
            b.AddComponentParameter(10, "ChildContent", (RenderFragment)(g =>
            {
                // The four lookup fields are read-only and get their values from the modal. The
                // last argument tells each field which filter to open or clear.
                RenderizarCampoPesquisa(g, 11, 4, "Titularidade", filtro.NomeTitularidade, TipoPesquisa.Titularidade);
                RenderizarCampoPesquisa(g, 12, 4, "Centro de Custo", filtro.NomeCentroCusto, TipoPesquisa.CentroCusto);
                RenderizarCampoPesquisa(g, 13, 4, "Credor", filtro.NomeCredor, TipoPesquisa.Credor);
                RenderizarCampoPesquisa(g, 14, 3, "Documento", filtro.NomeDocumento, TipoPesquisa.Documento);
                // Plain text filters write straight into filtro on each change, without starting a
                // query.
                RenderizarCampoFiltro(g, 15, "Nº do Documento", filtro.NumeroDocumento, v => filtro.NumeroDocumento = v);
                RenderizarCampoFiltro(g, 16, "Nº do Título", filtro.NumeroTitulo, v => filtro.NumeroTitulo = v);

                g.OpenComponent<MudItem>(17);
                g.AddComponentParameter(18, "xs", 12);
                g.AddComponentParameter(19, "md", 3);
                g.AddComponentParameter(20, "Class", "d-flex align-center");
                g.AddComponentParameter(21, "ChildContent", (RenderFragment)(i =>
                {
                    // SomentePendentes is read only inside ConsultarAsync, so toggling it has no
                    // effect until the next query.
                    i.OpenComponent<MudSwitch<bool>>(22);
                    i.AddComponentParameter(23, "Color", Color.Primary);
                    i.AddComponentParameter(24, "Label", "Somente pendentes");
                    i.AddComponentParameter(25, "Value", filtro.SomentePendentes);
                    i.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => filtro.SomentePendentes = v));
                    i.CloseComponent();
                }));
                g.CloseComponent();
            }));
            b.CloseComponent();

            b.OpenElement(27, "div");
            b.AddAttribute(28, "class", "mt-4 d-flex gap-2");

            // Consultar runs the full query with the current filtro, and the table shows its
            // loading state meanwhile.
            b.OpenComponent<MudButton>(29);
            b.AddComponentParameter(30, "Variant", Variant.Filled);
            b.AddComponentParameter(31, "Color", Color.Primary);
            b.AddComponentParameter(32, "StartIcon", Icons.Material.Filled.Search);
            b.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConsultarAsync));
            b.AddComponentParameter(34, "ChildContent", (RenderFragment)(t => t.AddContent(35, "Consultar")));
            b.CloseComponent();

            // Limpar Tudo resets every filter, including the switch, and queries again.
            b.OpenComponent<MudButton>(36);
            b.AddComponentParameter(37, "Variant", Variant.Outlined);
            b.AddComponentParameter(38, "Color", Color.Secondary);
            b.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LimparTodosFiltros));
            b.AddComponentParameter(40, "ChildContent", (RenderFragment)(t => t.AddContent(41, "Limpar Tudo")));
            b.CloseComponent();

            b.CloseElement();
        }));
        builder.CloseComponent();

        // Table bound to Parcelas and paged on the client through MudTablePager, with the
        // rows-per-page selector hidden.
        builder.OpenComponent<MudTable<ParcelaViewDto>>(42);
        builder.AddComponentParameter(43, "Items", Parcelas);
        builder.AddComponentParameter(44, "Hover", true);
        builder.AddComponentParameter(45, "Dense", true);
        builder.AddComponentParameter(46, "Striped", true);
        builder.AddComponentParameter(47, "Elevation", 3);
        builder.AddComponentParameter(48, "Loading", carregando);
        builder.AddComponentParameter(49, "HeaderContent", (RenderFragment)(h =>
        {
            RenderizarCabecalho(h, 50, "Título");
            RenderizarCabecalho(h, 51, "Parcela");
            RenderizarCabecalho(h, 52, "Credor");
            RenderizarCabecalho(h, 53, "Vencimento");
            RenderizarCabecalho(h, 54, "Valor Líquido (R$)", true);
            RenderizarCabecalho(h, 55, "Forma de Pagamento");
            RenderizarCabecalho(h, 56, "Situação");
            RenderizarCabecalho(h, 57, "Ações", true);
        }));
        builder.AddComponentParameter(58, "RowTemplate", (RenderFragment<ParcelaViewDto>)(context => r =>
        {
            // Each cell goes through RenderizarCelula, whose region lets the inner fragment
            // restart its numbering at 0.
            RenderizarCelula(r, 59, "Título", c =>
            {
                c.OpenElement(0, "strong");
                c.AddContent(1, context.TituloCodigo);
                c.CloseElement();
            });
            RenderizarCelula(r, 60, "Parcela", c => c.AddContent(0, context.NumeroParcela));
            RenderizarCelula(r, 61, "Credor", c => c.AddContent(0, context.CredorNome));
            // A null due date shows "-" instead of a date.
            RenderizarCelula(r, 62, "Vencimento", c => c.AddContent(0, context.DataVencimento?.ToString("dd/MM/yyyy") ?? "-"));
            RenderizarCelula(r, 63, "Valor Líquido (R$)", c => c.AddContent(0, context.ValorLiquido.ToString("N2", Br)), true);
            RenderizarCelula(r, 64, "Forma de Pagamento", c =>
            {
                // One outlined chip per distinct payment type; an installment with no method
                // leaves the cell blank.
                foreach (var forma in context.Formas)
                {
                    RenderizarChip(c, 0, Rotulo(forma), null, Variant.Outlined);
                }
            });
            RenderizarCelula(r, 65, "Situação", c =>
            {
                // Status chip colours: Associada in success colour, Divergente in warning colour,
                // and anything else shown as Pendente in the default colour.
                switch (context.Situacao)
                {
                    case SituacaoAssociacao.Associada:
                        RenderizarChip(c, 0, "Associada", Color.Success, null);
                        break;
                    case SituacaoAssociacao.Divergente:
                        RenderizarChip(c, 1, "Divergente", Color.Warning, null);
                        break;
                    default:
                        RenderizarChip(c, 2, "Pendente", Color.Default, null);
                        break;
                }
            });
            RenderizarCelula(r, 66, "Ações", c =>
            {
                // The edit button is disabled for paid installments. It reads "Associar" when no
                // payment method exists and "Editar" otherwise, and its click passes this row's
                // DTO to AbrirCadastroAsync.
                c.OpenComponent<MudButton>(0);
                c.AddComponentParameter(1, "Variant", Variant.Filled);
                c.AddComponentParameter(2, "Size", Size.Small);
                c.AddComponentParameter(3, "Color", Color.Warning);
                c.AddComponentParameter(4, "Disabled", context.Quitada);
                c.AddComponentParameter(5, "StartIcon", Icons.Material.Filled.Edit);
                c.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AbrirCadastroAsync(context)));
                c.AddComponentParameter(7, "ChildContent", (RenderFragment)(t => t.AddContent(8, context.Formas.Count == 0 ? "Associar" : "Editar")));
                c.CloseComponent();
            }, true);
        }));
        // Shown whenever Parcelas is empty, both after a query with no matches and when the first
        // query failed and left the initial empty list.
        builder.AddComponentParameter(67, "NoRecordsContent", (RenderFragment)(n =>
        {
            n.OpenComponent<MudText>(68);
            n.AddComponentParameter(69, "Typo", Typo.body2);
            n.AddComponentParameter(70, "Color", Color.Secondary);
            n.AddComponentParameter(71, "ChildContent", (RenderFragment)(t => t.AddContent(72, "Nenhuma parcela encontrada com estes filtros.")));
            n.CloseComponent();
        }));
        builder.AddComponentParameter(73, "PagerContent", (RenderFragment)(p =>
        {
            p.OpenComponent<MudTablePager>(74);
            p.AddComponentParameter(75, "HideRowsPerPage", true);
            p.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Draws the edit view for one installment; parcela and forma are the non-null parcelaAtual and
    /// formaAtual checked in BuildRenderTree. When parcela.Quitada is true every input and the save
    /// and remove buttons are disabled, while Voltar and Cancelar stay active.
    /// </summary>
    private void RenderizarCadastro(RenderTreeBuilder builder, ParcelaViewDto parcela, FormaPagamentoRecebimentoRateioCommand forma)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "pa-6");
        builder.AddComponentParameter(2, "Elevation", 3);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b =>
        {
            b.OpenElement(4, "div");
            b.AddAttribute(5, "class", "d-flex justify-content-between align-items-center mb-4");

            b.OpenComponent<MudText>(6);
            b.AddComponentParameter(7, "Typo", Typo.h5);
            b.AddComponentParameter(8, "ChildContent", (RenderFragment)(t =>
            {
                // Heading built from pieces, for example "Forma de Pagamento · Título T-10 ·
                // Parcela 2".
                t.AddContent(9, "Forma de Pagamento · Título ");
                t.AddContent(10, parcela.TituloCodigo);
                t.AddContent(11, " · Parcela ");
                t.AddContent(12, parcela.NumeroParcela);
            }));
            b.CloseComponent();

            // Voltar and Cancelar both call VoltarConsultaAsync. That discards unsaved edits in
            // formaAtual and requeries.
            b.OpenComponent<MudButton>(13);
            b.AddComponentParameter(14, "Color", Color.Default);
            b.AddComponentParameter(15, "Variant", Variant.Outlined);
            b.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, VoltarConsultaAsync));
            b.AddComponentParameter(17, "ChildContent", (RenderFragment)(t => t.AddContent(18, "Voltar")));
            b.CloseComponent();

            b.CloseElement();

            // Paid installments get an info banner explaining why the form is locked.
            if (parcela.Quitada)
            {
                b.OpenComponent<MudAlert>(19);
                b.AddComponentParameter(20, "Severity", Severity.Info);
                b.AddComponentParameter(21, "Class", "mb-4");
                b.AddComponentParameter(22, "ChildContent", (RenderFragment)(t =>
                    t.AddContent(23, "Parcela quitada: não é possível alterar a forma de pagamento.")));
                b.CloseComponent();
            }

            // Warning shown only when more than one method was stored. The count comes from
            // formasAnteriores as read in AbrirCadastroAsync, so 3 stored methods give "Esta
            // parcela possui 3 formas de pagamento".
            if (formasAnteriores > 1)
            {
                b.OpenComponent<MudAlert>(24);
                b.AddComponentParameter(25, "Severity", Severity.Warning);
                b.AddComponentParameter(26, "Class", "mb-4");
                b.AddComponentParameter(27, "ChildContent", (RenderFragment)(t =>
                {
                    t.AddContent(28, "Esta parcela possui ");
                    t.OpenElement(29, "strong");
                    t.AddContent(30, formasAnteriores);
                    t.AddContent(31, " formas de pagamento");
                    t.CloseElement();
                    t.AddContent(32, " rateadas (modelo anterior). Agora a parcela tem uma única forma de pagamento: ao salvar, as anteriores serão substituídas pela forma informada abaixo.");
                }));
                b.CloseComponent();
            }

            // Dados da parcela (somente leitura)
            b.OpenComponent<MudCard>(33);
            // Read-only card with installment data already held in the DTO; nothing here reaches
            // the repository.
            b.AddComponentParameter(34, "Class", "mb-4");
            b.AddComponentParameter(35, "Elevation", 1);
            b.AddComponentParameter(36, "ChildContent", (RenderFragment)(c =>
            {
                c.OpenComponent<MudCardHeader>(37);
                c.AddComponentParameter(38, "CardHeaderContent", (RenderFragment)(h =>
                {
                    h.OpenComponent<MudText>(39);
                    h.AddComponentParameter(40, "Typo", Typo.subtitle1);
                    h.AddComponentParameter(41, "Color", Color.Primary);
                    h.AddComponentParameter(42, "ChildContent", (RenderFragment)(t => t.AddMarkupContent(43, "<strong>Dados da Parcela</strong>")));
                    h.CloseComponent();
                }));
                c.CloseComponent();

                c.OpenComponent<MudCardContent>(44);
                c.AddComponentParameter(45, "ChildContent", (RenderFragment)(cc =>
                {
                    cc.OpenComponent<MudGrid>(46);
                    cc.AddComponentParameter(47, "ChildContent", (RenderFragment)(g =>
                    {
                        RenderizarCampoLeitura(g, 48, 2, "Título", parcela.TituloCodigo);
                        RenderizarCampoLeitura(g, 49, 3, "Documento", parcela.DocumentoNome);
                        RenderizarCampoLeitura(g, 50, 3, "Nº Documento", parcela.NumeroDocumento);
                        RenderizarCampoLeitura(g, 51, 4, "Credor", parcela.CredorNome);
                        RenderizarCampoLeitura(g, 52, 4, "Titularidade", parcela.TitularidadeNome);
                        RenderizarCampoLeitura(g, 53, 2, "Parcela", parcela.NumeroParcela.ToString());
                        RenderizarCampoLeitura(g, 54, 3, "Vencimento", parcela.DataVencimento?.ToString("dd/MM/yyyy") ?? "-");
                        RenderizarCampoLeitura(g, 55, 3, "Valor Líquido a Pagar", parcela.ValorLiquido.ToString("C2", Br));
                    }));
                    cc.CloseComponent();
                }));
                c.CloseComponent();
            }));
            b.CloseComponent();

            // Forma de pagamento
            b.OpenComponent<MudCard>(56);
            b.AddComponentParameter(57, "Class", "mb-4");
            b.AddComponentParameter(58, "Elevation", 1);
            b.AddComponentParameter(59, "Style", "border: 1px solid var(--mud-palette-info);");
            b.AddComponentParameter(60, "ChildContent", (RenderFragment)(c =>
            {
                c.OpenComponent<MudCardHeader>(61);
                c.AddComponentParameter(62, "Style", "background-color: var(--mud-palette-info-hover);");
                c.AddComponentParameter(63, "CardHeaderContent", (RenderFragment)(h =>
                {
                    h.OpenComponent<MudText>(64);
                    h.AddComponentParameter(65, "Typo", Typo.subtitle1);
                    h.AddComponentParameter(66, "ChildContent", (RenderFragment)(t => t.AddMarkupContent(67, "<strong>Forma de Pagamento</strong>")));
                    h.CloseComponent();
                }));
                c.CloseComponent();

                c.OpenComponent<MudCardContent>(68);
                c.AddComponentParameter(69, "ChildContent", (RenderFragment)(cc =>
                {
                    cc.OpenComponent<MudGrid>(70);
                    cc.AddComponentParameter(71, "Class", "align-center");
                    cc.AddComponentParameter(72, "ChildContent", (RenderFragment)(g =>
                    {
                        g.OpenComponent<MudItem>(73);
                        g.AddComponentParameter(74, "xs", 12);
                        g.AddComponentParameter(75, "md", 4);
                        g.AddComponentParameter(76, "ChildContent", (RenderFragment)(i =>
                        {
                            // Type selector listing every TipoForma value. A change writes the new
                            // type into forma and then calls AoMudarTipo, which clears fields that
                            // do not belong to the new type.
                            i.OpenComponent<MudSelect<TipoForma>>(77);
                            i.AddComponentParameter(78, "Label", "Forma de Pagamento");
                            i.AddComponentParameter(79, "Variant", Variant.Outlined);
                            i.AddComponentParameter(80, "Disabled", parcela.Quitada);
                            i.AddComponentParameter(81, "Value", forma.Tipo);
                            i.AddComponentParameter(82, "ValueChanged", EventCallback.Factory.Create<TipoForma>(this, v =>
                            {
                                forma.Tipo = v;
                                AoMudarTipo();
                            }));
                            i.AddComponentParameter(83, "ChildContent", (RenderFragment)(s =>
                            {
                                foreach (var tipo in Enum.GetValues<TipoForma>())
                                {
                                    s.OpenComponent<MudSelectItem<TipoForma>>(84);
                                    s.AddComponentParameter(85, "Value", tipo);
                                    s.AddComponentParameter(86, "ChildContent", (RenderFragment)(t => t.AddContent(87, Rotulo(tipo))));
                                    s.CloseComponent();
                                }
                            }));
                            i.CloseComponent();
                        }));
                        g.CloseComponent();

                        // Type-specific fields: Pix shows the key autocomplete, Boleto shows
                        // number and barcode, and any other type shows only the observation below.
                        if (forma.Tipo == TipoForma.Pix)
                        {
                            g.OpenComponent<MudItem>(88);
                            g.AddComponentParameter(89, "xs", 12);
                            g.AddComponentParameter(90, "md", 8);
                            g.AddComponentParameter(91, "ChildContent", (RenderFragment)(i =>
                            {
                                // Autocomplete over chavesDisponiveis through BuscarChaves.
                                // CoerceValue lets a typed key that is not in the list become the
                                // value, matching the helper text.
                                i.OpenComponent<MudAutocomplete<string>>(92);
                                i.AddComponentParameter(93, "Label", "Chave PIX");
                                i.AddComponentParameter(94, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<string>>>(BuscarChaves));
                                i.AddComponentParameter(95, "CoerceValue", true);
                                i.AddComponentParameter(96, "CoerceText", false);
                                i.AddComponentParameter(97, "OpenOnFocus", true);
                                i.AddComponentParameter(98, "Variant", Variant.Outlined);
                                i.AddComponentParameter(99, "Disabled", parcela.Quitada);
                                i.AddComponentParameter(100, "HelperText", "Selecione uma chave cadastrada do credor ou digite outra.");
                                i.AddComponentParameter(101, "Value", forma.ChavePix);
                                i.AddComponentParameter(102, "ValueChanged", EventCallback.Factory.Create<string>(this, v => forma.ChavePix = v));
                                i.CloseComponent();
                            }));
                            g.CloseComponent();
                        }
                        else if (forma.Tipo == TipoForma.Boleto)
                        {
                            // Neither boleto field is required by itself; SalvarAsync requires at
                            // least one of the two.
                            RenderizarCampoEdicao(g, 103, 4, "Número do Boleto", forma.NumeroBoleto, parcela.Quitada, v => forma.NumeroBoleto = v);
                            RenderizarCampoEdicao(g, 104, 4, "Código de Barras", forma.CodigoBarras, parcela.Quitada, v => forma.CodigoBarras = v);
                        }

                        // Observation is shown for every type and is not cleared when the type
                        // changes.
                        g.OpenComponent<MudItem>(105);
                        g.AddComponentParameter(106, "xs", 12);
                        g.AddComponentParameter(107, "ChildContent", (RenderFragment)(i =>
                        {
                            i.OpenComponent<MudTextField<string>>(108);
                            i.AddComponentParameter(109, "Label", "Observação");
                            i.AddComponentParameter(110, "Variant", Variant.Outlined);
                            i.AddComponentParameter(111, "Lines", 2);
                            i.AddComponentParameter(112, "Disabled", parcela.Quitada);
                            i.AddComponentParameter(113, "Value", forma.Observacao);
                            i.AddComponentParameter(114, "ValueChanged", EventCallback.Factory.Create<string>(this, v => forma.Observacao = v));
                            i.CloseComponent();
                        }));
                        g.CloseComponent();
                    }));
                    cc.CloseComponent();
                }));
                c.CloseComponent();
            }));
            b.CloseComponent();

            // Resumo de valores
            b.OpenComponent<MudPaper>(115);
            // Value summary. The amount under "Valor Pago nesta Forma" is the same ValorLiquido
            // that SalvarAsync stores as the method's value: 1000,00 plus 10,50 minus 0,50 shows
            // R$ 1.010,00.
            b.AddComponentParameter(116, "Class", "pa-4 mb-4");
            b.AddComponentParameter(117, "Elevation", 0);
            b.AddComponentParameter(118, "Style", "background-color: var(--mud-palette-background-grey);");
            b.AddComponentParameter(119, "ChildContent", (RenderFragment)(p =>
            {
                p.OpenComponent<MudGrid>(120);
                p.AddComponentParameter(121, "Justify", Justify.FlexEnd);
                p.AddComponentParameter(122, "Class", "text-right");
                p.AddComponentParameter(123, "ChildContent", (RenderFragment)(g =>
                {
                    RenderizarResumo(g, 124, "Valor da Parcela", t => t.AddContent(0, parcela.ValorParcela.ToString("C2", Br)), Typo.h6, null);
                    RenderizarResumo(g, 125, "Acréscimos", t =>
                    {
                        t.AddContent(0, "+ ");
                        t.AddContent(1, parcela.ValorAcrescimo.ToString("C2", Br));
                    }, Typo.h6, Color.Error);
                    RenderizarResumo(g, 126, "Descontos", t =>
                    {
                        t.AddContent(0, "- ");
                        t.AddContent(1, parcela.ValorDesconto.ToString("C2", Br));
                    }, Typo.h6, Color.Success);

                    g.OpenComponent<MudItem>(127);
                    g.AddComponentParameter(128, "xs", 12);
                    g.AddComponentParameter(129, "sm", 3);
                    g.AddComponentParameter(130, "ChildContent", (RenderFragment)(i =>
                    {
                        i.OpenComponent<MudText>(131);
                        i.AddComponentParameter(132, "Typo", Typo.caption);
                        i.AddComponentParameter(133, "ChildContent", (RenderFragment)(t => t.AddMarkupContent(134, "<strong>Valor Pago nesta Forma</strong>")));
                        i.CloseComponent();

                        i.OpenComponent<MudText>(135);
                        i.AddComponentParameter(136, "Typo", Typo.h5);
                        i.AddComponentParameter(137, "Color", Color.Error);
                        i.AddComponentParameter(138, "ChildContent", (RenderFragment)(t =>
                        {
                            t.OpenElement(139, "strong");
                            t.AddContent(140, parcela.ValorLiquido.ToString("C2", Br));
                            t.CloseElement();
                        }));
                        i.CloseComponent();
                    }));
                    g.CloseComponent();
                }));
                p.CloseComponent();
            }));
            b.CloseComponent();

            // Ações
            b.OpenElement(141, "div");
            b.AddAttribute(142, "class", "d-flex gap-2");

            b.OpenComponent<MudButton>(143);
            b.AddComponentParameter(144, "Color", Color.Primary);
            b.AddComponentParameter(145, "Variant", Variant.Filled);
            b.AddComponentParameter(146, "Size", Size.Large);
            b.AddComponentParameter(147, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SalvarAsync));
            // Save is blocked for paid installments and while salvando is true, so a second click
            // cannot start another write.
            b.AddComponentParameter(148, "Disabled", parcela.Quitada || salvando);
            b.AddComponentParameter(149, "ChildContent", (RenderFragment)(t => t.AddContent(150, "Salvar Forma de Pagamento")));
            b.CloseComponent();

            b.OpenComponent<MudButton>(151);
            b.AddComponentParameter(152, "Color", Color.Default);
            b.AddComponentParameter(153, "Variant", Variant.Outlined);
            b.AddComponentParameter(154, "Size", Size.Large);
            b.AddComponentParameter(155, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, VoltarConsultaAsync));
            b.AddComponentParameter(156, "ChildContent", (RenderFragment)(t => t.AddContent(157, "Cancelar")));
            b.CloseComponent();

            // Remove appears only when at least one method was stored at opening time; a new
            // association has nothing to remove.
            if (formasAnteriores > 0)
            {
                b.OpenComponent<MudButton>(158);
                b.AddComponentParameter(159, "Color", Color.Error);
                b.AddComponentParameter(160, "Variant", Variant.Outlined);
                b.AddComponentParameter(161, "Size", Size.Large);
                b.AddComponentParameter(162, "Class", "ms-auto");
                b.AddComponentParameter(163, "StartIcon", Icons.Material.Filled.Delete);
                b.AddComponentParameter(164, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoverAsync));
                // Same lock as save, so a removal cannot start while a save is running.
                b.AddComponentParameter(165, "Disabled", parcela.Quitada || salvando);
                b.AddComponentParameter(166, "ChildContent", (RenderFragment)(t => t.AddContent(167, "Remover Forma de Pagamento")));
                b.CloseComponent();
            }

            b.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lookup filter field whose adornment depends on whether valor is empty. Empty shows a search
    /// icon that opens the modal for tipo; filled shows a clear icon that empties that filter, as
    /// does the clear button. valor is captured when the fragment is built, so the choice follows
    /// the last render.
    /// </summary>
    private void RenderizarCampoPesquisa(RenderTreeBuilder builder, int sequencia, int md, string label, string valor, TipoPesquisa tipo)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", md);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b =>
        {
            b.OpenComponent<MudTextField<string>>(4);
            b.AddComponentParameter(5, "Value", valor);
            b.AddComponentParameter(6, "Label", label);
            b.AddComponentParameter(7, "Variant", Variant.Outlined);
            b.AddComponentParameter(8, "Margin", Margin.Dense);
            b.AddComponentParameter(9, "ReadOnly", true);
            b.AddComponentParameter(10, "Adornment", Adornment.End);
            b.AddComponentParameter(11, "AdornmentIcon", string.IsNullOrEmpty(valor) ? Icons.Material.Filled.Search : Icons.Material.Filled.Clear);
            b.AddComponentParameter(12, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                if (string.IsNullOrEmpty(valor))
                    AbrirPesquisa(tipo);
                else
                    LimparFiltro(tipo);
            }));
            b.AddComponentParameter(13, "Clearable", true);
            b.AddComponentParameter(14, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LimparFiltro(tipo)));
            b.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Editable text filter in a 3-column cell. aoAlterar receives each new value and writes it
    /// into filtro.
    /// </summary>
    private void RenderizarCampoFiltro(RenderTreeBuilder builder, int sequencia, string label, string valor, Action<string> aoAlterar)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", 3);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b =>
        {
            b.OpenComponent<MudTextField<string>>(4);
            b.AddComponentParameter(5, "Label", label);
            b.AddComponentParameter(6, "Variant", Variant.Outlined);
            b.AddComponentParameter(7, "Margin", Margin.Dense);
            b.AddComponentParameter(8, "Value", valor);
            b.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, aoAlterar));
            b.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Read-only display field for the installment data card. It is static because it touches no
    /// component state.
    /// </summary>
    private static void RenderizarCampoLeitura(RenderTreeBuilder builder, int sequencia, int md, string label, string valor)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", md);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b =>
        {
            b.OpenComponent<MudTextField<string>>(4);
            b.AddComponentParameter(5, "Value", valor);
            b.AddComponentParameter(6, "Label", label);
            b.AddComponentParameter(7, "Variant", Variant.Outlined);
            b.AddComponentParameter(8, "ReadOnly", true);
            b.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Editable text field used for the boleto inputs. desabilitado carries parcela.Quitada, so
    /// paid installments cannot be edited.
    /// </summary>
    private void RenderizarCampoEdicao(RenderTreeBuilder builder, int sequencia, int md, string label, string? valor, bool desabilitado, Action<string> aoAlterar)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", md);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b =>
        {
            b.OpenComponent<MudTextField<string>>(4);
            b.AddComponentParameter(5, "Label", label);
            b.AddComponentParameter(6, "Variant", Variant.Outlined);
            b.AddComponentParameter(7, "Disabled", desabilitado);
            b.AddComponentParameter(8, "Value", valor);
            b.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, aoAlterar));
            b.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Table header cell; alinharDireita right-aligns it to match the numeric and action columns.
    /// </summary>
    private static void RenderizarCabecalho(RenderTreeBuilder builder, int sequencia, string texto, bool alinharDireita = false)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudTh>(0);
        if (alinharDireita)
        {
            builder.AddComponentParameter(1, "Style", "text-align: right");
        }
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(b => b.AddContent(3, texto)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Table body cell. rotulo becomes the MudTd DataLabel, which MudBlazor shows beside the value
    /// when the table stacks on narrow screens.
    /// </summary>
    private static void RenderizarCelula(RenderTreeBuilder builder, int sequencia, string rotulo, RenderFragment conteudo, bool alinharDireita = false)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudTd>(0);
        builder.AddComponentParameter(1, "DataLabel", rotulo);
        if (alinharDireita)
        {
            builder.AddComponentParameter(2, "Style", "text-align: right");
        }
        builder.AddComponentParameter(3, "ChildContent", conteudo);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Small chip. Colour and variant are added only when given, so null leaves the chip's own
    /// defaults in place.
    /// </summary>
    private static void RenderizarChip(RenderTreeBuilder builder, int sequencia, string texto, Color? cor, Variant? variante)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudChip<string>>(0);
        builder.AddComponentParameter(1, "Size", (Size?)Size.Small);
        if (variante.HasValue)
        {
            builder.AddComponentParameter(2, "Variant", variante);
        }
        if (cor.HasValue)
        {
            builder.AddComponentParameter(3, "Color", cor);
        }
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(b => b.AddContent(5, texto)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Summary column with a caption label over a value fragment. cor is optional: red for
    /// surcharges, green for discounts, none for the base value.
    /// </summary>
    private static void RenderizarResumo(RenderTreeBuilder builder, int sequencia, string rotulo, RenderFragment valor, Typo tipografia, Color? cor)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "sm", 3);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b =>
        {
            b.OpenComponent<MudText>(4);
            b.AddComponentParameter(5, "Typo", Typo.caption);
            b.AddComponentParameter(6, "Color", Color.Secondary);
            b.AddComponentParameter(7, "ChildContent", (RenderFragment)(t => t.AddContent(8, rotulo)));
            b.CloseComponent();

            b.OpenComponent<MudText>(9);
            b.AddComponentParameter(10, "Typo", tipografia);
            if (cor.HasValue)
            {
                b.AddComponentParameter(11, "Color", cor.Value);
            }
            b.AddComponentParameter(12, "ChildContent", valor);
            b.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    // =================================================================
    // CONSULTA
    // =================================================================

    /// <summary>Reconsulta as parcelas com os filtros atuais.</summary>
    private async Task ConsultarAsync()
    {
        // Query pipeline. The repository filters by creditor, document, titularidade and title
        // number. Cost centre and document number are then filtered in memory, rows are mapped and
        // sorted by due date, and the pending filter runs last because Situacao exists only after
        // mapping.
        carregando = true;
        try
        {
            // Cost centre and document number are not among the arguments sent here; they are
            // applied to the result below.
            var parcelas = await ConsultaRepository.ConsultarParcelasAsync(
                filtro.CredorId,
                filtro.DocumentoId,
                filtro.TitularidadeId,
                filtro.NumeroTitulo, null, null);

            var lista = parcelas;

            // Keeps an installment if its title has any cost-centre split with the chosen Id. A
            // title split across several centres matches any one of them.
            if (filtro.CentroCustoId.HasValue)
            {
                lista = lista
                    .Where(p => p.TituloPagar.RateiosCentrosCusto
                        .Any(r => r.CentroCustoId == filtro.CentroCustoId.Value))
                    .ToList();
            }

            // Case-insensitive substring match, so "12" matches "A-0123". A null title document
            // number counts as empty and fails any non-blank filter.
            if (!string.IsNullOrWhiteSpace(filtro.NumeroDocumento))
            {
                lista = lista
                    .Where(p => (p.TituloPagar.NumeroDocumento ?? "")
                        .Contains(filtro.NumeroDocumento, StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }

            // OrderBy on a nullable date puts installments without a due date first, then
            // ascending dates.
            var mapeadas = lista
                .Select(MapearParcela)
                .OrderBy(p => p.DataVencimento)
                .ToList();

            // Removes only Associada rows; Pendente and Divergente both stay as still needing
            // attention.
            if (filtro.SomentePendentes)
            {
                mapeadas = mapeadas
                    .Where(p => p.Situacao != SituacaoAssociacao.Associada)
                    .ToList();
            }

            // Assigned only after every step succeeds. On an exception the message goes to the
            // snackbar and the previous list stays.
            Parcelas = mapeadas;
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Erro ao consultar parcelas: {ex.Message}", Severity.Error);
        }
        finally
        {
            // Reset in finally, so the table leaves its loading state even after an error.
            carregando = false;
        }
    }

    /// <summary>
    /// Turns an entity into the row DTO and decides its status. For a parcel of 1000,00 with +10,50
    /// and -0,50 the net is 1010,00. No methods gives Pendente, and one method of 1010,00 gives
    /// Associada. One method of 1000,00, or two methods adding up to 1010,00, gives Divergente.
    /// </summary>
    private static ParcelaViewDto MapearParcela(ParcelaTituloPagar p)
    {
        // Net amount from the incremental surcharge and discount fields. It is not rounded here,
        // but it is rounded when compared below and when saved.
        var valorLiquidoParcela = p.ValorParcela + p.ValorAcrescimoIncremental - p.ValorDescontoIncremental;
        var formas = p.FormasPagamento?.ToList() ?? Enumerable.Empty<FormaPagamentoParcelaPagar>().ToList();
        // Both sides of the comparison are rounded to 2 decimals, so sub-cent differences in
        // stored values do not turn an exact match into Divergente.
        var totalFormas = Math.Round(formas.Sum(f => f.Valor), 2);

        var situacao = formas.Count == 0
            ? SituacaoAssociacao.Pendente
            : (formas.Count == 1 && totalFormas == Math.Round(valorLiquidoParcela, 2)
                ? SituacaoAssociacao.Associada
                : SituacaoAssociacao.Divergente);

        // Creditor keys with Padrao true come first, since OrderByDescending on bool puts true
        // before false. A null key list becomes empty, which leaves ChavePixPadrao null.
        var chaves = (p.TituloPagar.Credor.ChavesPix ?? new List<ChavePixCredor>())
            .OrderByDescending(c => c.Padrao)
            .Select(c => c.Chave)
            .ToList();

        return new ParcelaViewDto
        {
            Id = p.Id,
            TituloCodigo = p.TituloPagar.Codigo,
            DocumentoNome = p.TituloPagar.Documento?.Nome ?? "",
            NumeroDocumento = p.TituloPagar.NumeroDocumento ?? "",
            TitularidadeNome = p.TituloPagar.Titularidade?.Nome ?? "",
            NumeroParcela = p.NumeroParcela,
            CredorNome = p.TituloPagar.Credor.Nome,
            DataVencimento = p.DataVencimento,
            ValorParcela = p.ValorParcela,
            ValorAcrescimo = p.ValorAcrescimoIncremental,
            ValorDesconto = p.ValorDescontoIncremental,
            ValorLiquido = valorLiquidoParcela,
            Quitada = p.Quitada,
            ChavesPix = chaves,
            ChavePixPadrao = chaves.FirstOrDefault(),
            Formas = formas.Select(f => f.Tipo).Distinct().ToList(),
            Situacao = situacao
        };
    }

    /// <summary>Limpa todos os critérios de busca, inclusive o "Somente pendentes", e reconsulta.</summary>
    private async Task LimparTodosFiltros()
    {
        // A new FiltroAssociacao also resets SomentePendentes to false; the query then runs with
        // no criteria.
        filtro = new FiltroAssociacao();
        await ConsultarAsync();
    }

    // =================================================================
    // CADASTRO — 1 forma por parcela (campos reinicializados)
    // =================================================================

    private async Task AbrirCadastroAsync(ParcelaViewDto parcela)
    {
        // Opens the edit view for one row. Stored methods are read fresh from the repository,
        // since the DTO keeps only their types.
        try
        {
            // Lê as formas da parcela direto do banco (dados frescos).
            var existentes = (await FormaRepo.ObterRateiosPagamentoPorParcelaAsync(parcela.Id)).ToList();
            // Count kept for the multi-method warning and the remove button.
            formasAnteriores = existentes.Count;

            // Only the first stored method seeds the form; with several stored, the rest show up
            // only through formasAnteriores. With none stored, the form starts as Pix with the
            // creditor's default key, which may be null.
            var primeira = existentes.FirstOrDefault();

            // Campos reinicializados a cada seleção de parcela.
            formaAtual = primeira is null
                ? new FormaPagamentoRecebimentoRateioCommand
                {
                    ParcelaId = parcela.Id,
                    Tipo = TipoForma.Pix,
                    ChavePix = parcela.ChavePixPadrao
                }
                : new FormaPagamentoRecebimentoRateioCommand
                {
                    Id = primeira.Id,
                    ParcelaId = parcela.Id,
                    Tipo = primeira.Tipo,
                    ChavePix = primeira.ChavePix,
                    NumeroBoleto = primeira.NumeroBoleto,
                    CodigoBarras = primeira.CodigoBarras,
                    Observacao = primeira.Observacao
                };

            // Key suggestions are the creditor's keys plus the key already in the form, with
            // blanks dropped and duplicates removed. Creditor keys [a, b] and stored key c give
            // [a, b, c]; a stored key equal to a gives [a, b].
            chavesDisponiveis = parcela.ChavesPix
                .Append(formaAtual.ChavePix ?? string.Empty)
                .Where(c => !string.IsNullOrWhiteSpace(c))
                .Distinct()
                .ToList();

            // Set last, so an exception anywhere above leaves the user in the query view with the
            // old state.
            parcelaAtual = parcela;
            visaoAtual = VisaoAtiva.Cadastro;
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Erro ao abrir a parcela: {ex.Message}", Severity.Error);
        }
    }

    /// <summary>
    /// Clears all edit state before requerying, so the table reflects any save or removal just
    /// done.
    /// </summary>
    private async Task VoltarConsultaAsync()
    {
        visaoAtual = VisaoAtiva.Consulta;
        parcelaAtual = null;
        formaAtual = null;
        formasAnteriores = 0;
        await ConsultarAsync();
    }

    /// <summary>
    /// Keeps formaAtual consistent with its type. Switching to Pix restores the default key only if
    /// none is set, and switching away from Pix drops the key. Leaving Boleto drops number and
    /// barcode, while Observacao survives every switch.
    /// </summary>
    private void AoMudarTipo()
    {
        if (formaAtual is null || parcelaAtual is null) return;

        if (formaAtual.Tipo == TipoForma.Pix)
        {
            formaAtual.ChavePix ??= parcelaAtual.ChavePixPadrao;
        }
        else
        {
            formaAtual.ChavePix = null;
        }

        if (formaAtual.Tipo != TipoForma.Boleto)
        {
            formaAtual.NumeroBoleto = null;
            formaAtual.CodigoBarras = null;
        }
    }

    /// <summary>
    /// Search function for the autocomplete. Blank text returns every available key; otherwise it
    /// returns keys containing the text, ignoring case. The result is computed synchronously and
    /// wrapped in a completed task.
    /// </summary>
    private Task<IEnumerable<string>> BuscarChaves(string texto, CancellationToken ct)
    {
        IEnumerable<string> resultados = chavesDisponiveis
            .Where(c => string.IsNullOrWhiteSpace(texto) || c.Contains(texto, StringComparison.OrdinalIgnoreCase));
        return Task.FromResult(resultados);
    }

    /// <summary>
    /// Salva 1 única forma de pagamento para a parcela, substituindo qualquer
    /// forma existente e garantindo que o título fique associado.
    /// </summary>
    private async Task SalvarAsync()
    {
        // Both must be set, so a call outside the edit view does nothing.
        if (parcelaAtual is null || formaAtual is null) return;

        // Checks run before any write: Pix needs a key, Boleto needs a number or a barcode, and
        // other types have no required field. A failed check shows a warning and returns before
        // salvando is touched.
        if (formaAtual.Tipo == TipoForma.Pix && string.IsNullOrWhiteSpace(formaAtual.ChavePix))
        {
            Snackbar.Add("Informe a chave PIX.", Severity.Warning);
            return;
        }
        if (formaAtual.Tipo == TipoForma.Boleto &&
            string.IsNullOrWhiteSpace(formaAtual.NumeroBoleto) &&
            string.IsNullOrWhiteSpace(formaAtual.CodigoBarras))
        {
            Snackbar.Add("Informe o número ou o código de barras do boleto.", Severity.Warning);
            return;
        }

        // salvando is reset in finally, which covers success, a repository refusal and an
        // exception alike.
        salvando = true;
        try
        {
            // O rateio é a própria parcela: 1 forma = o valor total da parcela.
            formaAtual.ParcelaId = parcelaAtual.Id;
            // The value is the net amount rounded to 2 decimals with the default to-even rounding,
            // so 1010,005 becomes 1010,00 and 1010,015 becomes 1010,02. Percentual is always 100.
            formaAtual.Valor = Math.Round(parcelaAtual.ValorLiquido, 2);
            formaAtual.Percentual = 100m;

            // The command goes out as a one-element list for this installment.
            var resultado = await FormaRepo.SalvarRateioPagamentoAsync(parcelaAtual.Id, [formaAtual]);
            // On a refusal, the repository's message or a fallback text is shown, and the user
            // stays in the edit view with the form intact.
            if (!resultado.Sucesso)
            {
                Snackbar.Add(resultado.Erro ?? "Não foi possível salvar a forma de pagamento.", Severity.Warning);
                return;
            }

            Snackbar.Add("Forma de pagamento salva com sucesso!", Severity.Success);
            await VoltarConsultaAsync();
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Erro ao salvar: {ex.Message}", Severity.Error);
        }
        finally
        {
            salvando = false;
        }
    }

    /// <summary>Remove a forma de pagamento da parcela (volta a ser pendente).</summary>
    private async Task RemoverAsync()
    {
        // Requires an open installment; formaAtual is not needed because removal goes by
        // installment Id.
        if (parcelaAtual is null) return;

        var confirmar = await DialogService.ShowMessageBoxAsync(
            "Confirmar Remoção",
            "Remover a forma de pagamento desta parcela? Ela voltará para a situação Pendente.",
            yesText: "Sim, Remover", cancelText: "Cancelar");
        // The message box yields null when dismissed, so only an explicit yes goes on.
        if (confirmar != true) return;

        salvando = true;
        try
        {
            // Removal by installment Id. On success VoltarConsultaAsync requeries, so the row's
            // status is recomputed from stored data.
            var resultado = await FormaRepo.RemoverRateioPagamentoAsync(parcelaAtual.Id);
            if (!resultado.Sucesso)
            {
                Snackbar.Add(resultado.Erro ?? "Não foi possível remover a forma de pagamento.", Severity.Warning);
                return;
            }

            Snackbar.Add("Forma de pagamento removida.", Severity.Success);
            await VoltarConsultaAsync();
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Erro ao remover: {ex.Message}", Severity.Error);
        }
        finally
        {
            salvando = false;
        }
    }

    // =================================================================
    // PESQUISA GENÉRICA
    // =================================================================

    private void AbrirPesquisa(TipoPesquisa tipo)
    {
        // Points the modal at the preloaded list for tipo and sets its title. pesquisaAtual is
        // kept for ReceberSelecaoModal.
        pesquisaAtual = tipo;
        if (tipo == TipoPesquisa.Credor)
        {
            itensPesquisa = listaCredores;
            tituloModalPesquisa = "Credores";
        }
        else if (tipo == TipoPesquisa.Titularidade)
        {
            itensPesquisa = listaTitularidades;
            tituloModalPesquisa = "Titularidades";
        }
        else if (tipo == TipoPesquisa.CentroCusto)
        {
            itensPesquisa = listaCentrosCusto;
            tituloModalPesquisa = "Centros de Custo";
        }
        else if (tipo == TipoPesquisa.Documento)
        {
            itensPesquisa = listaDocumentos;
            tituloModalPesquisa = "Documentos";
        }
        exibirModalPesquisa = true;
    }

    /// <summary>
    /// Close callback from the modal. It only hides the modal and leaves filtro as it was.
    /// </summary>
    private void FecharModalPesquisa() => exibirModalPesquisa = false;

    /// <summary>
    /// Empties both Id and Nome of one lookup filter. No query runs until the next Consultar.
    /// </summary>
    private void LimparFiltro(TipoPesquisa tipo)
    {
        if (tipo == TipoPesquisa.Credor)
        {
            filtro.CredorId = null;
            filtro.NomeCredor = string.Empty;
        }
        else if (tipo == TipoPesquisa.Titularidade)
        {
            filtro.TitularidadeId = null;
            filtro.NomeTitularidade = string.Empty;
        }
        else if (tipo == TipoPesquisa.CentroCusto)
        {
            filtro.CentroCustoId = null;
            filtro.NomeCentroCusto = string.Empty;
        }
        else if (tipo == TipoPesquisa.Documento)
        {
            filtro.DocumentoId = null;
            filtro.NomeDocumento = string.Empty;
        }
    }

    /// <summary>
    /// Applies the modal's choice only when the object's type matches the filter that opened the
    /// modal; any other object is ignored. It does not change exibirModalPesquisa.
    /// </summary>
    private void ReceberSelecaoModal(object selecionado)
    {
        if (pesquisaAtual == TipoPesquisa.Credor && selecionado is Credor c)
        {
            filtro.CredorId = c.Id; filtro.NomeCredor = c.Nome;
        }
        else if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade t)
        {
            filtro.TitularidadeId = t.Id; filtro.NomeTitularidade = t.Nome;
        }
        else if (pesquisaAtual == TipoPesquisa.CentroCusto && selecionado is CentroCusto cc)
        {
            filtro.CentroCustoId = cc.Id; filtro.NomeCentroCusto = cc.Nome;
        }
        else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento d)
        {
            filtro.DocumentoId = d.Id; filtro.NomeDocumento = d.Nome;
        }
    }

    /// <summary>
    /// Code and description callbacks for the modal columns. An object of any other type shows an
    /// empty string.
    /// </summary>
    private string GetCodigoItem(object obj) => obj switch
    {
        Credor c => c.Codigo, Titularidade t => t.Codigo,
        CentroCusto cc => cc.Codigo, Documento d => d.Codigo, _ => ""
    };

    private string GetDescricaoItem(object obj) => obj switch
    {
        Credor c => c.Nome, Titularidade t => t.Nome, CentroCusto cc => cc.Nome,
        Documento d => d.Nome, _ => ""
    };
}
