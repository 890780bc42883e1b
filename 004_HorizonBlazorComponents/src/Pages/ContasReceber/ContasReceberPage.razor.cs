/*
 * Serves the /contasreceber page, a receivables screen that switches among three views held in
 * visaoAtual: a filtered list of titles, a form for one title with its retentions and two kinds of
 * allocation, and an editor for that title's instalments. All views read and write shared fields,
 * chiefly filtro, tituloAtual and parcelasAtuais, and each action awaits ContasReceberService
 * before changing the view. A single lookup modal serves the whole page: AbrirPesquisa records
 * which kind of item and which row is being chosen, and ReceberSelecaoModal writes the picked item
 * back. Markup is built in code through BuildRenderTree and small helpers that wrap their output
 * in sequence regions.
 */
using System.Globalization;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Application.Services.Essenciais;
using Horizon.Application.Services.ContasReceber;
using Horizon.Domain.Entities.ContasReceber;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.ContasReceber
{
    /// <summary>
    /// The whole UI of this routed component comes from the BuildRenderTree override below.
    /// </summary>
    [Route("/contasreceber")]
    public class ContasReceberPage : ComponentBase
    {
        /// <summary>
        /// The dialog service drives the delete confirmation in PrepararExclusaoAsync. The snackbar
        /// carries every check message raised by SalvarAsync and each success or error notice.
        /// </summary>
        [Inject] private IDialogService DialogService { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;

        /// <summary>
        /// These five services are used only in OnInitializedAsync, to fill the lookup lists the
        /// modal shows. The page does not reload those lists afterwards.
        /// </summary>
        [Inject] private CentroCustoService CentroCustoService { get; set; } = default!;
        [Inject] private DocumentoService DocumentoService { get; set; } = default!;
        [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = default!;
        [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
        [Inject] private ClienteService ClienteService { get; set; } = default!;

        /// <summary>
        /// All reads and writes of titles and instalments go through this service: search, next
        /// code, loading instalments, saving with instalments, saving instalments one by one, and
        /// delete.
        /// </summary>
        [Inject] private ContasReceberService ContasReceberService { get; set; } = default!;

        /// <summary>
        /// Selects which body BuildRenderTree draws. The lookup modal is drawn in every view.
        /// </summary>
        private enum VisaoAtiva { Consulta, Cadastro, Parcelas }
        private VisaoAtiva visaoAtual = VisaoAtiva.Consulta;

        /// <summary>
        /// Holds the list filter. The Id fields go to the service query, while the Nome fields only
        /// feed the read-only lookup boxes. For that reason ReceberSelecaoModal and LimparFiltro
        /// set and clear them together.
        /// </summary>
        public class FiltroContasReceber
        {
            public int? ClienteId { get; set; }
            public string NomeCliente { get; set; } = string.Empty;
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
        /// Replaced wholesale by LimparTodosFiltros. The filter EditForm takes this field as its
        /// Model on each render, so it picks up the new instance.
        /// </summary>
        private FiltroContasReceber filtro = new();

        /// <summary>
        /// Set by Editar when any instalment is already paid (Quitada). It disables the key fields
        /// (document, number, client, titularidade) as well as the structure fields.
        /// </summary>
        private bool _bloquearCamposChave = false;
        /// <summary>
        /// Evaluated only when _bloquearCamposChave is false, so at most one of the two lock alerts
        /// shows in RenderCadastro.
        /// </summary>
        private bool _bloqueioPorVazamento = false; // Trava a estrutura do título quando há ajustes nas parcelas

        /// <summary>
        /// Stays null until the first search returns. While it is null the table shows its loading
        /// state.
        /// </summary>
        private List<TituloReceber>? Titulos;
        /// <summary>
        /// The title being created, edited or viewed in the instalment editor. Editar and
        /// AbrirVisaoParcelas assign the row passed in, and the form binds straight to this object.
        /// </summary>
        private TituloReceber tituloAtual = new();
        /// <summary>
        /// Filled only by AbrirVisaoParcelas. The instalment editor binds each row's date and value
        /// to these objects, and SalvarParcelasEditadas sends the list as it stands.
        /// </summary>
        private List<ParcelaTituloReceber> parcelasAtuais = new();

        /// <summary>
        /// Passed to the modal as Exibindo. AbrirPesquisa sets it, and FecharModalPesquisa clears
        /// it when the modal reports it closed.
        /// </summary>
        private bool exibirModalPesquisa = false;

        /// <summary>
        /// PlanoRetencao and PlanoRateio both show listaPlanos. They differ only in which focused
        /// row ReceberSelecaoModal writes to.
        /// </summary>
        private enum TipoPesquisa { Cliente, Titularidade, Documento, PlanoRetencao, PlanoRateio, CentroCustoRateio }
        private TipoPesquisa pesquisaAtual;
        /// <summary>
        /// Kept non-generic because it may point at any of the five lookup lists. GetCodigoItem and
        /// GetDescricaoItem pick the fields to show by runtime type.
        /// </summary>
        private System.Collections.IEnumerable? itensPesquisa;
        private string tituloModalPesquisa = "";

        /// <summary>
        /// Each list is loaded once at start with the services' 'Ativos' argument. A list stays
        /// null until OnInitializedAsync gets past its await, so a lookup opened before then gets a
        /// null list.
        /// </summary>
        private List<Cliente>? listaClientes;
        private List<Titularidade>? listaTitularidades;
        private List<Documento>? listaDocumentos;
        private List<PlanoFinanceiro>? listaPlanos;
        private List<CentroCusto>? listaCentrosCusto;

        /// <summary>
        /// The row a plan or cost-centre lookup was opened from. AbrirPesquisa overwrites all three
        /// on every call, so at most the one matching pesquisaAtual is non-null.
        /// </summary>
        private RetencaoTituloReceber? retencaoEmFoco;
        private RateioPlanoReceber? rateioEmFoco;
        private RateioCentroCustoReceber? rateioCCEmFoco;

        /// <summary>
        /// Recomputed from parcelasAtuais on every read, so an edited instalment value shows up on
        /// the next render.
        /// </summary>
        private decimal SomaParcelasAtuais => parcelasAtuais.Sum(p => p.ValorParcela);
        /// <summary>
        /// Rounded to two places so leftover fractions of a cent do not count. For example,
        /// ValorLiquido 1000.00 against three instalments of 333.33 gives 0.01, which turns the
        /// alert into an error and disables the confirm button.
        /// </summary>
        private decimal DiferencaParcelas => Math.Round(tituloAtual.ValorLiquido - SomaParcelasAtuais, 2);

        /// <summary>
        /// True under either lock. The dates, gross value, instalment count and every retention
        /// control use it, while the key lookup fields check _bloquearCamposChave alone.
        /// </summary>
        private bool EstruturaBloqueada => _bloquearCamposChave || _bloqueioPorVazamento;

        /// <summary>
        /// Runs the title search first so the table fills, then loads the lookup lists one after
        /// another. Each list is awaited in turn, so a failure in one stops the lists after it from
        /// loading.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await PesquisarAsync();

            listaClientes = await ClienteService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
            listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");

            // Filtra apenas contas analíticas começando com "1"
            var planos = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", "A", "Ativos");
            // The result is the single list behind both plan lookup kinds, the one for retentions
            // and the one for allocations.
            listaPlanos = planos.Where(p => p.Codigo.StartsWith("1")).ToList();
        }

        /// <summary>
        /// Sends every filter field to the service, nulls included, and replaces Titulos with the
        /// result. It runs again after a title save, a delete, a cancel and a filter reset, so the
        /// grid is read back from the service each time.
        /// </summary>
        private async Task PesquisarAsync()
        {
            Titulos = await ContasReceberService.ObterAsync(
                filtro.ClienteId, filtro.DocumentoId, filtro.NumeroDocumento,
                filtro.TitularidadeId, filtro.NumeroTitulo,
                filtro.DataEmissaoInicio, filtro.DataEmissaoFim
            );
        }

        /// <summary>
        /// A fresh filter object clears every field at once, setting the Ids to null and the texts
        /// to empty, before the search runs again.
        /// </summary>
        private async Task LimparTodosFiltros()
        {
            filtro = new FiltroContasReceber();
            await PesquisarAsync();
        }

        /// <summary>
        /// Returns to the list without searching again, so Titulos keeps its current contents. It
        /// is called after a title save (which has already searched), after instalment edits and by
        /// the Voltar button.
        /// </summary>
        private void VoltarConsulta()
        {
            visaoAtual = VisaoAtiva.Consulta;
            tituloAtual = new TituloReceber();
        }

        /// <summary>
        /// Unlike VoltarConsulta, this reloads the list, so the grid is read back from the service
        /// after the user leaves the form without saving.
        /// </summary>
        private async Task CancelarAsync()
        {
            visaoAtual = VisaoAtiva.Consulta;
            tituloAtual = new TituloReceber();
            await PesquisarAsync();
        }

        /// <summary>
        /// Resets both locks before showing the form, since they may still hold values from the
        /// last Editar. The code is fetched from the service before the view changes.
        /// </summary>
        private async Task AbrirFormularioNovo()
        {
            tituloAtual = new TituloReceber();
            _bloquearCamposChave = false;
            _bloqueioPorVazamento = false;
            tituloAtual.Codigo = await ContasReceberService.GerarProximoCodigoAsync();
            visaoAtual = VisaoAtiva.Cadastro;
        }

        /// <summary>
        /// Opens the form on the chosen row. Null collections are replaced with empty lists so the
        /// render methods and SalvarAsync can call Any and Sum on them without checks.
        /// </summary>
        private async Task Editar(TituloReceber titulo)
        {
            tituloAtual = titulo;
            if (tituloAtual.Retencoes == null) tituloAtual.Retencoes = new List<RetencaoTituloReceber>();
            if (tituloAtual.RateiosPlanos == null) tituloAtual.RateiosPlanos = new List<RateioPlanoReceber>();
            if (tituloAtual.RateiosCentrosCusto == null) tituloAtual.RateiosCentrosCusto = new List<RateioCentroCustoReceber>();

            // Instalments are loaded only to decide the locks. They are not stored in
            // parcelasAtuais.
            var pags = await ContasReceberService.ObterParcelasPorTituloAsync(titulo.Id);

            // A single paid instalment is enough to turn on the full lock.
            _bloquearCamposChave = pags.Any(p => p.Quitada);

            // Verifica se alguma parcela tem acréscimo ou desconto gravado para travar as datas da matriz
            _bloqueioPorVazamento = false;
            // Checked only when the full lock is off. For example, a title with no paid
            // instalments but one instalment carrying a 10.00 increment gets the partial lock and
            // its Info alert.
            if (!_bloquearCamposChave)
            {
                _bloqueioPorVazamento = pags.Any(p => p.ValorAcrescimoIncremental > 0 || p.ValorDescontoIncremental > 0);
            }

            // Recomputes discounts, retentions and net value from the loaded retentions, so the
            // totals panel matches them on the first render.
            RecalcularTotais();
            visaoAtual = VisaoAtiva.Cadastro;
        }

        /// <summary>
        /// Loads the current instalments and shows them. No lock is computed here; instead each
        /// paid instalment disables its own row fields.
        /// </summary>
        private async Task AbrirVisaoParcelas(TituloReceber titulo)
        {
            tituloAtual = titulo;
            parcelasAtuais = await ContasReceberService.ObterParcelasPorTituloAsync(titulo.Id);
            visaoAtual = VisaoAtiva.Parcelas;
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure. Each failure shows one
        /// error snackbar and leaves the form open. The title is saved with its instalments only
        /// when every check passes.
        /// </summary>
        private async Task SalvarAsync()
        {
            // A zero Id means no lookup item has been chosen for that field.
            if (tituloAtual.ClienteId == 0 || tituloAtual.TitularidadeId == 0 || tituloAtual.DocumentoId == 0)
            {
                Snackbar.Add("Selecione o Documento, Cliente e Titularidade obrigatórios.", Severity.Error);
                return;
            }

            // The retention list may be empty, but any row present must have a plan.
            if (tituloAtual.Retencoes.Any(r => r.PlanoFinanceiroId == 0))
            {
                Snackbar.Add("Selecione o Plano Financeiro para todas as Retenções.", Severity.Error);
                return;
            }

            if (tituloAtual.RateiosPlanos.Any(r => r.PlanoFinanceiroId == 0))
            {
                Snackbar.Add("Selecione o Plano Financeiro para todos os Rateios.", Severity.Error);
                return;
            }

            // Unlike retentions, plan allocation requires at least one row.
            if (!tituloAtual.RateiosPlanos.Any())
            {
                Snackbar.Add("É obrigatório informar ao menos um Plano Financeiro (Rateio).", Severity.Error);
                return;
            }

            // The allowed gap is 0.05, and it is measured against the gross value, not the net
            // one. For example, ValorBruto 1000.00 with allocations summing 999.96 passes (gap
            // 0.04), while 999.94 fails (gap 0.06).
            var somaRateio = tituloAtual.RateiosPlanos.Sum(r => r.Valor);
            if (Math.Abs(somaRateio - tituloAtual.ValorBruto) > 0.05m)
            {
                Snackbar.Add($"A soma do rateio ({somaRateio:C2}) deve ser igual ao Valor Bruto ({tituloAtual.ValorBruto:C2}).", Severity.Error);
                return;
            }

            // The cost-centre rows follow the same rules as the plan rows: each row needs an item,
            // and at least one row is required.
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

            // Uses the same 0.05 tolerance against ValorBruto, applied on its own. Both allocation
            // sets must therefore cover the gross value separately.
            var somaRateioCC = tituloAtual.RateiosCentrosCusto.Sum(r => r.Valor);
            if (Math.Abs(somaRateioCC - tituloAtual.ValorBruto) > 0.05m)
            {
                Snackbar.Add($"A soma do rateio de Centro de Custo ({somaRateioCC:C2}) deve ser igual ao Valor Bruto ({tituloAtual.ValorBruto:C2}).", Severity.Error);
                return;
            }

            // Read before the save so the success message reflects whether the title had no Id on
            // entry.
            bool novo = tituloAtual.Id == 0;
            await ContasReceberService.SalvarComParcelasAsync(tituloAtual);
            // Refreshes the list before leaving the form, which is why VoltarConsulta does not
            // search again.
            await PesquisarAsync();

            Snackbar.Add(novo ? "Título criado e parcelas geradas!" : "Título atualizado!", Severity.Success);
            VoltarConsulta();
        }

        /// <summary>
        /// Sends the edited instalments for the current title. If anything throws, the exception
        /// message is shown and the view stays on the instalment editor so the values can be
        /// corrected.
        /// </summary>
        private async Task SalvarParcelasEditadas()
        {
            try
            {
                await ContasReceberService.SalvarParcelasIndividualmenteAsync(tituloAtual.Id, parcelasAtuais);
                Snackbar.Add("Vencimentos e valores das parcelas atualizados!", Severity.Success);
                VoltarConsulta();
            }
            catch (Exception ex)
            {
                Snackbar.Add(ex.Message, Severity.Error);
            }
        }

        /// <summary>
        /// Net value is gross minus the two retention subtotals, split by Tipo. For example,
        /// ValorBruto 1000.00 with a 'Desconto' of 50.00 and an 'Imposto' of 15.00 gives 935.00. A
        /// row whose Tipo is neither string counts in neither subtotal.
        /// </summary>
        private void RecalcularTotais()
        {
            tituloAtual.ValorDescontos = tituloAtual.Retencoes.Where(r => r.Tipo == "Desconto").Sum(r => r.Valor);
            tituloAtual.ValorRetencoes = tituloAtual.Retencoes.Where(r => r.Tipo == "Imposto").Sum(r => r.Valor);
            tituloAtual.ValorLiquido = tituloAtual.ValorBruto - tituloAtual.ValorDescontos - tituloAtual.ValorRetencoes;
        }

        /// <summary>
        /// A new retention row is added without recomputing totals. Its value enters the totals
        /// once it is edited, because both the value field and the type select call
        /// RecalcularTotais.
        /// </summary>
        private void AdicionarRetencao() => tituloAtual.Retencoes.Add(new RetencaoTituloReceber());
        /// <summary>
        /// Removing a row does recompute, since the removed row may have carried a value.
        /// </summary>
        private void RemoverRetencao(RetencaoTituloReceber r) { tituloAtual.Retencoes.Remove(r); RecalcularTotais(); }

        private void AdicionarRateio() => tituloAtual.RateiosPlanos.Add(new RateioPlanoReceber());
        private void RemoverRateio(RateioPlanoReceber r) => tituloAtual.RateiosPlanos.Remove(r);

        /// <summary>
        /// Sets the value from a percentage of gross, rounded to two decimals. For example, 12.5%
        /// of 1000.00 gives 125.00.
        /// </summary>
        private void CalcularRateioPorPercentual(RateioPlanoReceber r) => r.Valor = Math.Round((tituloAtual.ValorBruto * r.Percentual) / 100m, 2);
        /// <summary>
        /// Sets the percentage from the value. The step is skipped when gross is zero or below,
        /// which also avoids dividing by zero. For example, 333.33 of 1000.00 gives 33.33%.
        /// </summary>
        private void CalcularRateioPorValor(RateioPlanoReceber r)
        {
            if (tituloAtual.ValorBruto > 0)
                r.Percentual = Math.Round((r.Valor / tituloAtual.ValorBruto) * 100m, 2);
        }

        private void AdicionarRateioCC() => tituloAtual.RateiosCentrosCusto.Add(new RateioCentroCustoReceber());
        private void RemoverRateioCC(RateioCentroCustoReceber r) => tituloAtual.RateiosCentrosCusto.Remove(r);

        /// <summary>
        /// These are the same two formulas as the plan allocation versions, applied to cost-centre
        /// rows. They also leave the percentage unchanged when gross is not above zero.
        /// </summary>
        private void CalcularRateioCCPorPercentual(RateioCentroCustoReceber r) => r.Valor = Math.Round((tituloAtual.ValorBruto * r.Percentual) / 100m, 2);
        private void CalcularRateioCCPorValor(RateioCentroCustoReceber r)
        {
            if (tituloAtual.ValorBruto > 0)
                r.Percentual = Math.Round((r.Valor / tituloAtual.ValorBruto) * 100m, 2);
        }

        /// <summary>
        /// Records the lookup kind and the row it was opened for. It then points the modal at the
        /// matching list and title before showing it.
        /// </summary>
        private void AbrirPesquisa(TipoPesquisa tipo, RetencaoTituloReceber? ret = null, RateioPlanoReceber? rat = null, RateioCentroCustoReceber? ratCC = null)
        {
            pesquisaAtual = tipo;
            retencaoEmFoco = ret;
            rateioEmFoco = rat;
            rateioCCEmFoco = ratCC;

            // PlanoRetencao and PlanoRateio fall through to the last branch and share listaPlanos.
            if (tipo == TipoPesquisa.Cliente) { itensPesquisa = listaClientes; tituloModalPesquisa = "Clientes"; }
            else if (tipo == TipoPesquisa.Titularidade) { itensPesquisa = listaTitularidades; tituloModalPesquisa = "Titularidades"; }
            else if (tipo == TipoPesquisa.Documento) { itensPesquisa = listaDocumentos; tituloModalPesquisa = "Documentos"; }
            else if (tipo == TipoPesquisa.CentroCustoRateio) { itensPesquisa = listaCentrosCusto; tituloModalPesquisa = "Centro de Custo"; }
            else { itensPesquisa = listaPlanos; tituloModalPesquisa = "Plano Financeiro"; }

            exibirModalPesquisa = true;
        }

        private void FecharModalPesquisa() => exibirModalPesquisa = false;

        /// <summary>
        /// Clears both the Id sent to the query and the name shown in the box. The list is not
        /// searched again until the user submits the form.
        /// </summary>
        private void LimparFiltro(TipoPesquisa tipo)
        {
            if (tipo == TipoPesquisa.Cliente) { filtro.ClienteId = null; filtro.NomeCliente = ""; }
            else if (tipo == TipoPesquisa.Documento) { filtro.DocumentoId = null; filtro.NomeDocumento = ""; }
            else if (tipo == TipoPesquisa.Titularidade) { filtro.TitularidadeId = null; filtro.NomeTitularidade = ""; }
        }

        /// <summary>
        /// One modal serves every view, so the current view decides where the choice goes. In
        /// Consulta it fills the filter, in Cadastro it fills the title or the focused row, and in
        /// Parcelas nothing happens. Each branch also checks the runtime type, so an item of the
        /// wrong kind is ignored.
        /// </summary>
        private void ReceberSelecaoModal(object? selecionado)
        {
            if (visaoAtual == VisaoAtiva.Consulta)
            {
                if (pesquisaAtual == TipoPesquisa.Cliente && selecionado is Cliente c) { filtro.ClienteId = c.Id; filtro.NomeCliente = c.Nome; }
                else if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade t) { filtro.TitularidadeId = t.Id; filtro.NomeTitularidade = t.Nome; }
                else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento d) { filtro.DocumentoId = d.Id; filtro.NomeDocumento = d.Nome; }
            }
            else if (visaoAtual == VisaoAtiva.Cadastro)
            {
                // Both the Id and the navigation object are set. SalvarAsync validates the Id,
                // while the form displays the object's name.
                if (pesquisaAtual == TipoPesquisa.Cliente && selecionado is Cliente c) { tituloAtual.ClienteId = c.Id; tituloAtual.Cliente = c; }
                else if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade t) { tituloAtual.TitularidadeId = t.Id; tituloAtual.Titularidade = t; }
                else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento d) { tituloAtual.DocumentoId = d.Id; tituloAtual.Documento = d; }
                else if (pesquisaAtual == TipoPesquisa.PlanoRetencao && selecionado is PlanoFinanceiro p && retencaoEmFoco != null) { retencaoEmFoco.PlanoFinanceiroId = p.Id; retencaoEmFoco.PlanoFinanceiro = p; }
                else if (pesquisaAtual == TipoPesquisa.PlanoRateio && selecionado is PlanoFinanceiro pr && rateioEmFoco != null) { rateioEmFoco.PlanoFinanceiroId = pr.Id; rateioEmFoco.PlanoFinanceiro = pr; }
                else if (pesquisaAtual == TipoPesquisa.CentroCustoRateio && selecionado is CentroCusto cc && rateioCCEmFoco != null) { rateioCCEmFoco.CentroCustoId = cc.Id; rateioCCEmFoco.CentroCusto = cc; }
            }
        }

        /// <summary>
        /// Return the code and label for the modal by runtime type, and an empty string for
        /// anything else. Plans show Descricao where the other types show Nome.
        /// </summary>
        private string GetCodigoItem(object obj) => obj is Cliente c ? c.Codigo : obj is Titularidade t ? t.Codigo : obj is Documento d ? d.Codigo : obj is PlanoFinanceiro p ? p.Codigo : obj is CentroCusto cc ? cc.Codigo : "";
        private string GetDescricaoItem(object obj) => obj is Cliente c ? c.Nome : obj is Titularidade t ? t.Nome : obj is Documento d ? d.Nome : obj is PlanoFinanceiro p ? p.Descricao : obj is CentroCusto cc ? cc.Nome : "";

        /// <summary>
        /// Only an explicit yes (true) deletes. Cancel returns false and dismissing the box returns
        /// null, and both leave the title untouched.
        /// </summary>
        private async Task PrepararExclusaoAsync(TituloReceber t)
        {
            var res = await DialogService.ShowMessageBoxAsync(
                "Confirmar Exclusão",
                $"Tem certeza que deseja excluir permanentemente o Título {t.Codigo}?\nTodas as parcelas, rateios e retenções vinculados serão apagados permanentemente.",
                yesText: "Sim, Excluir", cancelText: "Cancelar");

            if (res == true)
            {
                await ContasReceberService.RemoverAsync(t.Id);
                await PesquisarAsync();
                Snackbar.Add("Título excluído com sucesso!", Severity.Success);
            }
        }

        /// <summary>
        /// The heading and divider always render, then one body chosen by visaoAtual, then the
        /// lookup modal. The modal stays in the tree in every view and is shown or hidden through
        /// Exibindo. Sequence numbers are fixed per call site, as the diffing needs.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            AddMudText(builder, 0, Texto("Contas a Receber"), Typo.h4, classe: "mb-4");
            builder.OpenComponent<MudDivider>(1);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.CloseComponent();

            if (visaoAtual == VisaoAtiva.Consulta)
            {
                AddPaper(builder, 3, "pa-4 mb-6", 3, RenderFiltros);

                // Loading is tied to Titulos being null, meaning the first search has not returned
                // yet.
                builder.OpenComponent<MudTable<TituloReceber>>(4);
                builder.AddComponentParameter(5, "Items", Titulos);
                builder.AddComponentParameter(6, "Hover", true);
                builder.AddComponentParameter(7, "Dense", true);
                builder.AddComponentParameter(8, "Loading", Titulos == null);
                builder.AddComponentParameter(9, "Elevation", 3);
                builder.AddAttribute(10, "HeaderContent", (RenderFragment)RenderCabecalhoTitulos);
                builder.AddAttribute(11, "RowTemplate", (RenderFragment<TituloReceber>)RenderLinhaTitulo);
                // Each template fragment is rendered inside the table's own tree, so its sequence
                // numbers start again at 0.
                builder.AddAttribute(12, "NoRecordsContent", (RenderFragment)(b => AddMudText(b, 0, Texto("Nenhum título encontrado com estes filtros."))));
                builder.AddAttribute(13, "PagerContent", (RenderFragment)(b =>
                {
                    b.OpenComponent<MudTablePager>(0);
                    // Hiding the rows-per-page choice leaves the pager on the table's default page
                    // size.
                    b.AddComponentParameter(1, "HideRowsPerPage", true);
                    b.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else if (visaoAtual == VisaoAtiva.Cadastro)
            {
                AddPaper(builder, 14, "pa-6", 3, RenderCadastro);
            }
            else if (visaoAtual == VisaoAtiva.Parcelas)
            {
                AddPaper(builder, 15, "pa-6", 3, RenderParcelas);
            }

            // Callbacks are created with this page as receiver, so a selection or a close
            // re-renders the page along with the fields it changed.
            builder.OpenComponent<ModalPesquisaGenerica>(16);
            builder.AddComponentParameter(17, "Exibindo", exibirModalPesquisa);
            builder.AddComponentParameter(18, "TituloModal", tituloModalPesquisa);
            builder.AddComponentParameter(19, "Itens", itensPesquisa);
            builder.AddComponentParameter(20, "GetCodigo", new Func<object, string>(GetCodigoItem));
            builder.AddComponentParameter(21, "GetDescricao", new Func<object, string>(GetDescricaoItem));
            builder.AddComponentParameter(22, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
            builder.AddComponentParameter(23, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the filter panel: a header row with the new-title button, then an EditForm over
        /// filtro whose submit runs PesquisarAsync.
        /// </summary>
        private void RenderFiltros(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "d-flex justify-content-between align-items-center mb-4");
            AddMudText(b, 2, Texto("Filtros de Pesquisa"), Typo.h6);
            AddBotao(b, 3, "Novo Título", Color.Success, Variant.Filled, Clique(AbrirFormularioNovo), iconeInicial: Icons.Material.Filled.Add);
            b.CloseElement();

            b.OpenComponent<EditForm>(4);
            b.AddComponentParameter(5, "Model", filtro);
            // The EditContext argument is dropped; the search reads filtro directly.
            b.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, PesquisarAsync));
            b.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => f =>
            {
                f.OpenComponent<MudGrid>(0);
                f.AddAttribute(1, "ChildContent", (RenderFragment)(g =>
                {
                    // The lookup boxes pass a clear action, so once a name is chosen their
                    // adornment clears it instead of opening the lookup.
                    AddItem(g, 0, i => AddCampoPesquisa(i, 0, filtro.NomeCliente, "Cliente", () => AbrirPesquisa(TipoPesquisa.Cliente), Margin.Dense, limpar: () => LimparFiltro(TipoPesquisa.Cliente)), md: 4);
                    AddItem(g, 1, i => AddCampoPesquisa(i, 0, filtro.NomeDocumento, "Documento", () => AbrirPesquisa(TipoPesquisa.Documento), Margin.Dense, limpar: () => LimparFiltro(TipoPesquisa.Documento)), md: 4);
                    AddItem(g, 2, i => AddCampoPesquisa(i, 0, filtro.NomeTitularidade, "Titularidade", () => AbrirPesquisa(TipoPesquisa.Titularidade), Margin.Dense, limpar: () => LimparFiltro(TipoPesquisa.Titularidade)), md: 4);

                    // Typed text and picked dates write straight into filtro. Nothing is searched
                    // until Consultar submits the form.
                    AddItem(g, 3, i => AddCampoTexto(i, 0, "Nº do Documento", filtro.NumeroDocumento, v => filtro.NumeroDocumento = v, Margin.Dense), md: 3);
                    AddItem(g, 4, i => AddCampoTexto(i, 0, "Número do Título", filtro.NumeroTitulo, v => filtro.NumeroTitulo = v, Margin.Dense), md: 3);
                    AddItem(g, 5, i => AddCampoData(i, 0, "Emissão (Início)", filtro.DataEmissaoInicio, v => filtro.DataEmissaoInicio = v, Margin.Dense), md: 3);
                    AddItem(g, 6, i => AddCampoData(i, 0, "Emissão (Fim)", filtro.DataEmissaoFim, v => filtro.DataEmissaoFim = v, Margin.Dense), md: 3);
                }));
                f.CloseComponent();

                f.OpenElement(2, "div");
                f.AddAttribute(3, "class", "mt-4 d-flex gap-2");
                AddBotao(f, 4, "Consultar", Color.Primary, Variant.Filled, tipo: ButtonType.Submit);
                // This is a plain button, not a submit, so resetting does not also trigger the
                // form's search. LimparTodosFiltros runs its own search.
                AddBotao(f, 5, "Limpar Tudo", Color.Secondary, Variant.Outlined, Clique(LimparTodosFiltros));
                f.CloseElement();
            }));
            b.CloseComponent();
        }

        /// <summary>
        /// Static because the headers depend on no page state. There are nine columns, matching the
        /// nine cells added by RenderLinhaTitulo.
        /// </summary>
        private static void RenderCabecalhoTitulos(RenderTreeBuilder b)
        {
            AddCabecalho(b, 0, "Título");
            AddCabecalho(b, 1, "Doc.");
            AddCabecalho(b, 2, "Nº Doc.");
            AddCabecalho(b, 3, "Cliente");
            AddCabecalho(b, 4, "Emissão");
            AddCabecalho(b, 5, "1º Vencimento");
            AddCabecalho(b, 6, "Parcelas");
            AddCabecalho(b, 7, "Valor Líquido");
            AddCabecalho(b, 8, "Ações", "width: 250px;");
        }

        /// <summary>
        /// Builds one table row from the title the table passes in. The action buttons capture that
        /// row, so each one opens, edits or deletes its own title.
        /// </summary>
        private RenderFragment RenderLinhaTitulo(TituloReceber context) => b =>
        {
            AddCelula(b, 0, "Título", Negrito(context.Codigo));
            AddCelula(b, 1, "Doc.", Texto(context.Documento?.Codigo));
            AddCelula(b, 2, "Nº Doc.", Texto(context.NumeroDocumento));
            AddCelula(b, 3, "Cliente", Texto(context.Cliente?.Nome));
            // Missing dates show as '-'. Present dates use a fixed day/month/year pattern whatever
            // the culture.
            AddCelula(b, 4, "Emissão", Texto(context.DataEmissao?.ToString("dd/MM/yyyy") ?? "-"));
            AddCelula(b, 5, "1º Vencimento", Texto(context.DataPrimeiroVencimento?.ToString("dd/MM/yyyy") ?? "-"));
            AddCelula(b, 6, "Parcelas", c => c.AddContent(0, context.NumeroParcelas));
            // Formatted explicitly as pt-BR currency, whereas RenderTotais and RenderParcelas use
            // the current culture.
            AddCelula(b, 7, "Valor Líquido", c => AddMudText(c, 0, Negrito(context.ValorLiquido.ToString("C2", new CultureInfo("pt-BR"))), cor: Color.Success));
            AddCelula(b, 8, null, c =>
            {
                AddBotao(c, 0, "Parcelas", Color.Info, Variant.Filled, Clique(() => AbrirVisaoParcelas(context)), Size.Small, "mr-1");
                AddBotao(c, 1, "Editar", Color.Warning, Variant.Filled, Clique(() => Editar(context)), Size.Small, "mr-1");
                AddBotaoExcluir(c, 2, Clique(() => PrepararExclusaoAsync(context)), Size.Small);
            });
        };

        /// <summary>
        /// Builds the form body: an alert for whichever lock is on, then an EditForm over
        /// tituloAtual whose valid submit runs SalvarAsync. The form has sections for document
        /// data, retentions, plan allocations, cost-centre allocations and totals.
        /// </summary>
        private void RenderCadastro(RenderTreeBuilder b)
        {
            AddMudText(b, 0, Texto(tituloAtual.Id == 0 ? "Novo Título a Receber" : "Editar Título"), Typo.h5, classe: "mb-4");

            // The full lock wins, so the partial-lock alert shows only when no instalment is paid.
            if (_bloquearCamposChave)
            {
                AddAlerta(b, 1, Severity.Warning, Texto("Credor, Documento, Nº Documento, Titularidade, Datas, Valor, Parcelas e Retenções/Descontos estão bloqueados porque este título já possui parcelas baixadas (pagas). Para alterá-los, exclua as baixas primeiro."));
            }
            else if (_bloqueioPorVazamento)
            {
                AddAlerta(b, 2, Severity.Info, Texto("A Data de Emissão, 1º Vencimento, Valor Bruto e Nº de Parcelas estão bloqueados porque existem Acréscimos ou Descontos associados às parcelas. Remova-os na página respectiva antes de editar a estrutura do título."));
            }

            b.OpenComponent<EditForm>(3);
            b.AddComponentParameter(4, "Model", tituloAtual);
            b.AddComponentParameter(5, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SalvarAsync));
            b.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => f =>
            {
                // Applies the model's data-annotation checks, which must pass before SalvarAsync
                // is invoked. The page's own checks run after that.
                f.OpenComponent<DataAnnotationsValidator>(0);
                f.CloseComponent();

                AddCartao(f, 1, "mb-4", "Dados do Documento", RenderDadosDocumento, corTitulo: Color.Primary);

                // The add-retention button is disabled under either lock. The two allocation add
                // buttons below have no such limit.
                AddCartao(f, 2, "mb-4 border-warning", "Retenções / Descontos", RenderRetencoes,
                    estilo: "border: 1px solid var(--mud-palette-warning);",
                    estiloCabecalho: "background-color: var(--mud-palette-warning-hover);",
                    acoes: a => AddBotao(a, 0, "Adicionar Retenção", Color.Warning, Variant.Outlined, Clique(AdicionarRetencao), Size.Small, "mt-2", EstruturaBloqueada));

                AddCartao(f, 3, "mb-4 border-info", "Rateio por Plano Financeiro", RenderRateiosPlanos,
                    estilo: "border: 1px solid var(--mud-palette-info);",
                    estiloCabecalho: "background-color: var(--mud-palette-info-hover);",
                    acoes: a => AddBotao(a, 0, "Adicionar Rateio", Color.Info, Variant.Outlined, Clique(AdicionarRateio), Size.Small, "mt-2"));

                AddCartao(f, 4, "mb-4 border-dark", "Rateio por Centro de Custo", RenderRateiosCentrosCusto,
                    estilo: "border: 1px solid var(--mud-palette-dark);",
                    estiloCabecalho: "background-color: var(--mud-palette-dark-hover);",
                    acoes: a => AddBotao(a, 0, "Adicionar Rateio", Color.Dark, Variant.Outlined, Clique(AdicionarRateioCC), Size.Small, "mt-2"));

                AddPaper(f, 5, "pa-4 mb-4", 0, RenderTotais, "background-color: var(--mud-palette-background-grey);");

                f.OpenElement(6, "div");
                f.AddAttribute(7, "class", "d-flex gap-2");
                // This is a submit button, so the click goes through the form validation before
                // SalvarAsync.
                AddBotao(f, 8, "Salvar e Gerar Parcelas", Color.Primary, Variant.Filled, tamanho: Size.Large, tipo: ButtonType.Submit);
                AddBotao(f, 9, "Cancelar", Color.Default, Variant.Outlined, Clique(CancelarAsync), Size.Large);
                f.CloseElement();
            }));
            b.CloseComponent();
        }

        /// <summary>
        /// The lookup fields and the document number are locked only by paid instalments. The
        /// dates, gross value and instalment count lock under either flag.
        /// </summary>
        private void RenderDadosDocumento(RenderTreeBuilder b)
        {
            b.OpenComponent<MudGrid>(0);
            b.AddAttribute(1, "ChildContent", (RenderFragment)(g =>
            {
                // The code comes from GerarProximoCodigoAsync or from the loaded title, and it is
                // shown read-only.
                AddItem(g, 0, i => AddCampoTexto(i, 0, "Código", tituloAtual.Codigo, v => tituloAtual.Codigo = v, somenteLeitura: true), md: 2);
                AddItem(g, 1, i => AddCampoPesquisa(i, 0, tituloAtual.Documento?.Nome, "Documento", () => AbrirPesquisa(TipoPesquisa.Documento), desabilitado: _bloquearCamposChave), md: 3);
                AddItem(g, 2, i => AddCampoTexto(i, 0, "Nº Documento", tituloAtual.NumeroDocumento, v => tituloAtual.NumeroDocumento = v, desabilitado: _bloquearCamposChave), md: 3);
                AddItem(g, 3, i => AddCampoPesquisa(i, 0, tituloAtual.Cliente?.Nome, "Cliente", () => AbrirPesquisa(TipoPesquisa.Cliente), desabilitado: _bloquearCamposChave), md: 4);

                AddItem(g, 4, i => AddCampoPesquisa(i, 0, tituloAtual.Titularidade?.Nome, "Titularidade", () => AbrirPesquisa(TipoPesquisa.Titularidade), desabilitado: _bloquearCamposChave), md: 4);
                AddItem(g, 5, i => AddCampoData(i, 0, "Data Emissão", tituloAtual.DataEmissao, v => tituloAtual.DataEmissao = v, desabilitado: EstruturaBloqueada, formato: "dd/MM/yyyy"), md: 2);
                AddItem(g, 6, i => AddCampoData(i, 0, "1º Vencimento", tituloAtual.DataPrimeiroVencimento, v => tituloAtual.DataPrimeiroVencimento = v, desabilitado: EstruturaBloqueada, formato: "dd/MM/yyyy"), md: 2);
                AddItem(g, 7, i =>
                {
                    // Immediate is off, so the value is committed when the field is left rather
                    // than on every key. OnBlur then recalculates the subtotals and the net value.
                    i.OpenComponent<MudNumericField<decimal>>(0);
                    i.AddComponentParameter(1, "Disabled", EstruturaBloqueada);
                    i.AddComponentParameter(2, "Label", "Valor Bruto");
                    i.AddComponentParameter(3, "Culture", new CultureInfo("pt-BR"));
                    i.AddComponentParameter(4, "HideSpinButtons", true);
                    i.AddComponentParameter(5, "Variant", Variant.Outlined);
                    i.AddComponentParameter(6, "Step", 0.01m);
                    i.AddComponentParameter(7, "Immediate", false);
                    i.AddComponentParameter(8, "OnBlur", EventCallback.Factory.Create<FocusEventArgs>(this, RecalcularTotais));
                    i.AddComponentParameter(9, "Value", tituloAtual.ValorBruto);
                    i.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<decimal>(this, v => tituloAtual.ValorBruto = v));
                    i.CloseComponent();
                }, md: 2);
                AddItem(g, 8, i =>
                {
                    // The field limits the instalment count to the range 1 to 360.
                    i.OpenComponent<MudNumericField<int>>(0);
                    i.AddComponentParameter(1, "Disabled", EstruturaBloqueada);
                    i.AddComponentParameter(2, "Label", "Nº de Parcelas");
                    i.AddComponentParameter(3, "Variant", Variant.Outlined);
                    i.AddComponentParameter(4, "Min", 1);
                    i.AddComponentParameter(5, "Max", 360);
                    i.AddComponentParameter(6, "Value", tituloAtual.NumeroParcelas);
                    i.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, v => tituloAtual.NumeroParcelas = v));
                    i.CloseComponent();
                }, md: 2);

                AddItem(g, 9, i => AddCampoTexto(i, 0, "Observações", tituloAtual.Observacoes, v => tituloAtual.Observacoes = v, linhas: 2));
            }));
            b.CloseComponent();
        }

        /// <summary>
        /// Renders one grid row per retention, or a hint when there are none. Every control in a
        /// row is disabled under either lock.
        /// </summary>
        private void RenderRetencoes(RenderTreeBuilder b)
        {
            if (!tituloAtual.Retencoes.Any())
            {
                AddMudText(b, 0, Texto("Nenhuma retenção ou desconto aplicado."), Typo.body2, Color.Secondary);
                return;
            }

            // All rows reuse the same sequence numbers, so the renderer pairs rows by position
            // when the list changes.
            foreach (var ret in tituloAtual.Retencoes)
            {
                b.OpenComponent<MudGrid>(1);
                b.AddComponentParameter(2, "Class", "align-center mb-2");
                b.AddAttribute(3, "ChildContent", (RenderFragment)(g =>
                {
                    AddItem(g, 0, i =>
                    {
                        i.OpenComponent<MudSelect<string>>(0);
                        i.AddComponentParameter(1, "Disabled", EstruturaBloqueada);
                        i.AddComponentParameter(2, "Label", "Tipo");
                        i.AddComponentParameter(3, "Variant", Variant.Outlined);
                        i.AddComponentParameter(4, "Margin", Margin.Dense);
                        i.AddComponentParameter(5, "Value", ret.Tipo);
                        // Changing the type moves the value between the discount and tax
                        // subtotals, so the totals are recomputed at once.
                        i.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, v => { ret.Tipo = v; RecalcularTotais(); }));
                        i.AddAttribute(7, "ChildContent", (RenderFragment)(s =>
                        {
                            AddOpcao(s, 0, "Desconto", "Desconto Geral");
                            AddOpcao(s, 1, "Imposto", "Retenção de Imposto");
                        }));
                        i.CloseComponent();
                    }, md: 3);
                    // Opens the plan lookup with this row in focus, so the chosen plan lands on
                    // it.
                    AddItem(g, 1, i => AddCampoPesquisa(i, 0, ret.PlanoFinanceiro?.CodigoDescricao, "Plano Financeiro", () => AbrirPesquisa(TipoPesquisa.PlanoRetencao, ret: ret), Margin.Dense, EstruturaBloqueada), md: 5);
                    // The value is added into the totals when the field loses focus.
                    AddItem(g, 2, i => AddCampoValor(i, 0, "Valor (R$)", ret.Valor, v => ret.Valor = v, EstruturaBloqueada, RecalcularTotais), md: 3);
                    AddItem(g, 3, i => AddBotaoExcluir(i, 0, Clique(() => RemoverRetencao(ret)), desabilitado: EstruturaBloqueada), md: 1, classe: "text-right");
                }));
                b.CloseComponent();
            }
        }

        /// <summary>
        /// Uses the same row layout for plan allocations. The percent and value fields each fill
        /// the other when left: percent sets value, and value sets percent.
        /// </summary>
        private void RenderRateiosPlanos(RenderTreeBuilder b)
        {
            if (!tituloAtual.RateiosPlanos.Any())
            {
                AddMudText(b, 0, Texto("Nenhum rateio configurado. Todo o valor cairá numa conta não classificada."), Typo.body2, Color.Secondary);
                return;
            }

            foreach (var rat in tituloAtual.RateiosPlanos)
            {
                b.OpenComponent<MudGrid>(1);
                b.AddComponentParameter(2, "Class", "align-center mb-2");
                b.AddAttribute(3, "ChildContent", (RenderFragment)(g =>
                {
                    AddItem(g, 0, i => AddCampoPesquisa(i, 0, rat.PlanoFinanceiro?.CodigoDescricao, "Plano Financeiro", () => AbrirPesquisa(TipoPesquisa.PlanoRateio, rat: rat), Margin.Dense), md: 5);
                    AddItem(g, 1, i => AddCampoValor(i, 0, "Percentual (%)", rat.Percentual, v => rat.Percentual = v, aoSair: () => CalcularRateioPorPercentual(rat)), md: 3);
                    AddItem(g, 2, i => AddCampoValor(i, 0, "Valor (R$)", rat.Valor, v => rat.Valor = v, aoSair: () => CalcularRateioPorValor(rat)), md: 3);
                    AddItem(g, 3, i => AddBotaoExcluir(i, 0, Clique(() => RemoverRateio(rat))), md: 1, classe: "text-right");
                }));
                b.CloseComponent();
            }
        }

        /// <summary>
        /// This is the cost-centre version of the same layout. The empty hint says the allocation
        /// is mandatory, and SalvarAsync enforces that.
        /// </summary>
        private void RenderRateiosCentrosCusto(RenderTreeBuilder b)
        {
            if (!tituloAtual.RateiosCentrosCusto.Any())
            {
                AddMudText(b, 0, Texto("Nenhum centro de custo configurado. O rateio é obrigatório."), Typo.body2, Color.Secondary);
                return;
            }

            foreach (var ratCC in tituloAtual.RateiosCentrosCusto)
            {
                b.OpenComponent<MudGrid>(1);
                b.AddComponentParameter(2, "Class", "align-center mb-2");
                b.AddAttribute(3, "ChildContent", (RenderFragment)(g =>
                {
                    AddItem(g, 0, i => AddCampoPesquisa(i, 0, ratCC.CentroCusto?.Nome, "Centro de Custo", () => AbrirPesquisa(TipoPesquisa.CentroCustoRateio, ratCC: ratCC), Margin.Dense), md: 5);
                    AddItem(g, 1, i => AddCampoValor(i, 0, "Percentual (%)", ratCC.Percentual, v => ratCC.Percentual = v, aoSair: () => CalcularRateioCCPorPercentual(ratCC)), md: 3);
                    AddItem(g, 2, i => AddCampoValor(i, 0, "Valor (R$)", ratCC.Valor, v => ratCC.Valor = v, aoSair: () => CalcularRateioCCPorValor(ratCC)), md: 3);
                    AddItem(g, 3, i => AddBotaoExcluir(i, 0, Clique(() => RemoverRateioCC(ratCC))), md: 1, classe: "text-right");
                }));
                b.CloseComponent();
            }
        }

        /// <summary>
        /// Shows a read-only summary of the fields RecalcularTotais maintains. Amounts are
        /// formatted with 'C2' in the current culture.
        /// </summary>
        private void RenderTotais(RenderTreeBuilder b)
        {
            b.OpenComponent<MudGrid>(0);
            b.AddComponentParameter(1, "Justify", Justify.FlexEnd);
            b.AddComponentParameter(2, "Class", "text-right");
            b.AddAttribute(3, "ChildContent", (RenderFragment)(g =>
            {
                AddItem(g, 0, i =>
                {
                    AddMudText(i, 0, Texto("Valor Bruto"), Typo.caption, Color.Secondary);
                    AddMudText(i, 1, Texto(tituloAtual.ValorBruto.ToString("C2")), Typo.h6);
                }, sm: 3);
                AddItem(g, 1, i =>
                {
                    AddMudText(i, 0, Texto("Descontos"), Typo.caption, Color.Secondary);
                    AddMudText(i, 1, Texto("- " + tituloAtual.ValorDescontos.ToString("C2")), Typo.h6, Color.Error);
                }, sm: 3);
                AddItem(g, 2, i =>
                {
                    AddMudText(i, 0, Texto("Retenções (Impostos)"), Typo.caption, Color.Secondary);
                    AddMudText(i, 1, Texto("- " + tituloAtual.ValorRetencoes.ToString("C2")), Typo.h6, Color.Warning);
                }, sm: 3);
                AddItem(g, 3, i =>
                {
                    AddMudText(i, 0, Negrito("Valor Líquido A Receber"), Typo.caption);
                    AddMudText(i, 1, Negrito(tituloAtual.ValorLiquido.ToString("C2")), Typo.h5, Color.Success);
                }, sm: 3);
            }));
            b.CloseComponent();
        }

        /// <summary>
        /// Shows a header with a back button, then an alert comparing the net value with the
        /// instalment sum, then the instalment table and the confirm button. The alert is a success
        /// only when DiferencaParcelas is exactly 0.00.
        /// </summary>
        private void RenderParcelas(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "d-flex justify-content-between align-items-center mb-4");
            AddMudText(b, 2, Texto("Gerenciador de Parcelas - Título " + tituloAtual.Codigo), Typo.h5);
            AddBotao(b, 3, "Voltar", Color.Default, Variant.Outlined, Clique(VoltarConsulta));
            b.CloseElement();

            AddAlerta(b, 4, DiferencaParcelas == 0 ? Severity.Success : Severity.Error, c =>
            {
                c.OpenElement(0, "div");
                c.AddAttribute(1, "class", "d-flex justify-content-between");
                c.OpenElement(2, "span");
                c.AddContent(3, Negrito("Valor Líquido do Título:"));
                c.AddContent(4, " " + tituloAtual.ValorLiquido.ToString("C2"));
                c.CloseElement();
                c.OpenElement(5, "span");
                c.AddContent(6, Negrito("Soma das Parcelas:"));
                c.AddContent(7, " " + SomaParcelasAtuais.ToString("C2"));
                // For example, a net value of 1000.00 with instalments summing 999.99 shows a 0.01
                // difference. A negative figure means the instalments exceed the net value.
                c.AddContent(8, DiferencaParcelas != 0 ? " (Diferença: " + DiferencaParcelas.ToString("C2") + ")" : " (OK)");
                c.CloseElement();
                c.CloseElement();
            });

            // With no instalments, only the header and the alert render, and there is no confirm
            // button.
            if (parcelasAtuais != null && parcelasAtuais.Any())
            {
                b.OpenComponent<MudTable<ParcelaTituloReceber>>(5);
                b.AddComponentParameter(6, "Items", parcelasAtuais);
                b.AddComponentParameter(7, "Dense", true);
                b.AddComponentParameter(8, "Breakpoint", Breakpoint.Sm);
                b.AddComponentParameter(9, "Elevation", 0);
                b.AddComponentParameter(10, "Class", "mb-4 border-solid border-2 mud-border-lines-default");
                b.AddAttribute(11, "HeaderContent", (RenderFragment)(h =>
                {
                    AddCabecalho(h, 0, "Parcela");
                    AddCabecalho(h, 1, "Vencimento");
                    AddCabecalho(h, 2, "Valor (R$)");
                    AddCabecalho(h, 3, "Status");
                }));
                b.AddAttribute(12, "RowTemplate", (RenderFragment<ParcelaTituloReceber>)RenderLinhaParcela);
                b.CloseComponent();

                // Stays disabled until the instalment sum matches the net value to the cent.
                AddBotao(b, 13, "Confirmar Ajustes nas Parcelas", Color.Primary, Variant.Filled, Clique(SalvarParcelasEditadas), desabilitado: DiferencaParcelas != 0);
            }
        }

        /// <summary>
        /// Paid instalments keep their date and value fields disabled. Open ones write edits
        /// straight into the list objects, which feed SomaParcelasAtuais.
        /// </summary>
        private RenderFragment RenderLinhaParcela(ParcelaTituloReceber context) => b =>
        {
            // Shown as 'number / total', where total is the count of loaded instalments.
            AddCelula(b, 0, "Parcela", Negrito($"{context.NumeroParcela} / {parcelasAtuais.Count}"));
            AddCelula(b, 1, "Vencimento", c => AddCampoData(c, 0, null, context.DataVencimento, v => context.DataVencimento = v, Margin.Dense, context.Quitada));
            AddCelula(b, 2, "Valor (R$)", c => AddCampoValor(c, 0, null, context.ValorParcela, v => context.ValorParcela = v, context.Quitada));
            AddCelula(b, 3, "Status", c =>
            {
                // The two chips use different sequence numbers, so a status change replaces the
                // chip instead of patching it.
                if (context.Quitada)
                    AddChip(c, 0, "Recebida", Color.Success);
                else
                    AddChip(c, 1, "Em Aberto", Color.Warning);
            });
        };

        /// <summary>
        /// The two overloads let buttons take either sync or async handlers. Creating the callback
        /// with this page as receiver makes the page re-render after each click; in the async case
        /// it waits for the task first.
        /// </summary>
        private EventCallback<MouseEventArgs> Clique(Action acao) => EventCallback.Factory.Create<MouseEventArgs>(this, acao);
        private EventCallback<MouseEventArgs> Clique(Func<Task> acao) => EventCallback.Factory.Create<MouseEventArgs>(this, acao);

        /// <summary>
        /// Wraps plain text as a fragment so every helper can take RenderFragment content.
        /// </summary>
        private static RenderFragment Texto(string? texto) => b => b.AddContent(0, texto);

        private static RenderFragment Negrito(string? texto) => b =>
        {
            b.OpenElement(0, "strong");
            b.AddContent(1, texto);
            b.CloseElement();
        };

        /// <summary>
        /// Each helper opens a region, so its internal sequence numbers start at 0 and only the
        /// caller's seq has to be unique among siblings. Optional parameters are added only when
        /// given, which leaves the MudText defaults in place otherwise.
        /// </summary>
        private static void AddMudText(RenderTreeBuilder b, int seq, RenderFragment conteudo, Typo? typo = null, Color? cor = null, string? classe = null)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudText>(0);
            if (typo.HasValue) b.AddComponentParameter(1, "Typo", typo.Value);
            if (cor.HasValue) b.AddComponentParameter(2, "Color", cor.Value);
            if (classe != null) b.AddComponentParameter(3, "Class", classe);
            b.AddAttribute(4, "ChildContent", conteudo);
            b.CloseComponent();
            b.CloseRegion();
        }

        private static void AddPaper(RenderTreeBuilder b, int seq, string classe, int elevacao, RenderFragment conteudo, string? estilo = null)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudPaper>(0);
            b.AddComponentParameter(1, "Class", classe);
            b.AddComponentParameter(2, "Elevation", elevacao);
            if (estilo != null) b.AddComponentParameter(3, "Style", estilo);
            b.AddAttribute(4, "ChildContent", conteudo);
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// Every item spans the full width (xs 12) on the narrowest screens. The sm and md widths
        /// are set only when passed.
        /// </summary>
        private static void AddItem(RenderTreeBuilder b, int seq, RenderFragment conteudo, int? md = null, int? sm = null, string? classe = null)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudItem>(0);
            b.AddComponentParameter(1, "xs", 12);
            if (sm.HasValue) b.AddComponentParameter(2, "sm", sm.Value);
            if (md.HasValue) b.AddComponentParameter(3, "md", md.Value);
            if (classe != null) b.AddComponentParameter(4, "Class", classe);
            b.AddAttribute(5, "ChildContent", conteudo);
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// ButtonType defaults to Button, so only buttons that pass Submit trigger the enclosing
        /// EditForm. OnClick is attached only when a callback is given.
        /// </summary>
        private static void AddBotao(RenderTreeBuilder b, int seq, string texto, Color cor, Variant variante, EventCallback<MouseEventArgs>? aoClicar = null, Size tamanho = Size.Medium, string? classe = null, bool desabilitado = false, ButtonType tipo = ButtonType.Button, string? iconeInicial = null)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudButton>(0);
            b.AddComponentParameter(1, "ButtonType", tipo);
            b.AddComponentParameter(2, "Color", cor);
            b.AddComponentParameter(3, "Variant", variante);
            b.AddComponentParameter(4, "Size", tamanho);
            b.AddComponentParameter(5, "Disabled", desabilitado);
            if (aoClicar.HasValue) b.AddComponentParameter(6, "OnClick", aoClicar.Value);
            if (iconeInicial != null) b.AddComponentParameter(7, "StartIcon", iconeInicial);
            if (classe != null) b.AddComponentParameter(8, "Class", classe);
            b.AddAttribute(9, "ChildContent", Texto(texto));
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// This delete icon button is used both in table rows and for removing form rows. It is
        /// disabled only when the caller asks for it.
        /// </summary>
        private static void AddBotaoExcluir(RenderTreeBuilder b, int seq, EventCallback<MouseEventArgs> aoClicar, Size tamanho = Size.Medium, bool desabilitado = false)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudIconButton>(0);
            b.AddComponentParameter(1, "Icon", Icons.Material.Filled.Delete);
            b.AddComponentParameter(2, "Disabled", desabilitado);
            b.AddComponentParameter(3, "Color", Color.Error);
            b.AddComponentParameter(4, "Size", tamanho);
            b.AddComponentParameter(5, "OnClick", aoClicar);
            b.CloseComponent();
            b.CloseRegion();
        }

        private static void AddAlerta(RenderTreeBuilder b, int seq, Severity severidade, RenderFragment conteudo)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudAlert>(0);
            b.AddComponentParameter(1, "Severity", severidade);
            b.AddComponentParameter(2, "Class", "mb-4");
            b.AddAttribute(3, "ChildContent", conteudo);
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// The header shows the bold title plus optional actions, such as the add buttons. The body
        /// fragment goes into the card content.
        /// </summary>
        private static void AddCartao(RenderTreeBuilder b, int seq, string classe, string titulo, RenderFragment conteudo, Color? corTitulo = null, string? estilo = null, string? estiloCabecalho = null, RenderFragment? acoes = null)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudCard>(0);
            b.AddComponentParameter(1, "Class", classe);
            b.AddComponentParameter(2, "Elevation", 1);
            if (estilo != null) b.AddComponentParameter(3, "Style", estilo);
            b.AddAttribute(4, "ChildContent", (RenderFragment)(c =>
            {
                c.OpenComponent<MudCardHeader>(0);
                if (estiloCabecalho != null) c.AddComponentParameter(1, "Style", estiloCabecalho);
                c.AddAttribute(2, "CardHeaderContent", (RenderFragment)(h => AddMudText(h, 0, Negrito(titulo), Typo.subtitle1, corTitulo)));
                if (acoes != null) c.AddAttribute(3, "CardHeaderActions", acoes);
                c.CloseComponent();

                c.OpenComponent<MudCardContent>(4);
                c.AddAttribute(5, "ChildContent", conteudo);
                c.CloseComponent();
            }));
            b.CloseComponent();
            b.CloseRegion();
        }

        private static void AddCabecalho(RenderTreeBuilder b, int seq, string texto, string? estilo = null)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudTh>(0);
            if (estilo != null) b.AddComponentParameter(1, "Style", estilo);
            b.AddAttribute(2, "ChildContent", Texto(texto));
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// DataLabel is the label a MudTd shows when the table stacks its rows on narrow screens.
        /// The actions column passes null and gets no label.
        /// </summary>
        private static void AddCelula(RenderTreeBuilder b, int seq, string? rotulo, RenderFragment conteudo)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudTd>(0);
            if (rotulo != null) b.AddComponentParameter(1, "DataLabel", rotulo);
            b.AddAttribute(2, "ChildContent", conteudo);
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// The Value is the string stored in Tipo and compared by RecalcularTotais. The texto is
        /// only the label shown.
        /// </summary>
        private static void AddOpcao(RenderTreeBuilder b, int seq, string valor, string texto)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudSelectItem<string>>(0);
            b.AddComponentParameter(1, "Value", valor);
            b.AddAttribute(2, "ChildContent", Texto(texto));
            b.CloseComponent();
            b.CloseRegion();
        }

        private static void AddChip(RenderTreeBuilder b, int seq, string texto, Color cor)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudChip<string>>(0);
            b.AddComponentParameter(1, "Color", (Color?)cor);
            b.AddComponentParameter(2, "Size", (Size?)Size.Small);
            b.AddAttribute(3, "ChildContent", Texto(texto));
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// Builds a read-only box that shows the chosen item's name and opens the lookup from its
        /// adornment. For example, the Cliente filter with a name chosen shows the Clear icon, and
        /// clicking it clears the filter. With no name, or on the form where no clear action is
        /// passed, it shows Search and opens the lookup.
        /// </summary>
        private void AddCampoPesquisa(RenderTreeBuilder b, int seq, string? valor, string rotulo, Action abrir, Margin margem = Margin.None, bool desabilitado = false, Action? limpar = null)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudTextField<string>>(0);
            b.AddComponentParameter(1, "Value", valor);
            b.AddComponentParameter(2, "Label", rotulo);
            b.AddComponentParameter(3, "Variant", Variant.Outlined);
            b.AddComponentParameter(4, "Margin", margem);
            b.AddComponentParameter(5, "ReadOnly", true);
            b.AddComponentParameter(6, "Disabled", desabilitado);
            b.AddComponentParameter(7, "Adornment", Adornment.End);
            b.AddComponentParameter(8, "AdornmentIcon", limpar == null || string.IsNullOrEmpty(valor) ? Icons.Material.Filled.Search : Icons.Material.Filled.Clear);
            // The value is captured at render time. The next render after a change rebuilds this
            // callback with the new value.
            b.AddComponentParameter(9, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                if (limpar == null || string.IsNullOrEmpty(valor))
                    abrir();
                else
                    limpar();
            }));
            // The clear button is set only where a clear action is passed, which is the filter
            // fields; read-only hides it, so there the adornment clears a chosen value.
            if (limpar != null)
            {
                b.AddComponentParameter(10, "Clearable", true);
                b.AddComponentParameter(11, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, limpar));
            }
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// Binds text both ways: the current value goes in, and edits come back through the setter
        /// action.
        /// </summary>
        private void AddCampoTexto(RenderTreeBuilder b, int seq, string rotulo, string? valor, Action<string> alterar, Margin margem = Margin.None, bool somenteLeitura = false, bool desabilitado = false, int linhas = 1)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudTextField<string>>(0);
            b.AddComponentParameter(1, "Label", rotulo);
            b.AddComponentParameter(2, "Variant", Variant.Outlined);
            b.AddComponentParameter(3, "Margin", margem);
            b.AddComponentParameter(4, "ReadOnly", somenteLeitura);
            b.AddComponentParameter(5, "Disabled", desabilitado);
            b.AddComponentParameter(6, "Lines", linhas);
            b.AddComponentParameter(7, "Value", valor);
            b.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, alterar));
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// Binds a nullable date. Table cells leave the label off, since the column header already
        /// names the field.
        /// </summary>
        private void AddCampoData(RenderTreeBuilder b, int seq, string? rotulo, DateTime? data, Action<DateTime?> alterar, Margin margem = Margin.None, bool desabilitado = false, string? formato = null)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudDatePicker>(0);
            b.AddComponentParameter(1, "Disabled", desabilitado);
            if (rotulo != null) b.AddComponentParameter(2, "Label", rotulo);
            b.AddComponentParameter(3, "Variant", Variant.Outlined);
            b.AddComponentParameter(4, "Margin", margem);
            if (formato != null) b.AddComponentParameter(5, "DateFormat", formato);
            b.AddComponentParameter(6, "Date", data);
            b.AddComponentParameter(7, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, alterar));
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// Builds a decimal field with 0.01 steps. When given, aoSair runs on blur, and that is how
        /// totals and the percent/value allocation pairs are recomputed.
        /// </summary>
        private void AddCampoValor(RenderTreeBuilder b, int seq, string? rotulo, decimal valor, Action<decimal> alterar, bool desabilitado = false, Action? aoSair = null)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MudNumericField<decimal>>(0);
            if (rotulo != null) b.AddComponentParameter(1, "Label", rotulo);
            b.AddComponentParameter(2, "Disabled", desabilitado);
            b.AddComponentParameter(3, "Variant", Variant.Outlined);
            b.AddComponentParameter(4, "Margin", Margin.Dense);
            b.AddComponentParameter(5, "Step", 0.01m);
            if (aoSair != null) b.AddComponentParameter(6, "OnBlur", EventCallback.Factory.Create<FocusEventArgs>(this, aoSair));
            b.AddComponentParameter(7, "Value", valor);
            b.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<decimal>(this, alterar));
            b.CloseComponent();
            b.CloseRegion();
        }
    }
}
