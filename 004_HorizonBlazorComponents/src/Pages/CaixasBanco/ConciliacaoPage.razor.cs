/*
 * Code-behind for a Blazor page that reconciles the statement entries of one bank account or one
 * cash account. Lookup lists are loaded once at start-up. Each filter is chosen through one shared
 * search modal and stored twice: the entity in a `*Selecionado` field for display, and its id in
 * `filtro` for the service. A titularidade must be picked before either account list can open.
 * Changing the titularidade or the account clears the loaded statement. Batch reconcile and
 * unreconcile calls run `ConsultarAsync` again afterwards, so the table and the selection always
 * reflect the server.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Application.Services.Essenciais;
using Horizon.Application.Services.CaixasBanco;
using Horizon.Application.DTOs.CaixasBanco;

namespace Horizon.Blazor.Components.Pages.CaixasBanco
{
    [Route("/conciliacao")]
    public partial class ConciliacaoPage : ComponentBase
    {
        // --------------------------------------------------
        //  DTO DE FILTRO E ESTADO
        // --------------------------------------------------
        private FiltroConciliacao filtro = new FiltroConciliacao
        {
            DataInicio = DateTime.Today.AddDays(-30),
            DataFim = DateTime.Today
        };

        /// <summary>
        /// Date sent to `ConciliarAsync` as the reconciliation date for every item in a batch; it
        /// defaults to today.
        /// </summary>
        private DateTime dataConciliacao = DateTime.Today;
        
        /// <summary>
        /// These selected entities mirror the ids held in `filtro`. `ReceberSelecaoModal` and
        /// `LimparFiltro` always change both together, so keep them in step when adding a filter.
        /// </summary>
        private Titularidade? titularidadeSelecionada;
        private CentroCusto? centroCustoSelecionado;
        private Documento? documentoSelecionado;
        private PlanoFinanceiro? planoSelecionado;
        private ContaBanco? contaBancoSelecionada;
        private ContaCaixa? contaCaixaSelecionada;
        
        /// <summary>
        /// Stays null until a query succeeds, and is reset to null whenever the titularidade or
        /// account changes. This keeps rows of a previous account from being reconciled under new
        /// filters.
        /// </summary>
        private ResultadoExtratoConciliacao? resultado;
        private bool _selecionarTodos = false;

        // --------------------------------------------------
        //  CONTROLE DE MODAL
        // --------------------------------------------------
        private bool exibirModalPesquisa;
        /// <summary>
        /// Records which lookup opened the modal, so `ReceberSelecaoModal` knows how to interpret
        /// the object it receives.
        /// </summary>
        private TipoPesquisa pesquisaAtual;
        /// <summary>
        /// Non-generic because the modal shows lists of six different entity types. `GetCodigoItem`
        /// and `GetDescricaoItem` turn each row into text.
        /// </summary>
        private System.Collections.IEnumerable? itensPesquisa;
        private string tituloModalPesquisa = "";

        private enum TipoPesquisa { Titularidade, CentroCusto, Documento, PlanoFinanceiro, ContaBanco, ContaCaixa }

        private DialogOptions dialogOptions = new()
        {
            MaxWidth = MaxWidth.Medium,
            FullWidth = true,
            CloseButton = true
        };

        // --------------------------------------------------
        //  SERVICES INJETADOS
        // --------------------------------------------------
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        /// <summary>
        /// Services used by the lookups and the reconciliation calls.
        /// </summary>
        [Inject] private ContaCaixaService ContaCaixaService { get; set; } = default!;
        [Inject] private ContaBancoService ContaBancoService { get; set; } = default!;
        [Inject] private CentroCustoService CentroCustoService { get; set; } = default!;
        [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = default!;
        [Inject] private DocumentoService DocumentoService { get; set; } = default!;
        [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
        [Inject] private ConciliacaoService ConciliacaoService { get; set; } = default!;

        // --------------------------------------------------
        //  LISTAS PARA AS PESQUISAS
        // --------------------------------------------------
        private List<Titularidade> listaTitularidades = new();
        /// <summary>
        /// Loaded once in `OnInitializedAsync`. Account lists are not cached here because they
        /// depend on the chosen titularidade.
        /// </summary>
        private List<CentroCusto> listaCentrosCusto = new();
        private List<Documento> listaDocumentos = new();
        private List<PlanoFinanceiro> listaPlanos = new();

        // --------------------------------------------------
        //  CONFIGURAÇÕES DE DATAS NULLABLE
        // --------------------------------------------------
        private DateTime? DataInicioNullable
        {
            // Adapter so nullable date pickers can bind straight to the filter dates; null passes
            // through to `filtro` unchanged.
            get => filtro.DataInicio;
            set => filtro.DataInicio = value;
        }
        private DateTime? DataFimNullable
        {
            get => filtro.DataFim;
            set => filtro.DataFim = value;
        }
        private DateTime? DataConciliacaoNullable
        {
            get => dataConciliacao;
            // A cleared picker falls back to today, so the reconciliation date is never empty.
            set => dataConciliacao = value ?? DateTime.Today;
        }

        // --------------------------------------------------
        //  SELECIONAR TODOS OS ITENS DA TABELA
        // --------------------------------------------------
        private bool SelecionarTodos
        {
            get => _selecionarTodos;
            // Writing this property also copies the value onto every loaded item's `Selecionado`
            // flag. The header checkbox therefore checks or unchecks the whole table.
            set
            {
                _selecionarTodos = value;
                if (resultado != null && resultado.Itens != null)
                {
                    foreach (var item in resultado.Itens)
                        item.Selecionado = value;
                }
            }
        }

        /// <summary>
        /// Row style callback: reconciled rows get the success hover colour, and pending rows get
        /// an empty string, meaning no inline style.
        /// </summary>
        private string EstiloLinhaConciliada(ItemExtratoConciliacao item, int index)
        {
            if (!item.Conciliado)
                return "";
                
            return "background-color: var(--mud-palette-success-hover);";
        }

        // --------------------------------------------------
        //  INICIAR LISTAS DE SUPORTE
        // --------------------------------------------------
        protected override async Task OnInitializedAsync()
        {
            // Each list is fetched once with the fixed filter arguments shown. Records created
            // after the page opens appear only when the component initialises again.
            listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
            listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
            listaPlanos = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", "A", "Ativos");
        }

        // --------------------------------------------------
        //  CONSULTAR (CARREGA EXTRATO CONSOLIDADO)
        // --------------------------------------------------
        private async Task ConsultarAsync()
        {
            // The statement query needs either a bank or a cash account id; without one it warns
            // and never calls the service.
            if (!filtro.ContaBancoId.HasValue && !filtro.ContaCaixaId.HasValue)
            {
                Snackbar.Add("Selecione uma Conta Banco ou Conta Caixa para conciliar.", Severity.Warning);
                return;
            }

            try
            {
                // On success the selection is cleared, because setting `SelecionarTodos` false
                // also unticks every freshly loaded item. On an exception the message is shown and
                // `resultado` keeps its previous value.
                resultado = await ConciliacaoService.ObterExtratoAsync(filtro);
                SelecionarTodos = false;
            }
            catch (Exception ex)
            {
                Snackbar.Add(ex.Message, Severity.Error);
            }
        }

        // --------------------------------------------------
        //  LIMPAR FILTROS
        // --------------------------------------------------
        private async Task LimparTodosFiltros()
        {
            // A fresh filter object restores the default 30-day window: from today minus 30 days
            // to today.
            filtro = new FiltroConciliacao
            {
                DataInicio = DateTime.Today.AddDays(-30),
                DataFim = DateTime.Today
            };
            titularidadeSelecionada = null;
            centroCustoSelecionado = null;
            documentoSelecionado = null;
            planoSelecionado = null;
            contaBancoSelecionada = null;
            contaCaixaSelecionada = null;
            resultado = null;
            SelecionarTodos = false;
            // Keeps the async signature even though every step is synchronous.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Clearing the titularidade cascades to both accounts and the result, because those
        /// accounts were listed for that titularidade. Account types are not handled here and leave
        /// state unchanged.
        /// </summary>
        private void LimparFiltro(TipoPesquisa tipo)
        {
            if (tipo == TipoPesquisa.Titularidade)
            {
                titularidadeSelecionada = null;
                filtro.TitularidadeId = null;
                contaBancoSelecionada = null;
                filtro.ContaBancoId = null;
                contaCaixaSelecionada = null;
                filtro.ContaCaixaId = null;
                resultado = null;
            }
            else if (tipo == TipoPesquisa.CentroCusto)
            {
                centroCustoSelecionado = null;
                filtro.CentroCustoId = null;
            }
            else if (tipo == TipoPesquisa.Documento)
            {
                documentoSelecionado = null;
                filtro.DocumentoId = null;
            }
            else if (tipo == TipoPesquisa.PlanoFinanceiro)
            {
                planoSelecionado = null;
                filtro.PlanoFinanceiroId = null;
            }
        }

        // --------------------------------------------------
        //  AÇÕES EM LOTE (CONCILIAR / DESCONCILIAR)
        // --------------------------------------------------
        private async Task ConfirmarConciliacaoAsync()
        {
            if (resultado == null) return;
            
            // Only rows that are both ticked and still pending are sent. For example, 5 ticked
            // rows with 2 already reconciled send 3, and the success message reports 3.
            var selecionadosPendentes = resultado.Itens
                .Where(i => i.Selecionado && !i.Conciliado)
                .ToList();

            if (!selecionadosPendentes.Any())
            {
                Snackbar.Add("Nenhum lançamento pendente selecionado para conciliar.", Severity.Warning);
                return;
            }

            // The current filter goes along with the items and the date. The reload that follows
            // refreshes the `Conciliado` flags and clears the selection.
            await ConciliacaoService.ConciliarAsync(selecionadosPendentes, dataConciliacao, filtro);
            Snackbar.Add($"{selecionadosPendentes.Count} lançamento(s) conciliado(s) com sucesso!", Severity.Success);
            await ConsultarAsync();
        }

        private async Task DesconciliarSelecionadosAsync()
        {
            if (resultado == null) return;

            // Undoing works on the reconciliation record id, so ticked reconciled rows that lack
            // `LancamentoConciliadoId` are skipped silently.
            var selecionadosConciliados = resultado.Itens
                .Where(i => i.Selecionado && i.Conciliado && i.LancamentoConciliadoId.HasValue)
                .Select(i => i.LancamentoConciliadoId!.Value)
                .ToList();

            if (!selecionadosConciliados.Any())
            {
                Snackbar.Add("Nenhum lançamento já conciliado foi selecionado para desfazer.", Severity.Warning);
                return;
            }

            await ConciliacaoService.DesconciliarAsync(selecionadosConciliados);
            Snackbar.Add($"{selecionadosConciliados.Count} lançamento(s) desconciliado(s).", Severity.Info);
            await ConsultarAsync();
        }

        // --------------------------------------------------
        //  LÓGICA DO MODAL DE RATEIO
        // --------------------------------------------------
        private bool exibirModalRateio;
        private ItemExtratoConciliacao? itemRateioEmFoco;
        private RateioDetalheDto? rateioDetalhe;

        /// <summary>
        /// The split detail is fetched by the item's origin type and id before the modal is shown,
        /// so the modal opens with its data already loaded.
        /// </summary>
        private async Task AbrirModalRateio(ItemExtratoConciliacao item)
        {
            itemRateioEmFoco = item;
            rateioDetalhe = await ConciliacaoService.ObterRateioDetalheAsync(item.OrigemTipo, item.OrigemId);
            exibirModalRateio = true;
        }

        /// <summary>
        /// Clears the focused item and its detail so the next opening does not show stale data.
        /// </summary>
        private void FecharModalRateio()
        {
            exibirModalRateio = false;
            itemRateioEmFoco = null;
            rateioDetalhe = null;
        }

        // --------------------------------------------------
        //  LÓGICA DO MODAL DE PESQUISA GENÉRICA
        // --------------------------------------------------
        private async Task AbrirPesquisa(TipoPesquisa tipo)
        {
            // The search kind is recorded before the switch, so the selection callback can
            // interpret whatever the modal returns.
            pesquisaAtual = tipo;
            switch (tipo)
            {
                case TipoPesquisa.Titularidade:
                    itensPesquisa = listaTitularidades;
                    tituloModalPesquisa = "Titularidades";
                    break;
                case TipoPesquisa.CentroCusto:
                    itensPesquisa = listaCentrosCusto;
                    tituloModalPesquisa = "Centro de Custo";
                    break;
                case TipoPesquisa.Documento:
                    itensPesquisa = listaDocumentos;
                    tituloModalPesquisa = "Documentos";
                    break;
                case TipoPesquisa.PlanoFinanceiro:
                    itensPesquisa = listaPlanos;
                    tituloModalPesquisa = "Plano Financeiro";
                    break;
                case TipoPesquisa.ContaBanco:
                    // Account lookups require both the selected entity and its id. Returning here
                    // leaves the modal closed.
                    if (titularidadeSelecionada == null || !filtro.TitularidadeId.HasValue)
                    {
                        Snackbar.Add("Selecione primeiro a Titularidade para filtrar as contas.", Severity.Warning);
                        return;
                    }
                    // Bank accounts are fetched on every opening, limited to active accounts of
                    // the chosen titularidade.
                    var bancos = await ContaBancoService.BuscarAtivosPorTitularidadeAsync(filtro.TitularidadeId.Value);
                    itensPesquisa = bancos;
                    tituloModalPesquisa = "Contas Bancárias";
                    break;
                case TipoPesquisa.ContaCaixa:
                    if (titularidadeSelecionada == null || !filtro.TitularidadeId.HasValue)
                    {
                        Snackbar.Add("Selecione primeiro a Titularidade para filtrar as contas.", Severity.Warning);
                        return;
                    }
                    // Cash accounts follow the same rule: fetched each time for the current
                    // titularidade.
                    var caixas = await ContaCaixaService.BuscarAtivosPorTitularidadeAsync(filtro.TitularidadeId.Value);
                    itensPesquisa = caixas;
                    tituloModalPesquisa = "Contas Caixa";
                    break;
            }
            // Reached only when the list and title have been set, or when the kind is one the
            // switch does not handle.
            exibirModalPesquisa = true;
        }

        private void FecharModalPesquisa()
        {
            exibirModalPesquisa = false;
        }

        /// <summary>
        /// A branch applies only when both the current search kind and the runtime type of the
        /// object match. Any other combination leaves state unchanged. The modal is not closed
        /// here.
        /// </summary>
        private void ReceberSelecaoModal(object selecionado)
        {
            if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade tit)
            {
                // Choosing the same titularidade again keeps the chosen accounts and the loaded
                // statement.
                if (filtro.TitularidadeId != tit.Id)
                {
                    contaBancoSelecionada = null;
                    filtro.ContaBancoId = null;
                    contaCaixaSelecionada = null;
                    filtro.ContaCaixaId = null;
                    resultado = null;
                }
                titularidadeSelecionada = tit;
                filtro.TitularidadeId = tit.Id;
            }
            else if (pesquisaAtual == TipoPesquisa.CentroCusto && selecionado is CentroCusto ccus)
            {
                centroCustoSelecionado = ccus;
                filtro.CentroCustoId = ccus.Id;
            }
            else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento doc)
            {
                documentoSelecionado = doc;
                filtro.DocumentoId = doc.Id;
            }
            else if (pesquisaAtual == TipoPesquisa.PlanoFinanceiro && selecionado is PlanoFinanceiro pf)
            {
                planoSelecionado = pf;
                filtro.PlanoFinanceiroId = pf.Id;
            }
            else if (pesquisaAtual == TipoPesquisa.ContaBanco && selecionado is ContaBanco cb)
            {
                // Bank and cash accounts are mutually exclusive: picking one clears the other, and
                // the statement is dropped so it must be queried again.
                contaBancoSelecionada = cb;
                filtro.ContaBancoId = cb.Id;
                contaCaixaSelecionada = null;
                filtro.ContaCaixaId = null;
                resultado = null;
            }
            else if (pesquisaAtual == TipoPesquisa.ContaCaixa && selecionado is ContaCaixa cc)
            {
                // Mirror of the bank branch for a cash account.
                contaCaixaSelecionada = cc;
                filtro.ContaCaixaId = cc.Id;
                contaBancoSelecionada = null;
                filtro.ContaBancoId = null;
                resultado = null;
            }
        }

        /// <summary>
        /// Accounts use their account number as the code column; an unknown type yields an empty
        /// string.
        /// </summary>
        private string GetCodigoItem(object obj)
        {
            if (obj is Titularidade t) return t.Codigo;
            if (obj is CentroCusto cc) return cc.Codigo;
            if (obj is Documento doc) return doc.Codigo;
            if (obj is PlanoFinanceiro pf) return pf.Codigo;
            if (obj is ContaBanco cb) return cb.NumeroConta;
            if (obj is ContaCaixa cc2) return cc2.NumeroConta;
            return "";
        }

        /// <summary>
        /// Description column: a name for most types, `Descricao` for plans, and the agency name
        /// for bank accounts.
        /// </summary>
        private string GetDescricaoItem(object obj)
        {
            if (obj is Titularidade t) return t.Nome;
            if (obj is CentroCusto cc) return cc.Nome;
            if (obj is Documento doc) return doc.Nome;
            if (obj is PlanoFinanceiro pf) return pf.Descricao;
            if (obj is ContaBanco cb) return cb.NomeAgencia;
            if (obj is ContaCaixa cc2) return cc2.NomeConta;
            return "";
        }
    }
}
