/*
 * Lets the user close a credit card statement in three steps: search open card charges with
 * filters, tick the ones that belong to the statement, and turn them into one payable title. The
 * whole page is built by hand in BuildRenderTree and its Render helpers, which read the
 * component's fields directly, so any field change followed by a re-render updates the screen. One
 * generic search modal serves four kinds of lookup: the card filter plus the creditor, document
 * and holder of the title. Its item lists are loaded once when the page opens. The pesquisaAtual
 * field remembers which lookup is open, so a picked item is written to the right place. Submitting
 * the form needs at least one selected charge and the three title references, then asks the
 * services for a code and the closing.
 */
using Horizon.Application.Services.CartoesCredito;
using Horizon.Application.Services.ContasPagar;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.CartoesCredito;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Collections;
using System.Globalization;
using System.Linq;

namespace Horizon.Blazor.Components.Pages.CartoesCredito
{
    [Route("/fechamentocartao")]
    public class FechamentoCartaoCreditoPage : ComponentBase
    {
        /// <summary>
        /// Snackbar shows success and error toasts; the other services supply the modal caches, the
        /// next payable code and the charge search and closing.
        /// </summary>
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private TitularidadeService TitularidadeService { get; set; } = null!;
        [Inject] private DocumentoService DocumentoService { get; set; } = null!;
        [Inject] private CredorService CredorService { get; set; } = null!;
        [Inject] private CartaoCreditoService CartaoCreditoService { get; set; } = null!;
        [Inject] private ContasPagarService ContasPagarService { get; set; } = null!;

        /// <summary>
        /// The same service both lists open charges in PesquisarAsync and closes the statement in
        /// ProcessarFechamentoAsync.
        /// </summary>
        [Inject] private LancamentoCartaoCreditoService LancamentoService { get; set; } = null!;

        // Filtros da Busca
        private FiltroFechamento filtro = new();
        /// <summary>
        /// Holds the search criteria; a null CartaoCreditoId means no card restriction, and
        /// CartaoApelido is only the text shown in the read-only filter field.
        /// </summary>
        public class FiltroFechamento { 
            public int? CartaoCreditoId { get; set; }
            public string CartaoApelido { get; set; } = string.Empty; 
            public DateTime? DataInicio { get; set; } 
            public DateTime? DataFim { get; set; } 
        }
        /// <summary>
        /// Null means no search has run yet, and an empty list means a search found nothing;
        /// RenderLancamentos shows a different message for each.
        /// </summary>
        private List<LancamentoCartaoCredito>? lancamentos;
        /// <summary>
        /// Filled by the table's multi-selection; its sum drives the footer total, and it must be
        /// non-empty for the closing card to appear.
        /// </summary>
        private HashSet<LancamentoCartaoCredito> lancamentosSelecionados = new();


        // Propriedades Auxiliares para os DatePickers do MudBlazor (data limpa volta para hoje)
        private DateTime? DataEmissaoNullable { get => tituloFechamento.DataEmissao; set => tituloFechamento.DataEmissao = value ?? DateTime.Today; }
        /// <summary>
        /// Both wrappers adapt the title's dates to the nullable type MudDatePicker binds, so the
        /// pickers can read and write the title directly.
        /// </summary>
        private DateTime? DataVencimentoNullable { get => tituloFechamento.DataPrimeiroVencimento; set => tituloFechamento.DataPrimeiroVencimento = value ?? DateTime.Today; }

        // Propriedade reativa para somar o total em tempo real na interface
        private decimal ValorTotalSelecionado => lancamentosSelecionados?.Sum(l => l.Valor) ?? 0m;

        /// <summary>
        /// Template for the payable being built: today's dates and a single installment.
        /// ProcessarFechamentoAsync rebuilds it with the same values after a successful closing.
        /// </summary>
        private TituloPagar tituloFechamento = new TituloPagar
        {
            DataEmissao = DateTime.Today,
            DataPrimeiroVencimento = DateTime.Today,
            NumeroParcelas = 1
        };

        // Variáveis do Modal e Caches
        private bool exibirModalPesquisa;
        /// <summary>
        /// Shown as the modal's heading; AbrirPesquisa sets it together with the item list.
        /// </summary>
        private string tituloModalPesquisa = "";
        private enum TipoPesquisa { Cartao, Credor, Documento, Titularidade }
        /// <summary>
        /// Records which lookup opened the modal, so ReceberSelecaoModal knows whether a pick goes
        /// to the filter or to the title.
        /// </summary>
        private TipoPesquisa pesquisaAtual;
        /// <summary>
        /// Points at one of the four caches below; the modal receives whichever list the current
        /// lookup uses.
        /// </summary>
        private IEnumerable? itensPesquisa;

        // Caches para otimizar o modal
        private List<CartaoCredito>? cacheCartoes;
        /// <summary>
        /// Each cache is filled once in OnInitializedAsync and reused every time the modal opens,
        /// so records created later only appear after the page is reloaded.
        /// </summary>
        private List<Credor>? cacheCredores;
        private List<Documento>? cacheDocumentos;
        private List<Titularidade>? cacheTitularidades;

        /// <summary>
        /// The four loads run one after another, and each waits for the one before it. If a lookup
        /// is opened before they finish, its cache is still null and the modal gets null items.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Pré-carrega os dados do modal (apenas ativos) ao abrir a página
            cacheCartoes = await CartaoCreditoService.BuscarFiltradoAsync("", "Ativos", "", "", "");
            cacheCredores = await CredorService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            cacheDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
            cacheTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        }

        /// <summary>
        /// Called by the search button and again after a successful closing, so the grid always
        /// reflects the service's current list of open charges.
        /// </summary>
        private async Task PesquisarAsync()
        {
            // Busca todos os gastos pendentes (em aberto) usando os filtros da tela
            lancamentos = await LancamentoService.BuscarFiltradoAsync(
                filtro.CartaoCreditoId,
                filtro.DataInicio,
                filtro.DataFim,
                null,
                null,
                true
            );

            // Reseta as seleções da grid sempre que uma nova busca é feita
            lancamentosSelecionados.Clear();
        }

        /// <summary>
        /// Runs only through the form's OnValidSubmit. The guards, code generation, closing call
        /// and reset run in that order, so no code is requested for a submission that is missing
        /// data.
        /// </summary>
        private async Task ProcessarFechamentoAsync()
        {
            // With nothing selected the closing card is not rendered at all, so this mostly guards
            // against a submit racing a selection change; it returns without any message.
            if (!lancamentosSelecionados.Any())
            {
                return;
            }

            // Validação: Precisamos das FKs preenchidas (a NOT NULL constraint do BD vai rejeitar se forem 0)
            if (tituloFechamento.CredorId == 0 || tituloFechamento.DocumentoId == 0 || tituloFechamento.TitularidadeId == 0)
            {
                // The toast asks for all three references together, even when only one of them is
                // missing.
                Snackbar.Add("Selecione o Credor (Administradora), Documento e Titularidade.", Severity.Error);
                return;
            }

            // Any exception from code generation or closing is shown as a toast, and the form, its
            // picks and the selection stay as they were so the user can retry.
            try
            {
                // Obtém o próximo código sequencial sempre na hora de salvar
                tituloFechamento.Codigo = await ContasPagarService.GerarProximoCodigoAsync();

                // Extrai apenas os IDs dos lançamentos marcados
                var idsSelecionados = lancamentosSelecionados.Select(l => l.Id).ToList();

                // Executa o fechamento da fatura no Service
                await LancamentoService.FecharFaturaAsync(idsSelecionados, tituloFechamento);

                // The code shown is the one assigned just before the closing call.
                Snackbar.Add($"Fatura fechada! Título a Pagar {tituloFechamento.Codigo} gerado com sucesso.", Severity.Success);

                // Limpa o formulário para o próximo fechamento
                tituloFechamento = new TituloPagar { DataEmissao = DateTime.Today, DataPrimeiroVencimento = DateTime.Today, NumeroParcelas = 1 };
                // Clearing the selection makes the closing card disappear on the next render,
                // because BuildRenderTree only draws it when something is selected.
                lancamentosSelecionados.Clear();

                // Atualiza a tabela para remover os itens que acabaram de ser pagos
                await PesquisarAsync();
            }
            catch (Exception ex)
            {
                // Only the exception message is shown. Because Codigo is requested again at the
                // start of every attempt, a code given to a failed attempt is replaced on retry.
                Snackbar.Add($"Erro ao processar fechamento: {ex.Message}", Severity.Error);
            }
        }

        // --- LÓGICA DO MODAL DE PESQUISA ---
        private void AbrirPesquisa(TipoPesquisa tipo)
        {
            // Set before the list is chosen, so the later selection callback matches this lookup.
            pesquisaAtual = tipo;

            // The title and item list change together; a kind not covered here would leave the
            // previous list and title in place but still open the modal.
            if (tipo == TipoPesquisa.Cartao)
            {
                itensPesquisa = cacheCartoes;
                tituloModalPesquisa = "Filtrar Cartão";
            }
            else if (tipo == TipoPesquisa.Credor)
            {
                itensPesquisa = cacheCredores;
                tituloModalPesquisa = "Selecionar Credor";
            }
            else if (tipo == TipoPesquisa.Documento)
            {
                itensPesquisa = cacheDocumentos;
                tituloModalPesquisa = "Selecionar Documento";
            }
            else if (tipo == TipoPesquisa.Titularidade)
            {
                itensPesquisa = cacheTitularidades;
                tituloModalPesquisa = "Selecionar Titularidade";
            }

            // Opening is just this flag; BuildRenderTree passes it to the modal as Exibindo on the
            // next render.
            exibirModalPesquisa = true;
        }

        /// <summary>
        /// Only the card filter can be cleared; the other kinds leave all state unchanged, so title
        /// references can only be replaced by a new pick.
        /// </summary>
        private void LimparFiltro(TipoPesquisa tipo)
        {
            if (tipo == TipoPesquisa.Cartao)
            {
                filtro.CartaoCreditoId = null;
                filtro.CartaoApelido = "";
            }
        }

        /// <summary>
        /// A pick is applied only when both the open lookup and the runtime type agree; any other
        /// object is silently ignored.
        /// </summary>
        private void ReceberSelecaoModal(object selecionado)
        {
            if (pesquisaAtual == TipoPesquisa.Cartao && selecionado is CartaoCredito cartao)
            {
                // The id feeds the next search and the nickname is only displayed; neither
                // triggers a search by itself.
                filtro.CartaoCreditoId = cartao.Id;
                filtro.CartaoApelido = cartao.ApelidoCartao;
            }
            
            else if (pesquisaAtual == TipoPesquisa.Credor && selecionado is Credor credor)
            {
                // Both the id and the navigation object are set: the id passes the zero check in
                // ProcessarFechamentoAsync and the object supplies the name the read-only field
                // shows.
                tituloFechamento.CredorId = credor.Id;
                tituloFechamento.Credor = credor;
                
            }

            else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento documento)
            {
                // Same pairing as the creditor: the id for the check and the object for the
                // displayed name.
                tituloFechamento.DocumentoId = documento.Id;
                tituloFechamento.Documento = documento;
            }

            else if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade titularidade)
            {
                // The holder follows the same pattern, which completes the three references the
                // submission requires.
                tituloFechamento.TitularidadeId = titularidade.Id;
                tituloFechamento.Titularidade = titularidade;
            }
        }

        /// <summary>
        /// Passed to the modal as OnFechado, so the modal's own close action hides it by clearing
        /// the flag.
        /// </summary>
        private void FecharModalPesquisa() => exibirModalPesquisa = false;

        /// <summary>
        /// Handed to the modal as a delegate so one generic modal can show a code column for any of
        /// the four entity types; unknown types give an empty string.
        /// </summary>
        private string GetCodigoItem(object obj) => obj switch
        {
            CartaoCredito c => c.NumeroCartao,
            Credor cr => cr.Codigo,
            Documento d => d.Codigo,
            Titularidade t => t.Codigo,
            _ => ""
        };

        /// <summary>
        /// The description comes from the nickname for cards and from the name for the other three
        /// types, again empty for unknown types.
        /// </summary>
        private string GetDescricaoItem(object obj) => obj switch
        {
            CartaoCredito c => c.ApelidoCartao,
            Credor cr => cr.Nome,
            Documento d => d.Nome,
            Titularidade t => t.Nome,
            _ => ""
        };

        // --- LAYOUT DA PÁGINA ---
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers 0 to 16 are fixed per call site, which lets Blazor's diff match
            // each element between renders.
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Fechamento de Fatura - Cartão de Crédito")));
            builder.CloseComponent();

            // The divider separates the page heading from the three step cards.
            builder.OpenComponent<MudDivider>(4);
            builder.AddComponentParameter(5, "Class", "mb-4");
            builder.CloseComponent();

            // Each card gets its own sequence number, and RenderCard opens a region, so the
            // content inside every card can restart its numbering at 0.
            RenderCard(builder, 6, "primary", "1. Localizar Gastos em Aberto", null, RenderFiltros);
            RenderCard(builder, 7, "info", "2. Selecionar Gastos para a Fatura", "pa-0", RenderLancamentos);

            // Step 3 appears only while at least one charge is ticked; its sequence 8 stays
            // reserved, so adding or removing it does not shift the modal's numbers.
            if (lancamentosSelecionados != null && lancamentosSelecionados.Any())
            {
                RenderCard(builder, 8, "success", "3. Consolidar Fatura (Gerar Contas a Pagar)", null, RenderFechamento);
            }

            // The modal is always in the tree, and Exibindo decides whether it is visible, so its
            // state is only passed through parameters.
            builder.OpenComponent<ModalPesquisaGenerica>(9);
            builder.AddComponentParameter(10, "Exibindo", exibirModalPesquisa);
            builder.AddComponentParameter(11, "TituloModal", tituloModalPesquisa);
            builder.AddComponentParameter(12, "Itens", itensPesquisa);
            builder.AddComponentParameter(13, "GetCodigo", new Func<object, string>(GetCodigoItem));
            builder.AddComponentParameter(14, "GetDescricao", new Func<object, string>(GetDescricaoItem));
            // EventCallback with this as receiver re-renders this page after a pick, so the chosen
            // name appears in its field right away.
            builder.AddComponentParameter(15, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
            builder.AddComponentParameter(16, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds step 1: a grid with the card filter and two date pickers, then the search button
        /// below it.
        /// </summary>
        private void RenderFiltros(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(grid =>
            {
                // Each grid item takes 4 of 12 columns on medium screens, so the three filters
                // fill exactly one row.
                RenderItem(grid, 0, 4, item =>
                {
                    item.OpenComponent<MudTextField<string>>(0);
                    // The field is read-only, so the card text only changes through the modal pick
                    // or the adornment, which clears a chosen card since read-only fields hide the
                    // clear button.
                    item.AddComponentParameter(1, "Value", filtro.CartaoApelido);
                    item.AddComponentParameter(2, "Label", "Cartão de Crédito");
                    item.AddComponentParameter(3, "Variant", Variant.Outlined);
                    item.AddComponentParameter(4, "Margin", Margin.Dense);
                    item.AddComponentParameter(5, "ReadOnly", true);
                    item.AddComponentParameter(6, "Adornment", Adornment.End);
                    // The icon shows the action the adornment will take: a search icon while no
                    // card is chosen, a clear icon once one is.
                    item.AddComponentParameter(7, "AdornmentIcon", string.IsNullOrEmpty(filtro.CartaoApelido) ? Icons.Material.Filled.Search : Icons.Material.Filled.Clear);
                    item.AddComponentParameter(8, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    {
                        // The branch uses the same emptiness test as the icon, so the click always
                        // matches the icon on screen.
                        if (string.IsNullOrEmpty(filtro.CartaoApelido))
                            AbrirPesquisa(TipoPesquisa.Cartao);
                        else
                            LimparFiltro(TipoPesquisa.Cartao);
                    }));
                    item.AddComponentParameter(9, "Clearable", true);
                    item.AddComponentParameter(10, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LimparFiltro(TipoPesquisa.Cartao)));
                    item.AddComponentParameter(11, "Placeholder", "Todos os Cartões");
                    item.CloseComponent();
                });
                // The dates are written straight into the filter, and nothing is searched until
                // the button is pressed.
                RenderItem(grid, 1, 4, item => RenderDatePicker(item, "Data de Compra/Emissão (Início)", filtro.DataInicio, valor => filtro.DataInicio = valor));
                RenderItem(grid, 2, 4, item => RenderDatePicker(item, "Data de Compra/Emissão (Fim)", filtro.DataFim, valor => filtro.DataFim = valor));
            }));
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "mt-4");
            builder.OpenComponent<MudButton>(4);
            builder.AddComponentParameter(5, "Color", Color.Primary);
            builder.AddComponentParameter(6, "Variant", Variant.Filled);
            // PesquisarAsync is awaited by the callback, so the grid re-renders with the new
            // results once the search finishes.
            builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PesquisarAsync));
            builder.AddComponentParameter(8, "StartIcon", Icons.Material.Filled.Search);
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Consultar Lançamentos")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one of three states: waiting for a first search, no results, or the selectable
        /// table with its total footer.
        /// </summary>
        private void RenderLancamentos(RenderTreeBuilder builder)
        {
            // Before the first search the field is null; distinct sequence ranges (0, 5, 10) keep
            // the three branches apart in the diff.
            if (lancamentos == null)
            {
                builder.OpenComponent<MudText>(0);
                builder.AddComponentParameter(1, "Class", "pa-4");
                builder.AddComponentParameter(2, "Typo", Typo.body1);
                builder.AddComponentParameter(3, "Color", Color.Secondary);
                builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(0, "<em>Aguardando consulta...</em>")));
                builder.CloseComponent();
                return;
            }

            // An empty list means the search ran and found no open charges for these filters.
            if (!lancamentos.Any())
            {
                builder.OpenComponent<MudText>(5);
                builder.AddComponentParameter(6, "Class", "pa-4");
                builder.AddComponentParameter(7, "Typo", Typo.body1);
                builder.AddComponentParameter(8, "Color", Color.Error);
                builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Nenhum gasto em aberto encontrado para os filtros informados.")));
                builder.CloseComponent();
                return;
            }

            // Items and SelectedItems are bound to the page's own list and set, so the selection
            // the table shows and the set used for the total are the same.
            builder.OpenComponent<MudTable<LancamentoCartaoCredito>>(10);
            builder.AddComponentParameter(11, "Items", lancamentos);
            builder.AddComponentParameter(12, "Hover", true);
            builder.AddComponentParameter(13, "Dense", true);
            builder.AddComponentParameter(14, "MultiSelection", true);
            builder.AddComponentParameter(15, "Elevation", 0);
            builder.AddComponentParameter(16, "SelectedItems", lancamentosSelecionados);
            // The field is replaced by whatever set the table reports, so code should read
            // lancamentosSelecionados at the time of use rather than keep an earlier reference.
            builder.AddComponentParameter(17, "SelectedItemsChanged", EventCallback.Factory.Create<HashSet<LancamentoCartaoCredito>>(this, selecionados => lancamentosSelecionados = selecionados));
            builder.AddComponentParameter(18, "HeaderContent", (RenderFragment)RenderCabecalhoTabela);
            // The row template takes each charge and builds its cells through RenderLinhaTabela.
            builder.AddComponentParameter(19, "RowTemplate", (RenderFragment<LancamentoCartaoCredito>)(lancamento => linha => RenderLinhaTabela(linha, lancamento)));
            builder.AddComponentParameter(20, "PagerContent", (RenderFragment)(paginacao =>
            {
                paginacao.OpenComponent<MudTablePager>(0);
                // Only the page navigation is shown; the page size picker is hidden.
                paginacao.AddComponentParameter(1, "HideRowsPerPage", true);
                paginacao.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "pa-4 mud-theme-light d-flex justify-content-end align-items-center gap-4 border-top");
            builder.OpenComponent<MudText>(23);
            builder.AddComponentParameter(24, "Typo", Typo.h6);
            builder.AddComponentParameter(25, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Total Selecionado para a Fatura:")));
            builder.CloseComponent();
            builder.OpenComponent<MudText>(26);
            builder.AddComponentParameter(27, "Typo", Typo.h5);
            builder.AddComponentParameter(28, "Color", Color.Error);
            builder.AddComponentParameter(29, "Style", "font-weight: bold;");
            // The total is formatted with the pt-BR culture; for example, selected charges of
            // 120.50 and 79.50 add up to 200.00, shown as R$ 200,00.
            builder.AddComponentParameter(30, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, ValorTotalSelecionado.ToString("C2", new CultureInfo("pt-BR")))));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The six headers must stay in the same order as the six cells in RenderLinhaTabela.
        /// </summary>
        private static void RenderCabecalhoTabela(RenderTreeBuilder builder)
        {
            RenderColuna(builder, 0, "Emissão");
            RenderColuna(builder, 1, "Cartão");
            RenderColuna(builder, 2, "Descrição");
            RenderColuna(builder, 3, "Centro de Custo");
            RenderColuna(builder, 4, "Plano Financeiro");
            RenderColuna(builder, 5, "Valor (R$)", "text-align: right;");
        }

        /// <summary>
        /// Static because it only reads the charge it is given. Each cell's DataLabel repeats its
        /// column header, which MudTable uses as the label when rows stack on small screens.
        /// </summary>
        private static void RenderLinhaTabela(RenderTreeBuilder builder, LancamentoCartaoCredito lancamento)
        {
            RenderCelula(builder, 0, "Emissão", celula => celula.AddContent(0, lancamento.DataEmissao.ToString("dd/MM/yyyy")));
            // Null-conditional access leaves the cell empty when the related card, cost center or
            // financial plan is not loaded.
            RenderCelula(builder, 1, "Cartão", celula => celula.AddContent(0, lancamento.CartaoCredito?.ApelidoCartao));
            RenderCelula(builder, 2, "Descrição", celula =>
            {
                celula.OpenElement(0, "strong");
                celula.AddContent(1, lancamento.Descricao);
                celula.CloseElement();
            });
            RenderCelula(builder, 3, "Centro de Custo", celula => celula.AddContent(0, lancamento.CentroCusto?.Nome));
            RenderCelula(builder, 4, "Plano Financeiro", celula => celula.AddContent(0, lancamento.PlanoFinanceiro?.Descricao));
            RenderCelula(builder, 5, "Valor (R$)", celula =>
            {
                celula.OpenComponent<MudText>(0);
                celula.AddComponentParameter(1, "Color", Color.Error);
                celula.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto =>
                {
                    texto.OpenElement(0, "strong");
                    // Same pt-BR currency format as the footer total, so row values and the sum
                    // read alike.
                    texto.AddContent(1, lancamento.Valor.ToString("C2", new CultureInfo("pt-BR")));
                    texto.CloseElement();
                }));
                celula.CloseComponent();
            }, "text-align: right;");
        }

        /// <summary>
        /// Builds step 3: a note with the number of selected charges, then the form that edits
        /// tituloFechamento.
        /// </summary>
        private void RenderFechamento(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudAlert>(0);
            builder.AddComponentParameter(1, "Severity", Severity.Warning);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(alerta =>
            {
                // The page itself never sets the title's amount or its allocations; only the
                // selected ids and the header fields go to FecharFaturaAsync.
                alerta.AddMarkupContent(0, "<strong>Nota:</strong> O valor, parcelas e rateios gerenciais (Centro de Custo e Plano Financeiro) serão calculados e distribuídos automaticamente com base nos ");
                // The count is read at render time, so it follows the current selection.
                alerta.AddContent(1, lancamentosSelecionados.Count);
                alerta.AddMarkupContent(2, " gastos selecionados.");
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditForm>(4);
            // When a successful closing replaces tituloFechamento, the next render passes a new
            // Model, and EditForm then builds a fresh EditContext for it.
            builder.AddComponentParameter(5, "Model", tituloFechamento);
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ProcessarFechamentoAsync));
            // The EditContext argument is not used, because every field binds to tituloFechamento
            // through its own ValueChanged callback.
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment<EditContext>)(_ => RenderFormularioTitulo));
            builder.CloseComponent();
        }

        /// <summary>
        /// Grid widths are 4+4+4 for the three lookups and 3+3+2+4 for dates, installments and
        /// notes, so with 12 columns on medium screens they fill two full rows.
        /// </summary>
        private void RenderFormularioTitulo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(grid =>
            {
                // The read-only fields show the names of the picked navigation objects and stay
                // blank until ReceberSelecaoModal sets them.
                RenderItem(grid, 0, 4, item => RenderCampoPesquisa(item, tituloFechamento.Credor?.Nome, "Credor (Administradora do Cartão)", TipoPesquisa.Credor));
                RenderItem(grid, 1, 4, item => RenderCampoPesquisa(item, tituloFechamento.Documento?.Nome, "Documento", TipoPesquisa.Documento, "Ex: FATURA CARTÃO"));
                RenderItem(grid, 2, 4, item => RenderCampoPesquisa(item, tituloFechamento.Titularidade?.Nome, "Titularidade", TipoPesquisa.Titularidade));
                // The pickers go through the nullable wrapper properties, so clearing a date sets
                // it back to today rather than leaving it empty.
                RenderItem(grid, 3, 3, item => RenderDatePicker(item, "Data de Emissão (Fechamento)", DataEmissaoNullable, valor => DataEmissaoNullable = valor));
                RenderItem(grid, 4, 3, item => RenderDatePicker(item, "Vencimento da Fatura", DataVencimentoNullable, valor => DataVencimentoNullable = valor));
                RenderItem(grid, 5, 2, item =>
                {
                    item.OpenComponent<MudNumericField<int>>(0);
                    item.AddComponentParameter(1, "Label", "Parcelar Fatura?");
                    item.AddComponentParameter(2, "Variant", Variant.Outlined);
                    item.AddComponentParameter(3, "Margin", Margin.Dense);
                    // The field limits the installments to 1 through 60; the value is written
                    // straight to the title as it changes.
                    item.AddComponentParameter(4, "Min", 1);
                    item.AddComponentParameter(5, "Max", 60);
                    item.AddComponentParameter(6, "Value", tituloFechamento.NumeroParcelas);
                    item.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, valor => tituloFechamento.NumeroParcelas = valor));
                    item.CloseComponent();
                });
                RenderItem(grid, 6, 4, item =>
                {
                    item.OpenComponent<MudTextField<string>>(0);
                    item.AddComponentParameter(1, "Label", "Observações do Título");
                    item.AddComponentParameter(2, "Variant", Variant.Outlined);
                    item.AddComponentParameter(3, "Margin", Margin.Dense);
                    item.AddComponentParameter(4, "Placeholder", "Ex: Fatura 10/2026...");
                    item.AddComponentParameter(5, "Value", tituloFechamento.Observacoes);
                    // Notes are optional and are not checked before submission.
                    item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => tituloFechamento.Observacoes = valor));
                    item.CloseComponent();
                });
            }));
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "mt-4 d-flex justify-content-end");
            builder.OpenComponent<MudButton>(4);
            // A submit button inside the EditForm, so pressing it goes through OnValidSubmit and
            // not a direct click handler.
            builder.AddComponentParameter(5, "ButtonType", ButtonType.Submit);
            builder.AddComponentParameter(6, "Color", Color.Success);
            builder.AddComponentParameter(7, "Variant", Variant.Filled);
            builder.AddComponentParameter(8, "Size", Size.Large);
            builder.AddComponentParameter(9, "StartIcon", Icons.Material.Filled.CheckCircle);
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Gerar Título a Pagar")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Cartão com cabeçalho colorido usado nas três etapas da página
        private static void RenderCard(RenderTreeBuilder builder, int sequencia, string cor, string titulo, string? classeConteudo, RenderFragment conteudo)
        {
            // The region gives this card its own sequence space, so the inner numbers 0 to 5 never
            // clash with those of the sibling cards.
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Class", "mb-6");
            builder.AddComponentParameter(2, "Elevation", 3);
            // The color name becomes part of a MudBlazor palette variable; "primary", for example,
            // gives var(--mud-palette-primary) for both border and header.
            builder.AddComponentParameter(3, "Style", $"border: 1px solid var(--mud-palette-{cor});");
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(0);
                card.AddComponentParameter(1, "Style", $"background-color: var(--mud-palette-{cor}); color: white;");
                card.AddComponentParameter(2, "CardHeaderContent", (RenderFragment)(cabecalho =>
                {
                    cabecalho.OpenComponent<MudText>(0);
                    cabecalho.AddComponentParameter(1, "Typo", Typo.h6);
                    cabecalho.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto =>
                    {
                        texto.OpenElement(0, "strong");
                        texto.AddContent(1, titulo);
                        texto.CloseElement();
                    }));
                    cabecalho.CloseComponent();
                }));
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(3);
                // The Class parameter is added only when given; the table card passes "pa-0" so
                // the table runs to the card edges, while the other cards keep the default
                // padding.
                if (classeConteudo != null)
                {
                    card.AddComponentParameter(4, "Class", classeConteudo);
                }
                card.AddComponentParameter(5, "ChildContent", conteudo);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps content in a grid cell that takes all 12 columns on extra-small screens and md
        /// columns from medium up, inside its own region.
        /// </summary>
        private static void RenderItem(RenderTreeBuilder builder, int sequencia, int md, RenderFragment conteudo)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", md);
            builder.AddComponentParameter(3, "ChildContent", conteudo);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Not static because the callback is created with this as receiver, so a date change
        /// re-renders this page.
        /// </summary>
        private void RenderDatePicker(RenderTreeBuilder builder, string label, DateTime? data, Action<DateTime?> alterar)
        {
            builder.OpenComponent<MudDatePicker>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Margin", Margin.Dense);
            builder.AddComponentParameter(4, "Date", data);
            builder.AddComponentParameter(5, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, alterar));
            builder.CloseComponent();
        }

        // Campo somente leitura que abre o modal de pesquisa pelo ícone
        private void RenderCampoPesquisa(RenderTreeBuilder builder, string? valor, string label, TipoPesquisa tipo, string? placeholder = null)
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Value", valor);
            builder.AddComponentParameter(2, "Label", label);
            builder.AddComponentParameter(3, "Variant", Variant.Outlined);
            builder.AddComponentParameter(4, "ReadOnly", true);
            builder.AddComponentParameter(5, "Margin", Margin.Dense);
            builder.AddComponentParameter(6, "Adornment", Adornment.End);
            builder.AddComponentParameter(7, "AdornmentIcon", Icons.Material.Filled.Search);
            builder.AddComponentParameter(8, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AbrirPesquisa(tipo)));
            // Skipping the parameter when it is null lets the text field keep its default
            // placeholder; sequence 9 stays reserved either way.
            if (placeholder != null)
            {
                builder.AddComponentParameter(9, "Placeholder", placeholder);
            }
            builder.CloseComponent();
        }

        /// <summary>
        /// Header cell with an optional style; its own region lets the six calls in
        /// RenderCabecalhoTabela reuse the inner numbers.
        /// </summary>
        private static void RenderColuna(RenderTreeBuilder builder, int sequencia, string titulo, string? estilo = null)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudTh>(0);
            if (estilo != null)
            {
                builder.AddComponentParameter(1, "Style", estilo);
            }
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, titulo)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Body cell counterpart of RenderColuna; the label and optional style match the column it
        /// belongs to.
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
    }
}
