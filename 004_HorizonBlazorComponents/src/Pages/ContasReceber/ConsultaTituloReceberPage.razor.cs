/*
 * Hand-built Blazor page that lets users look up installments of receivable titles and review or
 * delete the settlements (baixas) recorded against each one. At start-up it loads active clients,
 * documents and titularities into caches, and a generic lookup modal shows those caches. The
 * user's choice is written into the shared `filtro` object, and `PesquisarAsync` sends `filtro` to
 * the query service and stores the result in `parcelas`. A row button sets `parcelaEmFoco` and
 * opens a dialog listing its settlements. Deleting one asks for confirmation, calls the settlement
 * service, closes the dialog and re-runs the same query.
 */
using System.Globalization;
using System.Linq;
using Horizon.Application.Services.ContasReceber;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.ContasReceber
{
    /// <summary>
    /// The roles are a comma-separated list, so a user in any one of them may open the page, which
    /// the Route attribute makes reachable at this path.
    /// </summary>
    [Authorize(Roles = "ContasReceber.GestaoBaixaReceber,Administrador")]
    [Route("/consultatituloreceber")]
    public class ConsultaTituloReceberPage : ComponentBase
    {
        #region [[ INJEÇÕES DE DEPENDÊNCIA ]]
        /// <summary>
        /// Only used to report the outcome of deleting a settlement, as success, warning or error.
        /// </summary>
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        /// <summary>
        /// Only used for the yes/cancel message box shown before a settlement is deleted.
        /// </summary>
        [Inject] private IDialogService DialogService { get; set; } = default!;
        // Serviços de Essenciais
        [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
        /// <summary>
        /// Together with the titularity service above, these services are called once in
        /// OnInitializedAsync to fill the lookup caches and are not used again.
        /// </summary>
        [Inject] private DocumentoService DocumentoService { get; set; } = default!;
        [Inject] private ClienteService ClienteService { get; set; } = default!;
        // Serviços de Contas a Receber
        [Inject] private BaixaTituloReceberService BaixaService { get; set; } = default!;
        /// <summary>
        /// ConsultaService runs the filtered installment query. BaixaService above is used only to
        /// delete a settlement by its Id.
        /// </summary>
        [Inject] private ConsultaTituloReceberService ConsultaService { get; set; } = default!;
        #endregion


        #region [[ PROPRIEDADES E ESTADOS ]]
        // Bucha de filtros que fará o bind direto na tela
        private FiltroConsulta filtro = new FiltroConsulta();

        // Lista que vai guardar as parcelas de títulos devolvidas pelo banco
        private List<ParcelaTituloReceber>? parcelas;

        // Controlo de Janela/Modal das Baixas
        private bool exibirModalBaixas = false;
        /// <summary>
        /// The installment whose settlements the dialog shows. AbrirModalBaixas sets it and
        /// FecharModalBaixas clears it. The three dialog fragments read it on every render and
        /// guard against null.
        /// </summary>
        private ParcelaTituloReceber? parcelaEmFoco;

        // Opções de exibição para os Modais
        private DialogOptions dialogOptions = new() { MaxWidth = MaxWidth.Medium, FullWidth = true, CloseButton = true };
        /// <summary>
        /// Stays empty until AbrirPesquisa sets it for the lookup type being opened.
        /// </summary>
        private string tituloModalPesquisa = "";

        // Controla de pesquisa genérica dos usuários
        private bool exibirModalPesquisa = false;
        /// <summary>
        /// Records which lookup is open, so ReceberSelecaoModal knows which pair of filter fields
        /// the selected object belongs to.
        /// </summary>
        private TipoPesquisa pesquisaAtual = TipoPesquisa.Cliente;
        /// <summary>
        /// Typed as objects so one modal can list any of the three entity types. It points directly
        /// at one of the cache lists and stays null until a lookup is first opened.
        /// </summary>
        private IEnumerable<object>? itensPesquisa;

        // Caches
        private List<Cliente>? cacheClientees = null;
        /// <summary>
        /// Each cache stays null until its await in OnInitializedAsync completes. The lists are
        /// handed to the modal as they are and never reloaded while the page lives.
        /// </summary>
        private List<Documento>? cacheDocumentos = null;
        private List<Titularidade>? cacheTitularidades = null;
        #endregion


        #region [[ ÍCONES ]]
        /// <summary>
        /// Inline SVG markup passed wherever MudBlazor expects an icon string. This one is both the
        /// lookup-field adornment and the start icon of each row's "Baixas" button.
        /// </summary>
        private const string IconePesquisa = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
        /// <summary>
        /// Used only in the settlement dialog title.
        /// </summary>
        private const string IconeAuditoria = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M20,3H4C2.9,3,2,3.9,2,5v14c0,1.1,0.9,2,2,2h16c1.1,0,2-0.9,2-2V5 C22,3.9,21.1,3,20,3z M10,17H5v-2h5V17z M10,13H5v-2h5V13z M10,9H5V7h5V9z M14.82,15L12,12.16l1.41-1.41l1.41,1.42L17.99,9 l1.42,1.42L14.82,15z\" fill-rule=\"evenodd\"/></g></g>";
        /// <summary>
        /// Shown before each line of the observation list in the settlement dialog.
        /// </summary>
        private const string IconeObservacao = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M3 18h12v-2H3v2zM3 6v2h18V6H3zm0 7h18v-2H3v2z\"/>";
        /// <summary>
        /// Icon of the per-settlement delete button.
        /// </summary>
        private const string IconeExcluir = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";
        #endregion


        #region [[ CICLO DE VIDA ]]
        /// <summary>
        /// The three loads run one after another, each awaited before the next starts. Blazor
        /// renders the page once before this task finishes, so the filters appear while the caches
        /// may still be null.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // The string arguments are passed to the services unchanged. Whatever these calls
            // return is exactly what the lookup modal will list for the rest of the page's life.
            cacheClientees = await ClienteService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            cacheDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
            cacheTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        } 
        #endregion


        #region [[ RENDERIZAÇÃO DA TELA ]]
        /// <summary>
        /// Markup is emitted by hand, and every sequence number is a fixed literal so the
        /// renderer's diff can match frames between renders. The baxas dialog and the lookup modal
        /// are always in the tree and are shown or hidden only through their visibility parameters.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            // The ChildContent lambda writes into its own builder context, so its sequence
            // numbering starts again at 0 without clashing with the outer numbers.
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Auditoria e Consulta de Contas a Receber")));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(4);
            builder.AddComponentParameter(5, "Class", "mb-4");
            builder.CloseComponent();

            // 1. Filtros
            builder.OpenComponent<MudPaper>(6);
            builder.AddComponentParameter(7, "Class", "pa-4 mb-6");
            builder.AddComponentParameter(8, "Elevation", 3);
            // The method group becomes a RenderFragment that runs on every render, so the panel
            // always reflects the current `filtro` object.
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderFiltros);
            builder.CloseComponent();

            // 2. Resultados
            builder.OpenComponent<MudPaper>(10);
            builder.AddComponentParameter(11, "Class", "pa-4 mb-6");
            builder.AddComponentParameter(12, "Elevation", 3);
            // Re-evaluated on each render, so after PesquisarAsync assigns `parcelas` the table or
            // message updates with no further wiring.
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)RenderResultados);
            builder.CloseComponent();

            // 3. Modal de Baixas
            builder.OpenComponent<MudDialog>(14);
            builder.AddComponentParameter(15, "Options", dialogOptions);
            // Two-way binding: Visible reads the flag, and VisibleChanged writes back when the
            // dialog closes itself.
            builder.AddComponentParameter(16, "Visible", exibirModalBaixas);
            // This path runs when the dialog's own close button is used. It only resets the flag,
            // so `parcelaEmFoco` keeps its value, unlike FecharModalBaixas.
            builder.AddComponentParameter(17, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool valor) => { exibirModalBaixas = valor; }));
            builder.AddComponentParameter(18, "TitleContent", (RenderFragment)RenderTituloModalBaixas);
            // Title, content and actions all read `parcelaEmFoco`, so it must be set before the
            // flag turns true, as AbrirModalBaixas does.
            builder.AddComponentParameter(19, "DialogContent", (RenderFragment)RenderConteudoModalBaixas);
            builder.AddComponentParameter(20, "DialogActions", (RenderFragment)RenderAcoesModalBaixas);
            builder.CloseComponent();

            // 4. Modal de Pesquisa Genérica
            builder.OpenComponent<ModalPesquisaGenerica>(21);
            // The modal is driven by these fields. The page sets the flag on open and clears it
            // only through the OnFechado callback.
            builder.AddComponentParameter(22, "Exibindo", exibirModalPesquisa);
            builder.AddComponentParameter(23, "TituloModal", tituloModalPesquisa);
            builder.AddComponentParameter(24, "Itens", itensPesquisa);
            // Code and description are passed as delegates because the modal receives plain
            // objects and cannot know whether each is a Cliente, Documento or Titularidade.
            builder.AddComponentParameter(25, "GetCodigo", new Func<object, string>(GetCodigoItem));
            builder.AddComponentParameter(26, "GetDescricao", new Func<object, string>(GetDescricaoItem));
            // Creating the callback with `this` as receiver makes Blazor re-render this page after
            // the handler runs, so the selected name shows up in its filter field.
            builder.AddComponentParameter(27, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
            builder.AddComponentParameter(28, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
            builder.CloseComponent();
        }

        /// <summary>
        /// Painel com os campos de filtro e os botões de consulta
        /// </summary>
        private void RenderFiltros(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h6);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "Color", Color.Primary);
            // AddMarkupContent inserts the string as raw HTML, so the strong tag renders as bold
            // text rather than literal text.
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(0, "<strong>1. Filtros de Auditoria</strong>")));
            builder.CloseComponent();

            // Six filter cells, each wrapped by RenderItemFiltro in its own region numbered 0 to
            // 5.
            builder.OpenComponent<MudGrid>(5);
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(grid =>
            {
                // Each lambda reads `filtro` when the grid renders, not when it is defined, so
                // after LimparTodosFiltros replaces the object the fields show the new empty
                // values.
                RenderItemFiltro(grid, 0, campo => RenderCampoPesquisa(campo, "Cliente", filtro.NomeCliente, TipoPesquisa.Cliente));
                RenderItemFiltro(grid, 1, campo => RenderCampoPesquisa(campo, "Documento", filtro.NomeDocumento, TipoPesquisa.Documento));
                RenderItemFiltro(grid, 2, campo => RenderCampoPesquisa(campo, "Titularidade", filtro.NomeTitularidade, TipoPesquisa.Titularidade));
                RenderItemFiltro(grid, 3, RenderCampoNumeroTitulo);
                // The setter lambda writes into whichever `filtro` instance exists when the date
                // changes, so it stays correct across resets.
                RenderItemFiltro(grid, 4, campo => RenderCampoData(campo, "Recebimento (Baixa) a partir de", filtro.DataRecebimentoInicio, valor => filtro.DataRecebimentoInicio = valor));
                RenderItemFiltro(grid, 5, campo => RenderCampoData(campo, "Recebimento (Baixa) até", filtro.DataRecebimentoFim, valor => filtro.DataRecebimentoFim = valor));
            }));
            builder.CloseComponent();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "mt-4 d-flex gap-2");

            builder.OpenComponent<MudButton>(9);
            builder.AddComponentParameter(10, "Color", Color.Primary);
            builder.AddComponentParameter(11, "Variant", Variant.Filled);
            // PesquisarAsync is awaited by the callback, and the page re-renders once it
            // completes, showing the new `parcelas`.
            builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PesquisarAsync));
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Realizar Consulta")));
            builder.CloseComponent();

            builder.OpenComponent<MudButton>(14);
            builder.AddComponentParameter(15, "Color", Color.Secondary);
            builder.AddComponentParameter(16, "Variant", Variant.Outlined);
            // Resets every filter and also hides the results, returning the page to its starting
            // state.
            builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LimparTodosFiltros));
            builder.AddComponentParameter(18, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Limpar Tudo")));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Célula da grid de filtros (ocupa a linha toda no celular e um terço no desktop)
        /// </summary>
        private static void RenderItemFiltro(RenderTreeBuilder builder, int sequencia, RenderFragment conteudo)
        {
            // The region gives each call its own sequence space, so the fixed inner numbers 0 to 3
            // can repeat across calls. Callers must pass a distinct `sequencia` for each cell.
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudItem>(0);
            // In the 12-column grid, xs 12 fills a whole row and md 4 takes a third, so the six
            // filters form two rows of three on medium screens and wider.
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", 4);
            builder.AddComponentParameter(3, "ChildContent", conteudo);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Campo somente leitura que abre a pesquisa genérica pelo ícone e limpa o filtro pelo mesmo ícone quando preenchido
        /// </summary>
        private void RenderCampoPesquisa(RenderTreeBuilder builder, string rotulo, string valor, TipoPesquisa tipo)
        {
            // `valor` is the display name from `filtro`. An empty name means no selection for this
            // type.
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Value", valor);
            builder.AddComponentParameter(2, "Label", rotulo);
            builder.AddComponentParameter(3, "Variant", Variant.Outlined);
            builder.AddComponentParameter(4, "Margin", Margin.Dense);
            // The field is read-only and has no ValueChanged, so its text changes only through a
            // lookup selection or the adornment, which clears a chosen value since read-only fields
            // hide the clear button.
            builder.AddComponentParameter(5, "ReadOnly", true);
            builder.AddComponentParameter(6, "Adornment", Adornment.End);
            // Example: NomeCliente "" shows IconePesquisa and a click opens the Cliente lookup.
            // After a client is chosen, the name is non-empty, the Clear icon shows, and the same
            // click clears the filter.
            builder.AddComponentParameter(7, "AdornmentIcon", string.IsNullOrEmpty(valor) ? IconePesquisa : Icons.Material.Filled.Clear);
            // The closure captures `valor` from this render. The page re-renders after every
            // selection or clear, so each new closure sees the current value and toggles
            // correctly.
            builder.AddComponentParameter(8, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                if (string.IsNullOrEmpty(valor))
                    AbrirPesquisa(tipo);
                else
                    LimparFiltro(tipo);
            }));
            builder.AddComponentParameter(9, "Clearable", true);
            // Both the adornment and the clear button go through LimparFiltro, so the Id and the
            // display name are always reset together.
            builder.AddComponentParameter(10, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LimparFiltro(tipo)));
            builder.CloseComponent();
        }

        /// <summary>
        /// The only free-text filter. The typed string is kept in `filtro` and sent to the query
        /// exactly as entered, defaulting to empty.
        /// </summary>
        private void RenderCampoNumeroTitulo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Label", "Número do Título");
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Margin", Margin.Dense);
            builder.AddComponentParameter(4, "Value", filtro.NumeroTitulo);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, (string valor) => { filtro.NumeroTitulo = valor; }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The `aoAlterar` delegate lets one helper serve both date bounds. Each caller passes a
        /// setter for its own `filtro` property.
        /// </summary>
        private void RenderCampoData(RenderTreeBuilder builder, string rotulo, DateTime? valor, Action<DateTime?> aoAlterar)
        {
            builder.OpenComponent<MudDatePicker>(0);
            builder.AddComponentParameter(1, "Label", rotulo);
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Margin", Margin.Dense);
            // A null date is shown as an empty picker and reaches the query as null.
            builder.AddComponentParameter(4, "Date", valor);
            builder.AddComponentParameter(5, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, aoAlterar));
            builder.CloseComponent();
        }

        /// <summary>
        /// Painel com a tabela de parcelas encontradas
        /// </summary>
        private void RenderResultados(RenderTreeBuilder builder)
        {
            // Header row of the results panel, holding the section title and, once a query has
            // run, the record count.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-between align-items-center mb-4");

            builder.OpenComponent<MudText>(2);
            builder.AddComponentParameter(3, "Typo", Typo.h6);
            builder.AddComponentParameter(4, "Color", Color.Dark);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(0, "<strong>2. Títulos e Parcelas Encontradas</strong>")));
            builder.CloseComponent();

            if (parcelas != null)
            {
                // Rendered only after a query has run. Its count is read from `parcelas` when the
                // chip's content renders.
                builder.OpenComponent<MudChip<string>>(6);
                builder.AddComponentParameter(7, "Color", (Color?)Color.Dark);
                builder.AddComponentParameter(8, "Size", (Size?)Size.Small);
                builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(texto =>
                {
                    texto.AddContent(0, parcelas.Count);
                    texto.AddContent(1, " registos");
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();

            // Three states: null means no query yet, or one cleared by LimparTodosFiltros. An
            // empty list means the query found nothing. Anything else gets the table. Sequences
            // 10, 12 and 15 keep the branches apart for the diff.
            if (parcelas == null)
            {
                builder.OpenComponent<MudText>(10);
                builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(0, "<em>Defina os filtros e clique em consultar...</em>")));
                builder.CloseComponent();
                return;
            }

            if (!parcelas.Any())
            {
                builder.OpenComponent<MudText>(12);
                builder.AddComponentParameter(13, "Color", Color.Error);
                builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Nenhum registo atende aos critérios informados.")));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudTable<ParcelaTituloReceber>>(15);
            builder.AddComponentParameter(16, "Items", parcelas);
            builder.AddComponentParameter(17, "Hover", true);
            builder.AddComponentParameter(18, "Dense", true);
            builder.AddComponentParameter(19, "Elevation", 0);
            // A fixed 500px height with FixedHeader makes the rows scroll inside the table while
            // the column titles stay in view.
            builder.AddComponentParameter(20, "Height", "500px");
            builder.AddComponentParameter(21, "FixedHeader", true);
            builder.AddComponentParameter(22, "HeaderContent", (RenderFragment)(cabecalho =>
            {
                RenderCabecalho(cabecalho, 0, "Cliente");
                RenderCabecalho(cabecalho, 1, "Título");
                RenderCabecalho(cabecalho, 2, "Parcela");
                RenderCabecalho(cabecalho, 3, "Valor (R$)");
                RenderCabecalho(cabecalho, 4, "Vencimento");
                RenderCabecalho(cabecalho, 5, "Titularidade");
                RenderCabecalho(cabecalho, 6, "Documento");
                RenderCabecalho(cabecalho, 7, "Status");
                RenderCabecalho(cabecalho, 8, "Ações", "width:120px; text-align:right;");
            }));
            // RowTemplate is called once per item. The outer lambda takes the installment, and the
            // inner one passes it to RenderLinhaParcela together with the row's builder.
            builder.AddComponentParameter(23, "RowTemplate", (RenderFragment<ParcelaTituloReceber>)(parcela => linha => RenderLinhaParcela(linha, parcela)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits nine cells in the same order as the nine headers. Each DataLabel repeats its
        /// header text, which MudTable shows beside the value when rows are stacked on narrow
        /// screens.
        /// </summary>
        private void RenderLinhaParcela(RenderTreeBuilder builder, ParcelaTituloReceber parcela)
        {
            // The null-conditional chain yields null when the title or client is missing, and
            // AddContent renders nothing for null, leaving the cell blank.
            RenderCelula(builder, 0, "Cliente", celula => celula.AddContent(0, parcela.TituloReceber?.Cliente?.Nome));

            RenderCelula(builder, 1, "Título", celula =>
            {
                celula.OpenElement(0, "strong");
                celula.AddContent(1, parcela.TituloReceber?.Codigo);
                celula.CloseElement();
            });

            RenderCelula(builder, 2, "Parcela", celula =>
            {
                // Shows position within the title, e.g. parcel 3 of a title with 10 parcels reads
                // "3 / 10".
                celula.AddContent(0, parcela.NumeroParcela);
                celula.AddContent(1, " / ");
                celula.AddContent(2, parcela.TituloReceber?.NumeroParcelas);
            });

            RenderCelula(builder, 3, "Valor (R$)", celula =>
            {
                celula.OpenComponent<MudText>(0);
                celula.AddComponentParameter(1, "Color", Color.Primary);
                celula.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto =>
                {
                    texto.OpenElement(0, "strong");
                    // The C2 format with pt-BR culture gives Brazilian currency, e.g. 1234.5
                    // becomes "R$ 1.234,50", whatever culture the server runs under.
                    texto.AddContent(1, parcela.ValorParcela.ToString("C2", new CultureInfo("pt-BR")));
                    texto.CloseElement();
                }));
                celula.CloseComponent();
            });

            // A null due date leaves the cell empty. Otherwise the date is always day/month/year.
            RenderCelula(builder, 4, "Vencimento", celula => celula.AddContent(0, parcela.DataVencimento?.ToString("dd/MM/yyyy")));

            RenderCelula(builder, 5, "Titularidade", celula => celula.AddContent(0, parcela.TituloReceber?.Titularidade?.Nome));

            RenderCelula(builder, 6, "Documento", celula => celula.AddContent(0, parcela.TituloReceber?.Documento?.Codigo));

            RenderCelula(builder, 7, "Status", celula =>
            {
                // Each branch uses its own region sequence, 0 or 1, so a change of status swaps
                // the chip instead of patching its text and colour.
                if (parcela.Quitada)
                {
                    RenderChipStatus(celula, 0, Color.Success, "Quitada");
                }
                else
                {
                    RenderChipStatus(celula, 1, Color.Warning, "Aberto");
                }
            });

            RenderCelula(builder, 8, "Ações", celula =>
            {
                celula.OpenComponent<MudButton>(0);
                celula.AddComponentParameter(1, "Color", Color.Info);
                celula.AddComponentParameter(2, "Size", Size.Small);
                celula.AddComponentParameter(3, "Variant", Variant.Filled);
                celula.AddComponentParameter(4, "StartIcon", IconePesquisa);
                // The lambda captures this row's installment, so each button opens the dialog for
                // its own parcel.
                celula.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AbrirModalBaixas(parcela)));
                celula.AddComponentParameter(6, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Baixas")));
                celula.CloseComponent();
            }, "text-align:right;");
        }

        /// <summary>
        /// Regioned like the other helpers, so callers choose only the outer sequence.
        /// </summary>
        private static void RenderChipStatus(RenderTreeBuilder builder, int sequencia, Color cor, string texto)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudChip<string>>(0);
            builder.AddComponentParameter(1, "Color", (Color?)cor);
            builder.AddComponentParameter(2, "Size", (Size?)Size.Small);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(conteudo => conteudo.AddContent(0, texto)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The Style parameter is added only when given, leaving sequence 1 unused for unstyled
        /// headers without affecting the diff.
        /// </summary>
        private static void RenderCabecalho(RenderTreeBuilder builder, int sequencia, string texto, string? estilo = null)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudTh>(0);
            if (estilo != null)
            {
                builder.AddComponentParameter(1, "Style", estilo);
            }
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(conteudo => conteudo.AddContent(0, texto)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Every body cell in both tables goes through here. The optional style mirrors the
        /// alignment given to the matching header.
        /// </summary>
        private static void RenderCelula(RenderTreeBuilder builder, int sequencia, string rotulo, RenderFragment conteudo, string? estilo = null)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudTd>(0);
            builder.AddComponentParameter(1, "DataLabel", rotulo);
            if (estilo != null)
            {
                builder.AddComponentParameter(2, "Style", estilo);
            }
            builder.AddComponentParameter(3, "ChildContent", conteudo);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Título da janela de baixas com o código do título e o número da parcela
        /// </summary>
        private void RenderTituloModalBaixas(RenderTreeBuilder builder)
        {
            // Produces text such as "Auditoria de Baixas - Título T1 (Parc. 2)". With no parcel in
            // focus, the null-conditionals leave the code and number empty.
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h6);
            builder.AddComponentParameter(2, "Color", Color.Info);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto =>
            {
                texto.OpenComponent<MudIcon>(0);
                texto.AddComponentParameter(1, "Icon", IconeAuditoria);
                texto.AddComponentParameter(2, "Class", "mr-2");
                texto.CloseComponent();
                texto.AddContent(3, " Auditoria de Baixas - Título ");
                texto.AddContent(4, parcelaEmFoco?.TituloReceber?.Codigo);
                texto.AddContent(5, " (Parc. ");
                texto.AddContent(6, parcelaEmFoco?.NumeroParcela);
                texto.AddContent(7, ")");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Conteúdo da janela de baixas: tabela das baixas e as observações registadas
        /// </summary>
        private void RenderConteudoModalBaixas(RenderTreeBuilder builder)
        {
            // This guard covers both no focused parcel and a parcel with no settlements, and stops
            // rendering after the warning. Past it, `parcelaEmFoco` and its Baixas are known to be
            // non-null.
            if (parcelaEmFoco?.Baixas == null || !parcelaEmFoco.Baixas.Any())
            {
                builder.OpenComponent<MudAlert>(0);
                builder.AddComponentParameter(1, "Severity", Severity.Warning);
                builder.AddComponentParameter(2, "Class", "mb-4");
                builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(0, "<strong>Não há registo de baixas.</strong><br>\n                Esta parcela encontra-se em aberto e ainda não foi movimentada financeiramente.\n            ")));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudTable<BaixaTituloReceber>>(4);
            // Newest settlements are listed first. The ordered sequence is evaluated by the table
            // when it renders.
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
                RenderCabecalho(cabecalho, 4, "Valor Recebido (Líquido)");
                RenderCabecalho(cabecalho, 5, "Ações", "width:80px; text-align:center;");
            }));
            builder.AddComponentParameter(11, "RowTemplate", (RenderFragment<BaixaTituloReceber>)(baixa => linha => RenderLinhaBaixa(linha, baixa)));
            builder.CloseComponent();

            // The observation panel appears only when at least one settlement has a non-empty
            // note.
            if (parcelaEmFoco.Baixas.Any(b => !string.IsNullOrEmpty(b.Observacao)))
            {
                builder.OpenComponent<MudPaper>(12);
                builder.AddComponentParameter(13, "Class", "pa-3 mt-2");
                builder.AddComponentParameter(14, "Elevation", 0);
                builder.AddComponentParameter(15, "Style", "background-color: var(--mud-palette-background-grey);");
                builder.AddComponentParameter(16, "ChildContent", (RenderFragment)RenderObservacoes);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Only reached from the guarded branch in RenderConteudoModalBaixas, which is why the
        /// null-forgiving operator on `parcelaEmFoco` holds here.
        /// </summary>
        private void RenderObservacoes(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.subtitle2);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Observações Registadas:")));
            builder.CloseComponent();

            // Notes are listed in the collection's own order, not the date-descending order of the
            // table. Each iteration reuses sequences 3 to 6, so the diff matches notes by
            // position.
            foreach (var obsBaixa in parcelaEmFoco!.Baixas.Where(b => !string.IsNullOrEmpty(b.Observacao)))
            {
                builder.OpenComponent<MudText>(3);
                builder.AddComponentParameter(4, "Typo", Typo.body2);
                builder.AddComponentParameter(5, "Color", Color.Secondary);
                builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(texto =>
                {
                    texto.OpenComponent<MudIcon>(0);
                    texto.AddComponentParameter(1, "Icon", IconeObservacao);
                    texto.AddComponentParameter(2, "Size", Size.Small);
                    texto.AddComponentParameter(3, "Class", "mr-1");
                    texto.CloseComponent();
                    texto.AddContent(4, " ");
                    texto.AddContent(5, obsBaixa.DataBaixa.ToString("dd/MM/yyyy"));
                    texto.AddContent(6, " - ");
                    texto.AddContent(7, obsBaixa.Observacao);
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Emits six cells matching the six dialog headers, in the same order.
        /// </summary>
        private void RenderLinhaBaixa(RenderTreeBuilder builder, BaixaTituloReceber baixa)
        {
            RenderCelula(builder, 0, "Data Baixa", celula => celula.AddContent(0, baixa.DataBaixa.ToString("dd/MM/yyyy")));

            RenderCelula(builder, 1, "Tipo", celula =>
            {
                celula.OpenComponent<MudChip<string>>(0);
                celula.AddComponentParameter(1, "Color", (Color?)Color.Dark);
                celula.AddComponentParameter(2, "Size", (Size?)Size.Small);
                celula.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, baixa.TipoBaixa)));
                celula.CloseComponent();
            });

            RenderCelula(builder, 2, "Conta Utilizada", celula =>
            {
                // A bank account wins. The cash account is used only when there is no bank
                // account, and a settlement with neither shows "N/A". Each branch has its own
                // sequences, 0–4, 5–7 and 8.
                if (baixa.ContaBanco != null)
                {
                    celula.OpenElement(0, "span");
                    celula.AddContent(1, "BANCO: ");
                    celula.AddContent(2, baixa.ContaBanco.Banco?.Nome);
                    celula.AddContent(3, " - ");
                    celula.AddContent(4, baixa.ContaBanco.AgenciaConta);
                    celula.CloseElement();
                }
                else if (baixa.ContaCaixa != null)
                {
                    celula.OpenElement(5, "span");
                    celula.AddContent(6, "CAIXA: ");
                    celula.AddContent(7, baixa.ContaCaixa.NomeConta);
                    celula.CloseElement();
                }
                else
                {
                    celula.AddMarkupContent(8, "<span class=\"text-muted\">N/A</span>");
                }
            });

            RenderCelula(builder, 3, "Valor Bruto (BI)", celula =>
            {
                celula.OpenComponent<MudText>(0);
                celula.AddComponentParameter(1, "Typo", Typo.body2);
                celula.AddComponentParameter(2, "Color", Color.Secondary);
                // Gross and net amounts use the same fixed pt-BR currency format as the
                // installment value.
                celula.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, baixa.ValorBruto.ToString("C2", new CultureInfo("pt-BR")))));
                celula.CloseComponent();
            });

            RenderCelula(builder, 4, "Valor Recebido (Líquido)", celula =>
            {
                celula.OpenComponent<MudText>(0);
                celula.AddComponentParameter(1, "Color", Color.Success);
                celula.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto =>
                {
                    texto.OpenElement(0, "strong");
                    texto.AddContent(1, baixa.ValorLiquido.ToString("C2", new CultureInfo("pt-BR")));
                    texto.CloseElement();
                }));
                celula.CloseComponent();
            });

            RenderCelula(builder, 5, "Ações", celula =>
            {
                celula.OpenComponent<MudTooltip>(0);
                celula.AddComponentParameter(1, "Text", "Excluir (Estornar)");
                celula.AddComponentParameter(2, "ChildContent", (RenderFragment)(dica =>
                {
                    dica.OpenComponent<MudIconButton>(0);
                    dica.AddComponentParameter(1, "Icon", IconeExcluir);
                    dica.AddComponentParameter(2, "Color", Color.Error);
                    dica.AddComponentParameter(3, "Size", Size.Small);
                    // The closure captures this row's settlement, so the confirmation and the
                    // deletion refer to the clicked record.
                    dica.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ExcluirBaixaSelecionada(baixa)));
                    dica.CloseComponent();
                }));
                celula.CloseComponent();
            }, "text-align:center;");
        }

        /// <summary>
        /// The dialog's only action. It goes through FecharModalBaixas, so unlike the built-in
        /// close button it also clears `parcelaEmFoco`.
        /// </summary>
        private void RenderAcoesModalBaixas(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, FecharModalBaixas));
            builder.AddComponentParameter(2, "Color", Color.Default);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Fechar Janela")));
            builder.CloseComponent();
        }
        #endregion


        #region [[ MÉTODOS DE PESQUISA E FILTRAGEM ]]
        /// <summary>
        /// Dispara a consulta ao Service financeiro
        /// </summary>
        private async Task PesquisarAsync()
        {
            // Chamando o método de consulta passando os filtros do objeto
            parcelas = await ConsultaService.ConsultarParcelasAsync(
                filtro.ClienteId,
                filtro.DocumentoId,
                filtro.TitularidadeId,
                filtro.NumeroTitulo,
                filtro.DataRecebimentoInicio,
                filtro.DataRecebimentoFim);
        }

        /// <summary>
        /// Reseta o estado de todos os filtros
        /// </summary>
        private async Task LimparTodosFiltros()
        {
            // A new object resets all nine properties at once, and the field lambdas built on the
            // next render read this new instance.
            filtro = new FiltroConsulta();
            // Null, not an empty list, so the results panel returns to the "define filters" prompt
            // instead of "no records".
            parcelas = null;
            // All the work above is synchronous. Awaiting a completed task just gives the method
            // the awaitable form the callback expects.
            await Task.CompletedTask;
        }
        #endregion


        #region [[ MÉTODOS DE ABERTURA DE MODAL DE BAIXAS ]]
        /// <summary>
        /// Abre a janelinha perguntando as baixas daquela parcela
        /// </summary>
        private void AbrirModalBaixas(ParcelaTituloReceber p)
        {
            // The focus is set before the dialog is shown, so its first visible render already has
            // the parcel.
            parcelaEmFoco = p;
            exibirModalBaixas = true;
        }

        /// <summary>
        /// Fecha a janelinha de baixas
        /// </summary>
        private void FecharModalBaixas()
        {
            // Hides the dialog and drops the focused parcel, after which the dialog fragments
            // render their empty states.
            exibirModalBaixas = false;
            parcelaEmFoco = null;
        }

        /// <summary>
        /// Remove o lançamento de recebimento caso seja algum erro (Estorna o caixa/banco e reabre a parcela)
        /// </summary>
        private async Task ExcluirBaixaSelecionada(BaixaTituloReceber baixa)
        {
            // The amount and date in this message use the current thread culture, unlike the fixed
            // pt-BR formatting of the tables.
            var certeza = await DialogService.ShowMessageBoxAsync(
                            "Confirmar Exclusão",
                            $"Deseja realmente excluir a baixa de {baixa.ValorLiquido:C2} do dia {baixa.DataBaixa:dd/MM/yyyy}?\nEsta ação estornará os valores da conta utilizada.",
                            yesText: "Sim, Excluir", cancelText: "Cancelar");

            // The result is a nullable bool, so comparing to true means any other outcome,
            // including a dismissed box, deletes nothing.
            if (certeza == true)
            {
                try
                {
                    // Only the Id is sent. Any effect on account balances or parcel status happens
                    // inside the service.
                    await BaixaService.ExcluirBaixaAsync(baixa.Id);
                    Snackbar.Add("Baixa excluída e valores estornados com sucesso!", Severity.Success);

                    // Fecha a modal pois a parcela está reaberta no banco e valores subtraídos do caixa
                    FecharModalBaixas();
                    // Re-runs the query with the unchanged `filtro`, so `parcelas` is replaced by
                    // fresh data from the service.
                    await PesquisarAsync(); // Atualiza a tela para zerar as baixas listadas
                }
                catch (InvalidOperationException ex)
                {
                    // This catch must stay before the general one. Its message is shown as the
                    // service wrote it, as a warning, while any other exception is reported as an
                    // error with a prefix.
                    Snackbar.Add(ex.Message, Severity.Warning);
                }
                catch (Exception ex)
                {
                    Snackbar.Add("Erro inesperado: " + ex.Message, Severity.Error);
                }
            }
        }
        #endregion


        // 4. MÉTODOS DE PESQUISA GENÉRICA (MODAIS)        
        /// <summary>
        /// Abre o modal de pesquisa para Clientes, Documentos ou Titularidades.
        /// </summary>
        private void AbrirPesquisa(TipoPesquisa tipo)
        {
            // The type is stored first, so when the modal later reports a selection
            // ReceberSelecaoModal knows which filter fields to fill.
            pesquisaAtual = tipo;
            if (tipo == TipoPesquisa.Cliente)
            {
                itensPesquisa = cacheClientees;
                tituloModalPesquisa = "Filtrar Cliente";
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

            // The modal opens with the current cache even if it is still null because start-up
            // loading has not finished.
            exibirModalPesquisa = true;
        }

        /// <summary>
        /// Limpa o filtro ativo, retornando a consulta para o estado "TODOS" no eixo de seleção.
        /// </summary>
        private void LimparFiltro(TipoPesquisa tipo)
        {
            // Each branch resets the Id to null, the same as the initial state that PesquisarAsync
            // sends when nothing is chosen, and the name to "", which switches the field back to
            // its lookup icon.
            if (tipo == TipoPesquisa.Cliente)
            {
                filtro.ClienteId = null;
                filtro.NomeCliente = "";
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
        /// Processa a escolha feita pelo usuário na janela de pesquisa modal.
        /// </summary>
        private void ReceberSelecaoModal(object selecionado)
        {
            // Both the open lookup type and the object's runtime type must agree. A mismatch or a
            // null selection changes nothing.
            if (pesquisaAtual == TipoPesquisa.Cliente && selecionado is Cliente cliente)
            {
                filtro.ClienteId = cliente.Id;
                filtro.NomeCliente = cliente.Nome;
            }
            else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento doc)
            {
                filtro.DocumentoId = doc.Id;
                // The document filter shows the document's Nome, while the results table shows the
                // document's Codigo.
                filtro.NomeDocumento = doc.Nome;
            }
            else if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade tit)
            {
                filtro.TitularidadeId = tit.Id;
                filtro.NomeTitularidade = tit.Nome;
            }
        }

        /// <summary>
        /// Fecha o modal de pesquisa aberto.
        /// </summary>
        private void FecharModalPesquisa()
        {
            // Only the flag is reset. `itensPesquisa`, the title and `pesquisaAtual` keep their
            // values until the next AbrirPesquisa.
            exibirModalPesquisa = false;
        }

        /// <summary>
        /// Extrai a propriedade de código para exibição na grid de pesquisa.
        /// </summary>
        private string GetCodigoItem(object obj) => obj is Cliente c ? c.Codigo :
                                                    obj is Titularidade t ? t.Codigo :
                                                    obj is Documento d ? d.Codigo :
                                                    "";

        /// <summary>
        /// Extrai a propriedade de descrição/nome para exibição na grid de pesquisa.
        /// </summary>
        private string GetDescricaoItem(object obj) => obj is Cliente c ? c.Nome :
                                                       obj is Titularidade t ? t.Nome :
                                                       obj is Documento d ? d.Nome :
                                                       "";
        #region [[ CLASSES DE APOIO (PROPRIEDADES DE SELEÇÃO) ]]
        /// <summary>
        /// Classe auxiliar segura para ligar ao Visual e evitar anomalias no DataBinding do EF Core.
        /// </summary>
        public class FiltroConsulta
        {
            /// <summary>
            /// Null Ids mean no selection for that axis. They are the values passed to the query,
            /// while the Nome properties below only feed the read-only display fields.
            /// </summary>
            public int? ClienteId { get; set; }
            public int? DocumentoId { get; set; }
            public int? TitularidadeId { get; set; }
            public string NomeCliente { get; set; } = string.Empty;
            public string NomeDocumento { get; set; } = string.Empty;
            public string NomeTitularidade { get; set; } = string.Empty;
            /// <summary>
            /// Sent to the query exactly as typed, empty by default.
            /// </summary>
            public string NumeroTitulo { get; set; } = string.Empty;
            /// <summary>
            /// Per the field labels, these bound the settlement receipt date. Either may be null
            /// and is passed on as such.
            /// </summary>
            public DateTime? DataRecebimentoInicio { get; set; }
            public DateTime? DataRecebimentoFim { get; set; }
        }
        /// <summary>
        /// Tags the three lookups so AbrirPesquisa, LimparFiltro and ReceberSelecaoModal can branch
        /// on one value.
        /// </summary>
        private enum TipoPesquisa { Cliente, Documento, Titularidade }
        #endregion
    }
}
