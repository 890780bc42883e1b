/*
 * Routable Blazor page that lists payable titles using a filter, edits a single title with its
 * retentions and two kinds of allocation, and edits the instalments of a saved title. A single
 * component switches among these three views through visaoAtual. Every action works on the shared
 * tituloAtual, which holds the title in focus. One search modal serves both the filter bar and the
 * form: AbrirPesquisa loads a domain list and records the row in focus. ReceberSelecaoModal then
 * writes the chosen item to the filter or to that row, depending on the current view. Saving
 * checks that both allocations add up to the gross value before the service is called.
 */
using Horizon.Application.Services.ContasPagar;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.ContasPagar
{
    [Route("/contaspagar")]
    public partial class ContasPagarPage : ComponentBase
    {
        // Injeções de dependência
        [Inject] private IDialogService DialogService { get; set; } = null!;
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private CentroCustoService CentroCustoService { get; set; } = null!;
        [Inject] private DocumentoService DocumentoService { get; set; } = null!;
        [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = null!;
        [Inject] private TitularidadeService TitularidadeService { get; set; } = null!;
        [Inject] private CredorService CredorService { get; set; } = null!;
        [Inject] private ContasPagarService ContasPagarService { get; set; } = null!;

        /// <summary>
        /// Filter state for the list view: the Nome* properties are only for display, and
        /// PesquisarAsync sends only the ids, numbers and dates to the service.
        /// </summary>
        private FiltroContasPagar filtro = new();
        /// <summary>
        /// Set to true by Editar when any instalment of the title is already paid.
        /// AbrirFormularioNovo clears it, so new titles are never locked.
        /// </summary>
        private bool _bloquearCamposChave = false;
        /// <summary>
        /// Set to true only when the hard lock is off and some instalment already has an
        /// incremental surcharge or discount, so at most one of these two flags is true at a time.
        /// </summary>
        private bool _bloqueioPorVazamento = false;
        /// <summary>
        /// Selects which of the three views is shown, and ReceberSelecaoModal reads it to decide
        /// whether a modal choice fills the filter or the form.
        /// </summary>
        private VisaoAtiva visaoAtual = VisaoAtiva.Consulta;

        /// <summary>
        /// Stays null until the first PesquisarAsync finishes, which lets the list view tell "not
        /// loaded yet" apart from an empty result.
        /// </summary>
        private List<TituloPagar>? Titulos;

        private TituloPagar tituloAtual = new();
        /// <summary>
        /// Filled only by AbrirVisaoParcelas and sent back whole by SalvarParcelasEditadas; the
        /// Cadastro view does not use it.
        /// </summary>
        private List<ParcelaTituloPagar> parcelasAtuais = new();
        // Variáveis para o Modal de Consulta Genérica
        private bool exibirModalPesquisa = false;
        /// <summary>
        /// Tells ReceberSelecaoModal which entity type and which target the next modal choice
        /// belongs to.
        /// </summary>
        private TipoPesquisa pesquisaAtual;
        /// <summary>
        /// Non-generic because it holds any of the five domain lists; GetCodigoItem and
        /// GetDescricaoItem turn its items into display text.
        /// </summary>
        private System.Collections.IEnumerable itensPesquisa = null!;
        private string tituloModalPesquisa = "";

        // Listas de Domínio para preencher os formulários
        private List<Credor> listaCredores = null!;
        /// <summary>
        /// These lookup lists stay null until OnInitializedAsync has finished, so AbrirPesquisa
        /// depends on that load having completed.
        /// </summary>
        private List<Titularidade> listaTitularidades = null!;
        private List<Documento> listaDocumentos = null!;
        private List<PlanoFinanceiro> listaPlanos = null!;
        private List<CentroCusto> listaCentrosCusto = null!;

        // Guarda a referência da linha sendo editada durante a pesquisa genérica
        private RetencaoTituloPagar? retencaoEmFoco;
        private RateioPlanoPagar? rateioEmFoco;
        private RateioCentroCustoPagar? rateioCCEmFoco;

        /// <summary>
        /// Both values are recomputed on every render. Example: with a net value of 900.00 and
        /// instalments of 300.00, 300.00 and 299.99, the sum is 899.99 and the difference is 0.01.
        /// </summary>
        private decimal SomaParcelasAtuais => parcelasAtuais.Sum(p => p.ValorParcela);
        private decimal DiferencaParcelas => Math.Round(tituloAtual.ValorLiquido - SomaParcelasAtuais, 2);

        protected override async Task OnInitializedAsync()
        {
            // The title list is loaded first, so results can appear before the lookup lists are
            // fetched one after another.
            await PesquisarAsync();
            listaCredores = await CredorService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
            listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");

            // Carrega apenas planos que comecem com "2" (Despesas) para contas a pagar
            var todosPlanos = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", "A", "Ativos");
            // The filter runs in memory over everything the service returned, and both plan-based
            // searches (retention and allocation) read from this narrowed list.
            listaPlanos = todosPlanos.Where(p => p.Codigo.StartsWith("2")).ToList();
        }

        // ==========================================================
        // MÉTODOS DE CONSULTA E FILTROS
        // ==========================================================
        private async Task PesquisarAsync()
        {
            // Rebuilds the whole list from the current filter; every caller that changes data
            // calls this afterwards to show the new state.
            Titulos = await ContasPagarService.ObterAsync(
                filtro.CredorId,
                filtro.DocumentoId,
                filtro.NumeroDocumento,
                filtro.TitularidadeId,
                filtro.NumeroTitulo,
                filtro.DataEmissaoInicio,
                filtro.DataEmissaoFim
            );
        }

        private async Task LimparTodosFiltros()
        {
            // Replacing the object clears every key, name, number and date at once before the list
            // is searched again.
            filtro = new FiltroContasPagar();
            await PesquisarAsync();
        }

        /// <summary>
        /// Only switches the view and resets the title in focus; it does not query the list again,
        /// so callers that need fresh data call PesquisarAsync themselves.
        /// </summary>
        private async void VoltarConsulta()
        {
            visaoAtual = VisaoAtiva.Consulta;
            tituloAtual = new TituloPagar();
        }

        /// <summary>
        /// Unlike VoltarConsulta, this reloads the list, so the grid shows the stored data after
        /// leaving the form.
        /// </summary>
        private async Task CancelarAsync()
        {
            visaoAtual = VisaoAtiva.Consulta;
            tituloAtual = new TituloPagar();
            await PesquisarAsync();
        }

        // ==========================================================
        // MÉTODOS DE CADASTRO E EDIÇÃO DE TÍTULO E PARCELAS
        // ==========================================================
        private async Task AbrirFormularioNovo()
        {
            tituloAtual = new TituloPagar();
            // The next code is requested from the service when the form opens, before any other
            // field is filled.
            tituloAtual.Codigo = await ContasPagarService.GerarProximoCodigoAsync();
            _bloquearCamposChave = false;
            _bloqueioPorVazamento = false;
            visaoAtual = VisaoAtiva.Cadastro;
        }

        private async Task Editar(TituloPagar titulo)
        {
            // Missing collections are replaced with empty lists so that the later Any/Sum/Add
            // calls in validation, totals and the add/remove helpers have a list to work on.
            tituloAtual = titulo;

            if (tituloAtual.Retencoes == null) tituloAtual.Retencoes = new List<RetencaoTituloPagar>();
            if (tituloAtual.RateiosPlanos == null) tituloAtual.RateiosPlanos = new List<RateioPlanoPagar>();
            if (tituloAtual.RateiosCentrosCusto == null) tituloAtual.RateiosCentrosCusto = new List<RateioCentroCustoPagar>();

            // --- LÓGICA DE BLOQUEIO ---
            var parcelas = await ContasPagarService.ObterParcelasPorTituloAsync(titulo.Id);

            // 1. Bloqueio Duro: Se tem parcela paga, bloqueia tudo (independente de acréscimo/desconto)
            _bloquearCamposChave = parcelas.Any(p => p.Quitada);

            // 2. Bloqueio Mole: Se não tem pagamento, mas já tem acréscimo/desconto, bloqueia os itens de estrutura
            _bloqueioPorVazamento = false;
            // The soft lock is checked only when the hard lock is off; a title with a paid
            // instalment therefore shows only the hard lock, even if it also has surcharges.
            if (!_bloquearCamposChave)
            {
                _bloqueioPorVazamento = parcelas.Any(p => p.ValorAcrescimoIncremental > 0 || p.ValorDescontoIncremental > 0);
            }
            // -------------------------------

            RecalcularTotais();
            // Totals are recomputed from the retentions before the form opens, so the discount,
            // retention and net values shown match the loaded rows.
            visaoAtual = VisaoAtiva.Cadastro;
        }

        // ==========================================================
        // GESTÃO DE PARCELAS
        // ==========================================================
        private async Task AbrirVisaoParcelas(TituloPagar titulo)
        {
            tituloAtual = titulo;
            // Busca as parcelas atualizadas do banco de dados
            parcelasAtuais = await ContasPagarService.ObterParcelasPorTituloAsync(titulo.Id);
            // The instalments are fetched again on every opening, so unsaved changes from an
            // earlier visit to this view are dropped.
            visaoAtual = VisaoAtiva.Parcelas;
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure with a single error
        /// message. The title is saved only if every check passes.
        /// </summary>
        private async Task SalvarAsync()
        {
            // 1. Validações básicas de campos únicos
            if (tituloAtual.CredorId == 0 || tituloAtual.TitularidadeId == 0 || tituloAtual.DocumentoId == 0)
            {
                Snackbar.Add("Selecione o Documento, Credor e Titularidade obrigatórios.", Severity.Error);
                return;
            }

            // A value of 0 stands for "no plan chosen": new rows are added without a key and get
            // one only through the search modal.
            if (tituloAtual.Retencoes.Any(r => r.PlanoFinanceiroId == 0))
            {
                Snackbar.Add("Selecione o Plano Financeiro para todas as Retenções.", Severity.Error);
                return;
            }

            // 2. Validação do Rateio de Plano
            if (tituloAtual.RateiosPlanos.Any(r => r.PlanoFinanceiroId == 0))
            {
                Snackbar.Add("Selecione o Plano Financeiro para todos os Rateios.", Severity.Error);
                return;
            }

            // This checks that the plan allocation is not empty. The checks before it only ensure
            // that each existing row has a plan.
            if (!tituloAtual.RateiosPlanos.Any())
            {
                Snackbar.Add("É obrigatório informar ao menos um Plano Financeiro (Rateio).", Severity.Error);
                return;
            }

            decimal somaRateioPlano = tituloAtual.RateiosPlanos.Sum(r => r.Valor);
            // A difference of up to 0.05 is accepted to allow for rounding. Example: with a gross
            // value of 100.00, an allocation total of 99.96 passes (difference 0.04), while 99.94
            // is rejected (difference 0.06).
            if (Math.Abs(somaRateioPlano - tituloAtual.ValorBruto) > 0.05m)
            {
                Snackbar.Add($"A soma do rateio ({somaRateioPlano:C2}) deve ser igual ao Valor Bruto ({tituloAtual.ValorBruto:C2}).", Severity.Error);
                return;
            }

            // 3. Validação do Rateio de Centro de Custo
            if (tituloAtual.RateiosCentrosCusto.Any(r => r.CentroCustoId == 0))
            {
                Snackbar.Add("Selecione o Centro de Custo para todos os itens do rateio.", Severity.Error);
                return;
            }

            if (!tituloAtual.RateiosCentrosCusto.Any())
            {
                Snackbar.Add("É obrigatório informar ao menos um Centro de Custo no rateio.", Severity.Error);
                return;
            }

            decimal somaRateioCC = tituloAtual.RateiosCentrosCusto.Sum(r => r.Valor);
            // The cost-centre allocation is checked against the same gross value and the same 0.05
            // tolerance as the plan allocation, not against the net value.
            if (Math.Abs(somaRateioCC - tituloAtual.ValorBruto) > 0.05m)
            {
                Snackbar.Add($"A soma do rateio de Centro de Custo ({somaRateioCC:C2}) deve ser igual ao Valor Bruto ({tituloAtual.ValorBruto:C2}).", Severity.Error);
                return;
            }

            // Captured before the save call, so the success message reflects whether the title was
            // new when the user clicked save.
            bool novo = tituloAtual.Id == 0;
            await ContasPagarService.SalvarComParcelasAsync(tituloAtual);
            await PesquisarAsync();
            Snackbar.Add(novo ? "Título criado e parcelas geradas!" : "Título atualizado!", Severity.Success);
            VoltarConsulta();
        }
        private async Task SalvarParcelasEditadas()
        {
            try
            {
                // On failure the parcel view stays open with the exception message, so the edited
                // instalments are not lost. On success the view switches back without searching
                // the list again.
                await ContasPagarService.SalvarParcelasIndividualmenteAsync(tituloAtual.Id, parcelasAtuais);
                Snackbar.Add("Vencimentos e valores das parcelas atualizados!", Severity.Success);
                VoltarConsulta();
            }
            catch (Exception ex)
            {
                Snackbar.Add(ex.Message, Severity.Error);
            }
        }

        // ==========================================================
        // AUXILIARES DE FORMULÁRIO (RETENÇÕES, RATEIOS E CÁLCULOS)
        // ==========================================================
        private void RecalcularTotais()
        {
            // The type match is an exact, case-sensitive comparison, so retentions with any other
            // type count towards neither total. Example: gross 1000, one "Desconto" of 50 and one
            // "Imposto" of 15 give a net value of 935.
            tituloAtual.ValorDescontos = tituloAtual.Retencoes.Where(r => r.Tipo == "Desconto").Sum(r => r.Valor);
            tituloAtual.ValorRetencoes = tituloAtual.Retencoes.Where(r => r.Tipo == "Imposto").Sum(r => r.Valor);
            tituloAtual.ValorLiquido = tituloAtual.ValorBruto - tituloAtual.ValorDescontos - tituloAtual.ValorRetencoes;
        }

        private void AdicionarRetencao() => tituloAtual.Retencoes.Add(new RetencaoTituloPagar());
        /// <summary>
        /// Removing a retention recomputes the totals right away. Adding one does not, because a
        /// new row has no value yet.
        /// </summary>
        private void RemoverRetencao(RetencaoTituloPagar r) { tituloAtual.Retencoes.Remove(r); RecalcularTotais(); }

        private void AdicionarRateio() => tituloAtual.RateiosPlanos.Add(new RateioPlanoPagar());
        private void RemoverRateio(RateioPlanoPagar r) => tituloAtual.RateiosPlanos.Remove(r);

        private void AdicionarRateioCC() => tituloAtual.RateiosCentrosCusto.Add(new RateioCentroCustoPagar());
        private void RemoverRateioCC(RateioCentroCustoPagar r) => tituloAtual.RateiosCentrosCusto.Remove(r);

        private void CalcularRateioPorPercentual(RateioPlanoPagar r)
        {
            // Example: with a gross value of 1000.00 and 12.5 percent, the row value becomes
            // 125.00, rounded to two decimals.
            r.Valor = Math.Round(tituloAtual.ValorBruto * r.Percentual / 100, 2);
        }

        private void CalcularRateioPorValor(RateioPlanoPagar r)
        {
            // The guard prevents a decimal division by zero: with a gross value of 0 the
            // percentage is left as it was. Example: a value of 250 out of 1000 gives 25.00
            // percent.
            if (tituloAtual.ValorBruto > 0)
                r.Percentual = Math.Round((r.Valor / tituloAtual.ValorBruto) * 100, 2);
        }

        /// <summary>
        /// Same formula as the plan allocation, applied to a cost-centre row.
        /// </summary>
        private void CalcularRateioCCPorPercentual(RateioCentroCustoPagar r) => r.Valor = Math.Round(tituloAtual.ValorBruto * r.Percentual / 100, 2);
        private void CalcularRateioCCPorValor(RateioCentroCustoPagar r)
        {
            if (tituloAtual.ValorBruto > 0) r.Percentual = Math.Round((r.Valor / tituloAtual.ValorBruto) * 100, 2);
        }

        // ==========================================================
        // CONSULTA GENÉRICA E SELEÇÃO DE CHAVES
        // ==========================================================
        // Aceita as linhas em foco
        private void AbrirPesquisa(
            TipoPesquisa tipo,
            RetencaoTituloPagar? ret = null,
            RateioPlanoPagar? rat = null,
            RateioCentroCustoPagar? ratCC = null)
        {
            // All three focus references are overwritten on each call, so a row left over from an
            // earlier search cannot receive this selection.
            pesquisaAtual = tipo;
            this.retencaoEmFoco = ret;
            this.rateioEmFoco = rat;
            this.rateioCCEmFoco = ratCC;

            switch (tipo)
            {
                case TipoPesquisa.Credor:
                    itensPesquisa = listaCredores;
                    tituloModalPesquisa = "Credores";
                    break;
                case TipoPesquisa.Titularidade:
                    itensPesquisa = listaTitularidades;
                    tituloModalPesquisa = "Titularidades";
                    break;
                case TipoPesquisa.Documento:
                    itensPesquisa = listaDocumentos;
                    tituloModalPesquisa = "Documentos";
                    break;
                case TipoPesquisa.CentroCustoRateio:
                    itensPesquisa = listaCentrosCusto;
                    tituloModalPesquisa = "Centro de Custo";
                    break;
                // Both the retention-plan and allocation-plan searches fall into this branch and
                // share the filtered plan list; the title stays the same for both.
                default:
                    itensPesquisa = listaPlanos;
                    tituloModalPesquisa = "Plano Financeiro";
                    break;
            }

            exibirModalPesquisa = true;
        }

        private void FecharModalPesquisa()
        {
            exibirModalPesquisa = false;
        }

        /// <summary>
        /// Clears only the key and its display name; the list is not searched again, and types
        /// other than these three have no effect.
        /// </summary>
        private void LimparFiltro(TipoPesquisa tipo)
        {
            if (tipo == TipoPesquisa.Credor) { filtro.CredorId = null; filtro.NomeCredor = ""; }
            else if (tipo == TipoPesquisa.Documento) { filtro.DocumentoId = null; filtro.NomeDocumento = ""; }
            else if (tipo == TipoPesquisa.Titularidade) { filtro.TitularidadeId = null; filtro.NomeTitularidade = ""; }
        }

        // Recebe o item selecionado e linka à tela
        private void ReceberSelecaoModal(object selecionado)
        {
            // -- LÓGICA PARA A TELA DE CONSULTA/FILTRO --
            if (visaoAtual == VisaoAtiva.Consulta)
            {
                // In the list view only the three filter keys can be set; plan and cost-centre
                // choices are ignored here.
                if (pesquisaAtual == TipoPesquisa.Credor && selecionado is Credor c) { filtro.CredorId = c.Id; filtro.NomeCredor = c.Nome; }
                else if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade t) { filtro.TitularidadeId = t.Id; filtro.NomeTitularidade = t.Nome; }
                else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento d) { filtro.DocumentoId = d.Id; filtro.NomeDocumento = d.Nome; }
            }
            // -- LÓGICA PARA A TELA DE CADASTRO/EDIÇÃO --
            else if (visaoAtual == VisaoAtiva.Cadastro)
            {
                // Both the id and the navigation object are set, so the form can show the chosen
                // name without another lookup. The plan and cost-centre branches also require the
                // matching row in focus.
                if (pesquisaAtual == TipoPesquisa.Credor && selecionado is Credor c) { tituloAtual.CredorId = c.Id; tituloAtual.Credor = c; }
                else if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade t) { tituloAtual.TitularidadeId = t.Id; tituloAtual.Titularidade = t; }
                else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento d) { tituloAtual.DocumentoId = d.Id; tituloAtual.Documento = d; }
                else if (pesquisaAtual == TipoPesquisa.PlanoRetencao && selecionado is PlanoFinanceiro p && retencaoEmFoco != null) { retencaoEmFoco.PlanoFinanceiroId = p.Id; retencaoEmFoco.PlanoFinanceiro = p; }
                else if (pesquisaAtual == TipoPesquisa.PlanoRateio && selecionado is PlanoFinanceiro pr && rateioEmFoco != null) { rateioEmFoco.PlanoFinanceiroId = pr.Id; rateioEmFoco.PlanoFinanceiro = pr; }
                else if (pesquisaAtual == TipoPesquisa.CentroCustoRateio && selecionado is CentroCusto cc && rateioCCEmFoco != null) { rateioCCEmFoco.CentroCustoId = cc.Id; rateioCCEmFoco.CentroCusto = cc; }
            }
        }

        /// <summary>
        /// Supplies the code column of the generic search grid; any object that is not one of the
        /// five domain types gets an empty string.
        /// </summary>
        private string GetCodigoItem(object obj)
        {
            if (obj is Credor c) return c.Codigo;
            if (obj is Titularidade t) return t.Codigo;
            if (obj is Documento d) return d.Codigo;
            if (obj is PlanoFinanceiro p) return p.Codigo;
            if (obj is CentroCusto cc) return cc.Codigo;
            return "";
        }

        /// <summary>
        /// Supplies the description column; plans expose Descricao while the other types expose
        /// Nome.
        /// </summary>
        private string GetDescricaoItem(object obj)
        {
            if (obj is Credor c) return c.Nome;
            if (obj is Titularidade t) return t.Nome;
            if (obj is Documento d) return d.Nome;
            if (obj is PlanoFinanceiro p) return p.Descricao;
            if (obj is CentroCusto cc) return cc.Nome;
            return "";
        }
        private async Task PrepararExclusaoAsync(TituloPagar t)
        {
            // The dialog returns a nullable bool, and only an explicit true continues, so closing
            // the dialog counts as a cancel.
            bool? confirm = await DialogService.ShowMessageBoxAsync(
                "Confirmar Exclusão",
                $"Tem certeza que deseja excluir permanentemente o Título {t.Codigo}?\nTodas as parcelas, rateios e retenções vinculados serão apagados permanentemente.",
                yesText: "Sim, Excluir", cancelText: "Cancelar"
            );

            if (confirm == true)
            {
                try
                {
                    // If the removal fails, the error is shown and the list is not searched again,
                    // so the grid stays as it was.
                    await ContasPagarService.RemoverAsync(t.Id);
                    await PesquisarAsync();
                    Snackbar.Add("Título excluído com sucesso!", Severity.Success);
                }
                catch (Exception ex)
                {
                    Snackbar.Add($"Erro ao excluir: {ex.Message}", Severity.Error);
                }
            }
        }

        // ==========================================================
        // 🔥 CLASSES E ENUMS AUXILIARES
        // ==========================================================
        public class FiltroContasPagar
        {
            /// <summary>
            /// These ids are nullable, with null meaning "no filter on this key"; LimparFiltro sets
            /// them back to null.
            /// </summary>
            public int? CredorId { get; set; }
            public string NomeCredor { get; set; } = string.Empty;
            public int? DocumentoId { get; set; }
            public string NomeDocumento { get; set; } = string.Empty;
            public string NumeroDocumento { get; set; } = string.Empty;
            public int? TitularidadeId { get; set; }
            public string NomeTitularidade { get; set; } = string.Empty;
            public string NumeroTitulo { get; set; } = string.Empty;
            public DateTime? DataEmissaoInicio { get; set; }
            public DateTime? DataEmissaoFim { get; set; }
        }

        /// <summary>
        /// Consulta is the list view, Cadastro the title form, and Parcelas the instalment editor.
        /// </summary>
        private enum VisaoAtiva { Consulta, Cadastro, Parcelas }
        /// <summary>
        /// The three plan and cost-centre members are for form rows and need the matching row
        /// reference passed to AbrirPesquisa.
        /// </summary>
        private enum TipoPesquisa { Credor, Titularidade, Documento, PlanoRetencao, PlanoRateio, CentroCustoRateio }
    }
}
