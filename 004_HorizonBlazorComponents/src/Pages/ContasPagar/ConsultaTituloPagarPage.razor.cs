/*
 * Builds, in code rather than markup, a page that queries payable-title installments and audits
 * their settlements. On init it loads creditor, document and ownership lists once into caches. The
 * three read-only filter fields open one shared search popup fed from those caches, and a pick
 * writes an id and a name into filtro. "Realizar Consulta" sends filtro to ConsultaService and
 * stores the result in parcelas, which drives the results table. A row's button puts that
 * installment in parcelaEmFoco and opens a dialog of its settlements. Deleting one there goes
 * through BaixaService, closes the dialog and reruns the query.
 */
using Horizon.Application.Services.ContasPagar;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Collections;
using System.Globalization;

namespace Horizon.Blazor.Components.Pages.ContasPagar
{
    [Route("/consultatitulopagar")]
    public class ConsultaTituloPagarPage : ComponentBase
    {
        #region Injections
        /// <summary>
        /// Injected by the framework after construction, so null! only silences the nullable
        /// warning; these must not be used from the constructor.
        /// </summary>
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private IDialogService DialogService { get; set; } = null!;
        [Inject] private TitularidadeService TitularidadeService { get; set; } = null!;
        [Inject] private DocumentoService DocumentoService { get; set; } = null!;
        [Inject] private CredorService CredorService { get; set; } = null!;
        [Inject] private BaixaTituloPagarService BaixaService { get; set; } = null!;
        [Inject] private ConsultaTituloPagarService ConsultaService { get; set; } = null!;
        #endregion

        #region Propriedades e Estado
        /// <summary>
        /// Null means no query has run yet, or the filters were cleared, and shows a hint. An empty
        /// list means a query ran and found nothing, and shows an error-coloured message.
        /// RenderResultados depends on keeping these two states apart.
        /// </summary>
        private List<ParcelaTituloPagar>? parcelas = null;
        /// <summary>
        /// Replaced as a whole by LimparTodosFiltros, so render closures read filtro at the time
        /// they run rather than holding a reference to an older instance.
        /// </summary>
        private FiltroConsulta filtro = new FiltroConsulta();

        // Controle do Modal de Baixas (Visualização + Estorno)
        private bool exibirModalBaixas = false;
        /// <summary>
        /// Set only by AbrirModalBaixas just before the dialog opens and cleared by
        /// FecharModalBaixas. The dialog's title and body read it with null checks, so they render
        /// without error while it is null.
        /// </summary>
        private ParcelaTituloPagar? parcelaEmFoco = null;

        // Controle do Modal de Campos e Tabelas de Cadastro
        private bool exibirModalPesquisa = false;
        /// <summary>
        /// Records which filter the open popup belongs to, so ReceberSelecaoModal knows which id
        /// and name to fill. Before any popup opens it holds the enum's first value, Credor.
        /// </summary>
        private TipoPesquisa pesquisaAtual;
        /// <summary>
        /// Non-generic because it points at one of three differently typed cached lists. The popup
        /// reads items back through GetCodigoItem and GetDescricaoItem.
        /// </summary>
        private IEnumerable itensPesquisa = Enumerable.Empty<object>();
        private string tituloModalPesquisa = "";

        // Listas em cache (para preencher o modal)
        private List<Credor> cacheCredores = new();
        /// <summary>
        /// Filled once in OnInitializedAsync and reused every time a popup opens. Records added
        /// elsewhere after the page loads do not appear until the component is created again.
        /// </summary>
        private List<Documento> cacheDocumentos = new();
        private List<Titularidade> cacheTitularidades = new();

        /// <summary>
        /// A single instance shared by every render of the settlements dialog. Extra-large full
        /// width leaves room for its six-column table.
        /// </summary>
        private DialogOptions dialogOptions = new DialogOptions
        {
            MaxWidth = MaxWidth.ExtraLarge,
            FullWidth = true,
            CloseButton = true
        };

        /// <summary>
        /// Inline SVG markup passed wherever an Icon or StartIcon parameter is expected. It appears
        /// on empty search fields and on each row's "Baixas" button.
        /// </summary>
        private const string IconeBusca = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
        private const string IconeAuditoria = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M20,3H4C2.9,3,2,3.9,2,5v14c0,1.1,0.9,2,2,2h16c1.1,0,2-0.9,2-2V5 C22,3.9,21.1,3,20,3z M10,17H5v-2h5V17z M10,13H5v-2h5V13z M10,9H5V7h5V9z M14.82,15L12,12.16l1.41-1.41l1.41,1.42L17.99,9 l1.42,1.42L14.82,15z\" fill-rule=\"evenodd\"/></g></g>";
        private const string IconeObservacao = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M3 18h12v-2H3v2zM3 6v2h18V6H3zm0 7h18v-2H3v2z\"/>";
        private const string IconeExcluir = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";

        /// <summary>
        /// Holds the query criteria. Only the three ids, NumeroTitulo and the two dates are sent to
        /// ConsultaService. The Nome fields exist only to display the chosen item in the read-only
        /// fields, and their emptiness decides whether the field's adornment opens a search or
        /// clears it.
        /// </summary>
        public class FiltroConsulta
        {
            /// <summary>
            /// Null means no filter on this criterion. Set together with NomeCredor by
            /// ReceberSelecaoModal and cleared together with it by LimparFiltro.
            /// </summary>
            public int? CredorId { get; set; }
            public int? DocumentoId { get; set; }
            public int? TitularidadeId { get; set; }

            public string NomeCredor { get; set; } = string.Empty;
            public string NomeDocumento { get; set; } = string.Empty;
            public string NomeTitularidade { get; set; } = string.Empty;

            /// <summary>
            /// Typed directly by the user and passed as-is, so an untouched field is sent as an
            /// empty string, not null.
            /// </summary>
            public string NumeroTitulo { get; set; } = string.Empty;

            /// <summary>
            /// Bounds on the settlement (payment) date, not the due date. Each bound is optional
            /// and sent as null when not picked.
            /// </summary>
            public DateTime? DataPagamentoInicio { get; set; }
            public DateTime? DataPagamentoFim { get; set; }
        }

        #endregion

        #region Ciclo de Vida

        /// <summary>
        /// The three lookups run one after another, not in parallel. If any of them throws, the
        /// remaining caches keep their empty initial lists.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Carrega as tabelas de apoio de uma vez só
            cacheCredores = await CredorService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            cacheDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
            cacheTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        }

        #endregion

        #region Renderização

        /// <summary>
        /// Sequence numbers are fixed literals, as Blazor's diffing expects; they must stay
        /// constant per position and never be computed. Both dialogs are always added to the tree,
        /// and their visibility comes from exibirModalBaixas and exibirModalPesquisa.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Auditoria e Consulta de Contas a Pagar")));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(4);
            builder.AddComponentParameter(5, "Class", "mb-4");
            builder.CloseComponent();

            // 1. Filtros
            builder.OpenComponent<MudPaper>(6);
            builder.AddComponentParameter(7, "Class", "pa-4 mb-6");
            builder.AddComponentParameter(8, "Elevation", 3);
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderFiltros);
            builder.CloseComponent();

            // 2. Resultados
            builder.OpenComponent<MudPaper>(10);
            builder.AddComponentParameter(11, "Class", "pa-4 mb-6");
            builder.AddComponentParameter(12, "Elevation", 3);
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)RenderResultados);
            builder.CloseComponent();

            // Modal de Baixas
            builder.OpenComponent<MudDialog>(14);
            builder.AddComponentParameter(15, "Options", dialogOptions);
            builder.AddComponentParameter(16, "Visible", exibirModalBaixas);
            // Keeps exibirModalBaixas in step when the dialog closes itself, for example via its
            // close button. This path changes only the flag and leaves parcelaEmFoco as it was.
            builder.AddComponentParameter(17, "VisibleChanged", EventCallback.Factory.Create<bool>(this, valor => { exibirModalBaixas = valor; }));
            builder.AddComponentParameter(18, "TitleContent", (RenderFragment)RenderTituloModalBaixas);
            builder.AddComponentParameter(19, "DialogContent", (RenderFragment)RenderConteudoModalBaixas);
            builder.AddComponentParameter(20, "DialogActions", (RenderFragment)RenderAcoesModalBaixas);
            builder.CloseComponent();

            // Modal de Pesquisa
            builder.OpenComponent<ModalPesquisaGenerica>(21);
            // The popup gets its data and behaviour through delegates. AbrirPesquisa must set
            // itensPesquisa and tituloModalPesquisa before this flag turns true, so the popup
            // opens with the right list.
            builder.AddComponentParameter(22, "Exibindo", exibirModalPesquisa);
            builder.AddComponentParameter(23, "TituloModal", tituloModalPesquisa);
            builder.AddComponentParameter(24, "Itens", itensPesquisa);
            builder.AddComponentParameter(25, "GetCodigo", new Func<object, string>(GetCodigoItem));
            builder.AddComponentParameter(26, "GetDescricao", new Func<object, string>(GetDescricaoItem));
            builder.AddComponentParameter(27, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
            builder.AddComponentParameter(28, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the six filter inputs in a grid and adds the query and clear-all buttons. Each
        /// grid item is wrapped in a region by RenderItemGrid, so the items can reuse sequence
        /// numbers inside their own content.
        /// </summary>
        private void RenderFiltros(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h6);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "Color", Color.Primary);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(b => b.AddMarkupContent(0, "<strong>1. Filtros de Auditoria</strong>")));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(5);
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(grid =>
            {
                // The name passed here is both what the field shows and what decides whether its
                // adornment opens the popup (empty) or clears the filter (filled).
                RenderCampoPesquisa(grid, 0, "Credor", filtro.NomeCredor, TipoPesquisa.Credor);
                RenderCampoPesquisa(grid, 1, "Documento", filtro.NomeDocumento, TipoPesquisa.Documento);
                RenderCampoPesquisa(grid, 2, "Titularidade", filtro.NomeTitularidade, TipoPesquisa.Titularidade);

                RenderItemGrid(grid, 3, campo =>
                {
                    campo.OpenComponent<MudTextField<string>>(0);
                    campo.AddComponentParameter(1, "Label", "Número do Título");
                    campo.AddComponentParameter(2, "Variant", Variant.Outlined);
                    campo.AddComponentParameter(3, "Margin", Margin.Dense);
                    campo.AddComponentParameter(4, "Value", filtro.NumeroTitulo);
                    // Created with this component as receiver, so after the value is stored the
                    // page re-renders and the next render passes the new value back in.
                    campo.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => { filtro.NumeroTitulo = valor; }));
                    campo.CloseComponent();
                });

                // The setter lambda is turned into an EventCallback inside RenderCampoData, so
                // picking a date also triggers a re-render.
                RenderItemGrid(grid, 4, campo => RenderCampoData(campo, "Pagamento (Baixa) a partir de", filtro.DataPagamentoInicio, valor => { filtro.DataPagamentoInicio = valor; }));
                RenderItemGrid(grid, 5, campo => RenderCampoData(campo, "Pagamento (Baixa) até", filtro.DataPagamentoFim, valor => { filtro.DataPagamentoFim = valor; }));
            }));
            builder.CloseComponent();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "mt-4 d-flex gap-2");

            builder.OpenComponent<MudButton>(9);
            builder.AddComponentParameter(10, "Color", Color.Primary);
            builder.AddComponentParameter(11, "Variant", Variant.Filled);
            // Runs the query with whatever filtro holds at click time. Nothing checks that at
            // least one criterion is set, so an empty filter is sent unchanged.
            builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PesquisarAsync));
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Realizar Consulta")));
            builder.CloseComponent();

            builder.OpenComponent<MudButton>(14);
            builder.AddComponentParameter(15, "Color", Color.Secondary);
            builder.AddComponentParameter(16, "Variant", Variant.Outlined);
            builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LimparTodosFiltros));
            builder.AddComponentParameter(18, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Limpar Tudo")));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// The field is read-only, so a filter can only be set by picking from the popup. valor is
        /// captured when the field renders. Example: with NomeCredor empty the search icon shows
        /// and a click calls AbrirPesquisa; after a pick the next render captures the name, the
        /// icon becomes Clear, and the same click calls LimparFiltro instead.
        /// </summary>
        private void RenderCampoPesquisa(RenderTreeBuilder builder, int sequencia, string rotulo, string valor, TipoPesquisa tipo)
        {
            RenderItemGrid(builder, sequencia, campo =>
            {
                campo.OpenComponent<MudTextField<string>>(0);
                campo.AddComponentParameter(1, "Value", valor);
                campo.AddComponentParameter(2, "Label", rotulo);
                campo.AddComponentParameter(3, "Variant", Variant.Outlined);
                campo.AddComponentParameter(4, "Margin", Margin.Dense);
                campo.AddComponentParameter(5, "ReadOnly", true);
                campo.AddComponentParameter(6, "Adornment", Adornment.End);
                campo.AddComponentParameter(7, "AdornmentIcon", string.IsNullOrEmpty(valor) ? IconeBusca : Icons.Material.Filled.Clear);
                campo.AddComponentParameter(8, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                {
                    if (string.IsNullOrEmpty(valor))
                        AbrirPesquisa(tipo);
                    else
                        LimparFiltro(tipo);
                }));
                campo.AddComponentParameter(9, "Clearable", true);
                // The built-in clear button follows the same path as the Clear adornment, so both
                // reset the id and the name together.
                campo.AddComponentParameter(10, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LimparFiltro(tipo)));
                campo.CloseComponent();
            });
        }

        /// <summary>
        /// aoAlterar is wrapped with this component as receiver, so the page re-renders after the
        /// new date is stored and the picker shows it.
        /// </summary>
        private void RenderCampoData(RenderTreeBuilder builder, string rotulo, DateTime? data, Action<DateTime?> aoAlterar)
        {
            builder.OpenComponent<MudDatePicker>(0);
            builder.AddComponentParameter(1, "Label", rotulo);
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Margin", Margin.Dense);
            builder.AddComponentParameter(4, "Date", data);
            builder.AddComponentParameter(5, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, aoAlterar));
            builder.CloseComponent();
        }

        /// <summary>
        /// OpenRegion gives conteudo its own sequence-number space, so every caller can start at 0.
        /// xs 12 and md 4 put one item per row on small screens and three per row from medium up;
        /// the six filter items then form two rows.
        /// </summary>
        private static void RenderItemGrid(RenderTreeBuilder builder, int sequencia, RenderFragment conteudo)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", 4);
            builder.AddComponentParameter(3, "ChildContent", conteudo);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The header and record-count chip render in every state. After that the method ends with
        /// one of three outputs: a hint when parcelas is null, a message when it is empty, or the
        /// table.
        /// </summary>
        private void RenderResultados(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-between align-items-center mb-4");

            builder.OpenComponent<MudText>(2);
            builder.AddComponentParameter(3, "Typo", Typo.h6);
            builder.AddComponentParameter(4, "Color", Color.Dark);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(b => b.AddMarkupContent(0, "<strong>2. Títulos e Parcelas Encontradas</strong>")));
            builder.CloseComponent();

            if (parcelas != null)
            {
                builder.OpenComponent<MudChip<string>>(6);
                builder.AddComponentParameter(7, "Color", (Color?)Color.Dark);
                builder.AddComponentParameter(8, "Size", (Size?)Size.Small);
                builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(b =>
                {
                    // Counts the whole list, since the table gets every item at once with no
                    // paging set here.
                    b.AddContent(0, parcelas.Count);
                    b.AddContent(1, " registros");
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();

            // Stops here before the table. Both Any() below and the table parameters assume
            // parcelas is not null.
            if (parcelas == null)
            {
                builder.OpenComponent<MudText>(10);
                builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(b => b.AddMarkupContent(0, "<em>Defina os filtros e clique em consultar...</em>")));
                builder.CloseComponent();
                return;
            }

            if (!parcelas.Any())
            {
                builder.OpenComponent<MudText>(12);
                builder.AddComponentParameter(13, "Color", Color.Error);
                builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Nenhum registo atende aos critérios informados.")));
                builder.CloseComponent();
                return;
            }

            // A fixed 500px height with a fixed header keeps long result lists scrolling inside
            // the paper while the column titles stay visible.
            builder.OpenComponent<MudTable<ParcelaTituloPagar>>(15);
            builder.AddComponentParameter(16, "Items", parcelas);
            builder.AddComponentParameter(17, "Hover", true);
            builder.AddComponentParameter(18, "Dense", true);
            builder.AddComponentParameter(19, "Elevation", 0);
            builder.AddComponentParameter(20, "Height", "500px");
            builder.AddComponentParameter(21, "FixedHeader", true);
            builder.AddComponentParameter(22, "HeaderContent", (RenderFragment)(cabecalho =>
            {
                RenderCabecalho(cabecalho, 0, "Credor");
                RenderCabecalho(cabecalho, 1, "Título");
                RenderCabecalho(cabecalho, 2, "Parcela");
                RenderCabecalho(cabecalho, 3, "Valor (R$)");
                RenderCabecalho(cabecalho, 4, "Vencimento");
                RenderCabecalho(cabecalho, 5, "Titularidade");
                RenderCabecalho(cabecalho, 6, "Documento");
                RenderCabecalho(cabecalho, 7, "Status");
                // Only the last column passes a style, so RenderCabecalho adds the Style parameter
                // for that header alone.
                RenderCabecalho(cabecalho, 8, "Ações", "width:120px; text-align:right;");
            }));
            builder.AddComponentParameter(23, "RowTemplate", (RenderFragment<ParcelaTituloPagar>)RenderLinhaParcela);
            builder.CloseComponent();
        }

        /// <summary>
        /// Used as the table's RowTemplate, so it runs once for each installment with that
        /// installment as context. Each cell goes through RenderCelula, which opens its own region.
        /// </summary>
        private RenderFragment RenderLinhaParcela(ParcelaTituloPagar context) => builder =>
        {
            // Null-conditionals let a row render even when its title or creditor is not loaded. A
            // null reaches AddContent and the cell shows nothing.
            RenderCelula(builder, 0, "Credor", c => c.AddContent(0, context.TituloPagar?.Credor?.Nome));

            RenderCelula(builder, 1, "Título", c =>
            {
                c.OpenElement(0, "strong");
                c.AddContent(1, context.TituloPagar?.Codigo);
                c.CloseElement();
            });

            RenderCelula(builder, 2, "Parcela", c =>
            {
                // Shows the installment number over the title's installment count. Example: 2 and
                // 5 render as "2 / 5". If TituloPagar is null only "2 / " appears.
                c.AddContent(0, context.NumeroParcela);
                c.AddContent(1, " / ");
                c.AddContent(2, context.TituloPagar?.NumeroParcelas);
            });

            RenderCelula(builder, 3, "Valor (R$)", c =>
            {
                c.OpenComponent<MudText>(0);
                c.AddComponentParameter(1, "Color", Color.Primary);
                c.AddComponentParameter(2, "ChildContent", (RenderFragment)(t =>
                {
                    t.OpenElement(0, "strong");
                    // Formats with the pt-BR culture no matter what culture the server runs in.
                    // Example: 1234.5 becomes "R$ 1.234,50".
                    t.AddContent(1, context.ValorParcela.ToString("C2", new CultureInfo("pt-BR")));
                    t.CloseElement();
                }));
                c.CloseComponent();
            });

            // DataVencimento is nullable. A null date produces a null string and an empty cell
            // instead of an error.
            RenderCelula(builder, 4, "Vencimento", c => c.AddContent(0, context.DataVencimento?.ToString("dd/MM/yyyy")));
            RenderCelula(builder, 5, "Titularidade", c => c.AddContent(0, context.TituloPagar?.Titularidade?.Nome));
            RenderCelula(builder, 6, "Documento", c => c.AddContent(0, context.TituloPagar?.Documento?.Codigo));

            RenderCelula(builder, 7, "Status", c =>
            {
                // The two branches use different sequence numbers so the diff treats a switch
                // between Quitada and Aberto as a different chip, not an update of the same one.
                if (context.Quitada)
                    RenderChip(c, 0, Color.Success, "Quitada");
                else
                    RenderChip(c, 1, Color.Warning, "Aberto");
            });

            RenderCelula(builder, 8, "Ações", c =>
            {
                c.OpenComponent<MudButton>(0);
                c.AddComponentParameter(1, "Color", Color.Info);
                c.AddComponentParameter(2, "Size", Size.Small);
                c.AddComponentParameter(3, "Variant", Variant.Filled);
                c.AddComponentParameter(4, "StartIcon", IconeBusca);
                // context is the row's own installment, so each button opens the dialog for its
                // row. The dialog then reads the Baixas already loaded on that object and makes no
                // new query.
                c.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AbrirModalBaixas(context)));
                c.AddComponentParameter(6, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Baixas")));
                c.CloseComponent();
            }, "text-align:right;");
        };

        /// <summary>
        /// parcelaEmFoco is read with null checks, so a render while nothing is in focus shows the
        /// fixed text with empty title code and installment number.
        /// </summary>
        private void RenderTituloModalBaixas(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h6);
            builder.AddComponentParameter(2, "Color", Color.Info);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(t =>
            {
                t.OpenComponent<MudIcon>(0);
                t.AddComponentParameter(1, "Icon", IconeAuditoria);
                t.AddComponentParameter(2, "Class", "mr-2");
                t.CloseComponent();
                t.AddContent(3, " Auditoria de Baixas - Título ");
                t.AddContent(4, parcelaEmFoco?.TituloPagar?.Codigo);
                t.AddContent(5, " (Parc. ");
                t.AddContent(6, parcelaEmFoco?.NumeroParcela);
                t.AddContent(7, ")");
            }));
            builder.CloseComponent();
        }

        private void RenderConteudoModalBaixas(RenderTreeBuilder builder)
        {
            // Covers both a focused installment with no settlements and no focus at all. Past this
            // return parcelaEmFoco and Baixas are non-null and non-empty.
            if (parcelaEmFoco?.Baixas == null || !parcelaEmFoco.Baixas.Any())
            {
                builder.OpenComponent<MudAlert>(0);
                builder.AddComponentParameter(1, "Severity", Severity.Warning);
                builder.AddComponentParameter(2, "Class", "mb-4");
                builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddMarkupContent(0,
                    "<strong>Não há registo de baixas.</strong><br>Esta parcela encontra-se em aberto e ainda não foi movimentada financeiramente.")));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudTable<BaixaTituloPagar>>(4);
            // Newest settlement first. The sort happens on each render, and the installment's own
            // collection is left in its order.
            builder.AddComponentParameter(5, "Items", parcelaEmFoco.Baixas.OrderByDescending(b => b.DataBaixa));
            builder.AddComponentParameter(6, "Dense", true);
            builder.AddComponentParameter(7, "Elevation", 0);
            builder.AddComponentParameter(8, "Breakpoint", Breakpoint.Sm);
            builder.AddComponentParameter(9, "Class", "mb-4 border-solid border-2 mud-border-lines-default");
            builder.AddComponentParameter(10, "HeaderContent", (RenderFragment)(cabecalho =>
            {
                RenderCabecalho(cabecalho, 0, "Data Baixa");
                RenderCabecalho(cabecalho, 1, "Tipo");
                RenderCabecalho(cabecalho, 2, "Conta Utilizada");
                RenderCabecalho(cabecalho, 3, "Valor Bruto (BI)");
                RenderCabecalho(cabecalho, 4, "Valor Pago (Líquido)");
                RenderCabecalho(cabecalho, 5, "Ações", "width:80px; text-align:center;");
            }));
            builder.AddComponentParameter(11, "RowTemplate", (RenderFragment<BaixaTituloPagar>)RenderLinhaBaixa);
            builder.CloseComponent();

            // The notes panel appears only when at least one settlement has a non-empty note. Its
            // entries follow the collection's own order, not the table's newest-first order.
            if (parcelaEmFoco.Baixas.Any(b => !string.IsNullOrEmpty(b.Observacao)))
            {
                builder.OpenComponent<MudPaper>(12);
                builder.AddComponentParameter(13, "Class", "pa-3 mt-2 bg-light");
                builder.AddComponentParameter(14, "Elevation", 0);
                builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(papel =>
                {
                    papel.OpenComponent<MudText>(0);
                    papel.AddComponentParameter(1, "Typo", Typo.subtitle2);
                    papel.AddComponentParameter(2, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Observações Registadas:")));
                    papel.CloseComponent();

                    // The loop reuses the same sequence numbers on each pass, as Blazor allows for
                    // repeated content. Each note shows its settlement date and text.
                    foreach (var obsBaixa in parcelaEmFoco.Baixas.Where(b => !string.IsNullOrEmpty(b.Observacao)))
                    {
                        papel.OpenComponent<MudText>(3);
                        papel.AddComponentParameter(4, "Typo", Typo.body2);
                        papel.AddComponentParameter(5, "Class", "text-muted");
                        papel.AddComponentParameter(6, "ChildContent", (RenderFragment)(t =>
                        {
                            t.OpenComponent<MudIcon>(0);
                            t.AddComponentParameter(1, "Icon", IconeObservacao);
                            t.AddComponentParameter(2, "Size", Size.Small);
                            t.AddComponentParameter(3, "Class", "mr-1");
                            t.CloseComponent();
                            t.AddContent(4, " ");
                            t.AddContent(5, obsBaixa.DataBaixa.ToString("dd/MM/yyyy"));
                            t.AddContent(6, " - ");
                            t.AddContent(7, obsBaixa.Observacao);
                        }));
                        papel.CloseComponent();
                    }
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// RowTemplate for the settlements table, run once per settlement. Money columns use pt-BR
        /// currency formatting like the installment table.
        /// </summary>
        private RenderFragment RenderLinhaBaixa(BaixaTituloPagar baixa) => builder =>
        {
            RenderCelula(builder, 0, "Data Baixa", c => c.AddContent(0, baixa.DataBaixa.ToString("dd/MM/yyyy")));

            RenderCelula(builder, 1, "Tipo", c => RenderChip(c, 0, Color.Dark, baixa.TipoBaixa));

            RenderCelula(builder, 2, "Conta Utilizada", c =>
            {
                // A bank account takes precedence. The cash account is shown only when there is no
                // bank account, and N/A only when neither is set. Each branch uses its own
                // sequence numbers so the diff can tell them apart.
                if (baixa.ContaBanco != null)
                {
                    c.OpenElement(0, "span");
                    c.AddContent(1, "BANCO: ");
                    c.AddContent(2, baixa.ContaBanco.Banco?.Nome);
                    c.AddContent(3, " - ");
                    c.AddContent(4, baixa.ContaBanco.AgenciaConta);
                    c.CloseElement();
                }
                else if (baixa.ContaCaixa != null)
                {
                    c.OpenElement(5, "span");
                    c.AddContent(6, "CAIXA: ");
                    c.AddContent(7, baixa.ContaCaixa.NomeConta);
                    c.CloseElement();
                }
                else
                {
                    c.AddMarkupContent(8, "<span class=\"text-muted\">N/A</span>");
                }
            });

            RenderCelula(builder, 3, "Valor Bruto (BI)", c =>
            {
                c.OpenComponent<MudText>(0);
                c.AddComponentParameter(1, "Typo", Typo.body2);
                c.AddComponentParameter(2, "Color", Color.Secondary);
                c.AddComponentParameter(3, "ChildContent", (RenderFragment)(t => t.AddContent(0, baixa.ValorBruto.ToString("C2", new CultureInfo("pt-BR")))));
                c.CloseComponent();
            });

            RenderCelula(builder, 4, "Valor Pago (Líquido)", c =>
            {
                c.OpenComponent<MudText>(0);
                c.AddComponentParameter(1, "Color", Color.Success);
                c.AddComponentParameter(2, "ChildContent", (RenderFragment)(t =>
                {
                    t.OpenElement(0, "strong");
                    t.AddContent(1, baixa.ValorLiquido.ToString("C2", new CultureInfo("pt-BR")));
                    t.CloseElement();
                }));
                c.CloseComponent();
            });

            RenderCelula(builder, 5, "Ações", c =>
            {
                c.OpenComponent<MudTooltip>(0);
                c.AddComponentParameter(1, "Text", "Excluir (Estornar)");
                c.AddComponentParameter(2, "ChildContent", (RenderFragment)(t =>
                {
                    t.OpenComponent<MudIconButton>(0);
                    t.AddComponentParameter(1, "Icon", IconeExcluir);
                    t.AddComponentParameter(2, "Color", Color.Error);
                    t.AddComponentParameter(3, "Size", Size.Small);
                    // The delete asks for confirmation inside ExcluirBaixaSelecionada, so a click
                    // on its own does not delete anything.
                    t.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ExcluirBaixaSelecionada(baixa)));
                    t.CloseComponent();
                }));
                c.CloseComponent();
            }, "text-align:center;");
        };

        /// <summary>
        /// Closing through this button also clears parcelaEmFoco. Closing through the dialog's own
        /// close control changes only the visibility flag.
        /// </summary>
        private void RenderAcoesModalBaixas(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, FecharModalBaixas));
            builder.AddComponentParameter(2, "Color", Color.Default);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Fechar Janela")));
            builder.CloseComponent();
        }

        /// <summary>
        /// The region lets every caller number its headers from 0 while the header reuses sequences
        /// 0–2 inside. Style is added only when estilo is not null, so MudTh keeps its default
        /// style otherwise.
        /// </summary>
        private static void RenderCabecalho(RenderTreeBuilder builder, int sequencia, string titulo, string? estilo = null)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudTh>(0);
            if (estilo != null)
                builder.AddComponentParameter(1, "Style", estilo);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(b => b.AddContent(0, titulo)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// DataLabel gives MudTable the column name to show beside the value when rows stack on
        /// narrow screens. estilo works as in RenderCabecalho and is used here for column
        /// alignment.
        /// </summary>
        private static void RenderCelula(RenderTreeBuilder builder, int sequencia, string rotulo, RenderFragment conteudo, string? estilo = null)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudTd>(0);
            builder.AddComponentParameter(1, "DataLabel", rotulo);
            if (estilo != null)
                builder.AddComponentParameter(2, "Style", estilo);
            builder.AddComponentParameter(3, "ChildContent", conteudo);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The Color and Size values are passed as their nullable forms to match the chip's
        /// parameter types. A null texto renders an empty chip.
        /// </summary>
        private static void RenderChip(RenderTreeBuilder builder, int sequencia, Color cor, string? texto)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudChip<string>>(0);
            builder.AddComponentParameter(1, "Color", (Color?)cor);
            builder.AddComponentParameter(2, "Size", (Size?)Size.Small);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, texto)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        #endregion

        #region Métodos de Ação Principal

        /// <summary>
        /// Replaces parcelas entirely with the service result; the service decides how the criteria
        /// combine. Because it is invoked through an EventCallback, the page re-renders when the
        /// await completes.
        /// </summary>
        private async Task PesquisarAsync()
        {
            parcelas = await ConsultaService.ConsultarParcelasAsync(
                filtro.CredorId,
                filtro.DocumentoId,
                filtro.TitularidadeId,
                filtro.NumeroTitulo,
                filtro.DataPagamentoInicio,
                filtro.DataPagamentoFim);
        }

        /// <summary>
        /// Resets every criterion at once by swapping in a new FiltroConsulta and hides the results
        /// by returning parcelas to null. The await only fulfils the Task-returning signature.
        /// </summary>
        private async Task LimparTodosFiltros()
        {
            filtro = new FiltroConsulta();
            parcelas = null;
            await Task.CompletedTask;
        }        

        #endregion

        #region Métodos do Modal de Baixas e Estorno


        /// <summary>
        /// Sets the focus before the flag so the dialog's first render already has the installment
        /// to show.
        /// </summary>
        private void AbrirModalBaixas(ParcelaTituloPagar p)
        {
            parcelaEmFoco = p;
            exibirModalBaixas = true;
        }

        private void FecharModalBaixas()
        {
            exibirModalBaixas = false;
            parcelaEmFoco = null;
        }

        /// <summary>
        /// Only an explicit "Sim, Excluir" goes on. confirmado is a nullable bool, and anything
        /// other than true, including a dismissed dialog, leaves the settlement untouched. The
        /// amount and date in the prompt are formatted with the current culture, not the fixed
        /// pt-BR culture used in the tables.
        /// </summary>
        private async Task ExcluirBaixaSelecionada(BaixaTituloPagar baixa)
        {
            bool? confirmado = await DialogService.ShowMessageBoxAsync(
                "Confirmar Exclusão",
                $"Deseja realmente excluir o pagamento de {baixa.ValorLiquido:C2} efetuado no dia {baixa.DataBaixa:dd/MM/yyyy}?\nEsta ação estornará os valores da conta utilizada.",
                yesText: "Sim, Excluir",
                cancelText: "Cancelar");

            if (confirmado == true)
            {
                try
                {
                    // Only after the service call returns does the page report success, close the
                    // dialog and query again. If it throws, none of these steps run and the dialog
                    // stays open on the same data.
                    await BaixaService.ExcluirBaixaAsync(baixa.Id);
                    Snackbar.Add("Baixa excluída e valores estornados com sucesso!", Severity.Success);

                    FecharModalBaixas();
                    // Reruns the query with the current filtro so the grid shows the installment's
                    // status after the reversal.
                    await PesquisarAsync(); // Atualiza   a lista em tela
                }
                catch (InvalidOperationException ex)
                {
                    // The message of an InvalidOperationException is shown as-is as a warning. Any
                    // other exception is shown as an error with a prefix. The specific catch must
                    // come before the general one.
                    Snackbar.Add(ex.Message, Severity.Warning);
                }
                catch (Exception ex)
                {
                    Snackbar.Add($"Erro inesperado: {ex.Message}", Severity.Error);
                }
            }
        }
        #endregion

        #region Métodos do Popup Genérico de Serviços

        private enum TipoPesquisa
        {
            Credor,
            Documento,
            Titularidade
        }

        /// <summary>
        /// Points the popup at the matching cached list and gives it a title before showing it.
        /// pesquisaAtual is stored first so the later selection lands in the right filter.
        /// </summary>
        private void AbrirPesquisa(TipoPesquisa tipo)
        {
            pesquisaAtual = tipo;

            if (tipo == TipoPesquisa.Credor)
            {
                itensPesquisa = cacheCredores;
                tituloModalPesquisa = "Filtrar Credor";
            }
            else if (tipo == TipoPesquisa.Documento)
            {
                itensPesquisa = cacheDocumentos;
                tituloModalPesquisa = "Filtrar Documento";
            }
            else if (tipo == TipoPesquisa.Titularidade)
            {
                itensPesquisa = cacheTitularidades;
                tituloModalPesquisa = "Filtrar Titularidade";
            }

            exibirModalPesquisa = true;
        }

        /// <summary>
        /// Clears the id and the display name together. The name is what the field shows and what
        /// makes its adornment offer a search again.
        /// </summary>
        private void LimparFiltro(TipoPesquisa tipo)
        {
            if (tipo == TipoPesquisa.Credor)
            {
                filtro.CredorId = null;
                filtro.NomeCredor = "";
            }
            else if (tipo == TipoPesquisa.Documento)
            {
                filtro.DocumentoId = null;
                filtro.NomeDocumento = "";
            }
            else if (tipo == TipoPesquisa.Titularidade)
            {
                filtro.TitularidadeId = null;
                filtro.NomeTitularidade = "";
            }
        }

        /// <summary>
        /// A selection is applied only when its runtime type matches the popup that was opened. An
        /// object of any other type is ignored without notice, and filtro stays as it was.
        /// </summary>
        private void ReceberSelecaoModal(object selecionado)
        {
            if (pesquisaAtual == TipoPesquisa.Credor && selecionado is Credor c)
            {
                // The id goes into the query, while the name only fills the read-only field and
                // switches its adornment to Clear.
                filtro.CredorId = c.Id;
                filtro.NomeCredor = c.Nome;
            }
            else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento d)
            {
                filtro.DocumentoId = d.Id;
                filtro.NomeDocumento = d.Nome;
            }
            else if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade t)
            {
                filtro.TitularidadeId = t.Id;
                filtro.NomeTitularidade = t.Nome;
            }
        }

        private void FecharModalPesquisa()
        {
            exibirModalPesquisa = false;
        }

        /// <summary>
        /// Lets the generic popup read a code from any of the three cached types without knowing
        /// them. Any other object yields an empty string rather than an exception.
        /// </summary>
        private string GetCodigoItem(object obj)
        {
            if (obj is Credor c) return c.Codigo;
            if (obj is Titularidade t) return t.Codigo;
            if (obj is Documento d) return d.Codigo;
            return "";
        }

        /// <summary>
        /// Same type dispatch as GetCodigoItem, returning Nome. This is the text the popup shows as
        /// each item's description.
        /// </summary>
        private string GetDescricaoItem(object obj)
        {
            if (obj is Credor c) return c.Nome;
            if (obj is Titularidade t) return t.Nome;
            if (obj is Documento d) return d.Nome;
            return "";
        }

        #endregion
    }
}
