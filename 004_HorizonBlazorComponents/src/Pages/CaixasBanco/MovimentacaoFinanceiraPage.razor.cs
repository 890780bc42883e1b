/*
 * Lists direct cash movements, filtered through MovimentacaoFinanceiraService, and edits one
 * movement at a time together with its two lists of splits, by financial plan and by cost centre.
 * Editing works on movimentacaoAtual, a copy of the chosen row; the filter form and the edit form
 * both write into page fields through lambdas. Every lookup goes through one
 * ModalPesquisaGenerica: AbrirPesquisa records which field asked and loads the items, and
 * ReceberSelecaoModal routes the chosen item back to that field. SalvarAsync checks the splits
 * before building the command, and each save or removal is followed by a new search.
 */
using System.Globalization;
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Application.Services.CaixasBanco;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.CaixasBanco;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using static Horizon.Blazor.Components.Pages.CaixasBanco.RenderizacaoCaixasBanco;

namespace Horizon.Blazor.Components.Pages.CaixasBanco;

/// <summary>
/// Direct cash movements (bank fees, deposits, withdrawals, yields) that do not come from payables
/// or receivables, as the help page /ajudamovimentacoesfinanceiras describes. The list and the form
/// are never shown together; the service moves the chosen account's balance on save and removal.
/// </summary>
[Route("/movimentacoes")]
public class MovimentacaoFinanceiraPage : ComponentBase
{
    [Inject] private IDialogService DialogService { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    /// <summary>
    /// Titularidades, documents, plans and cost centres are loaded once, in OnInitializedAsync.
    /// Bank and cash accounts are fetched each time their lookup opens, because they depend on the
    /// chosen titularidade.
    /// </summary>
    [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
    [Inject] private DocumentoService DocumentoService { get; set; } = default!;
    [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = default!;
    [Inject] private CentroCustoService CentroCustoService { get; set; } = default!;
    [Inject] private ContaBancoService ContaBancoService { get; set; } = default!;
    [Inject] private ContaCaixaService ContaCaixaService { get; set; } = default!;
    [Inject] private MovimentacaoFinanceiraService MovimentacaoFinanceiraService { get; set; } = default!;

    /// <summary>
    /// Used for the "C2" currency format (1000.5m shows as "R$ 1.000,50") and as the culture of the
    /// Valor Total field.
    /// </summary>
    private static readonly CultureInfo PtBr = new("pt-BR");

    /// <summary>
    /// False shows the filters and the table, true shows the form; the lookup modal is rendered in
    /// both cases.
    /// </summary>
    private bool exibindoFormulario;

    /// <summary>
    /// Null until the first search returns, which shows the table's loading state.
    /// </summary>
    private List<MovimentacaoFinanceira>? Movimentacoes;
    /// <summary>
    /// Replaced whole by AbrirFormularioNovo or Editar. The form fields, the split rows and the
    /// lookups all write into this object, and SalvarAsync reads it.
    /// </summary>
    private MovimentacaoFinanceira movimentacaoAtual = new();
    /// <summary>
    /// Bound to the filter form; LimparTodosFiltros swaps in a new instance, not resetting fields
    /// one by one.
    /// </summary>
    private FiltroMovimentacoes filtro = new();

    /// <summary>
    /// DocumentoFiltro and Documento open the same document list but send the choice to different
    /// places: the filter or the movement.
    /// </summary>
    private enum TipoPesquisa { DocumentoFiltro, Titularidade, Documento, ContaBanco, ContaCaixa, PlanoRateio, CentroCustoRateio }
    /// <summary>
    /// Set by AbrirPesquisa and read by ReceberSelecaoModal, so it must still name the open lookup
    /// when the selection comes back.
    /// </summary>
    private TipoPesquisa pesquisaAtual;
    private bool exibirModalPesquisa;
    /// <summary>
    /// A non-generic sequence, since the modal receives lists of six different entity types.
    /// </summary>
    private System.Collections.IEnumerable? itensPesquisa;
    private string tituloModalPesquisa = "";
    /// <summary>
    /// The split row whose lookup is open, so the chosen plan or cost centre lands on that row and
    /// no other.
    /// </summary>
    private RateioPlanoMovimentacao? rateioEmFoco;
    private RateioCentroCustoMovimentacao? rateioCCEmFoco;

    /// <summary>
    /// Filled once, when the page opens. Records created elsewhere afterwards appear in the lookups
    /// only after the page is loaded again.
    /// </summary>
    private List<Titularidade> listaTitularidades = new();
    private List<Documento> listaDocumentos = new();
    private List<PlanoFinanceiro> listaPlanos = new();
    private List<CentroCusto> listaCentrosCusto = new();

    protected override async Task OnInitializedAsync()
    {
        // Movimentacoes is still null on the first render, so the table shows its loading state
        // until this method finishes.
        await PesquisarAsync();
        // "Ativos" limits each lookup to active records.
        listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
        listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
        // Only analytical plans are offered; PlanosDoTipo narrows them to the movement's group.
        listaPlanos = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", "A", "Ativos");
    }

    // ==========================================================
    // CONSULTA
    // ==========================================================
    private async Task PesquisarAsync()
    {
        Movimentacoes = await MovimentacaoFinanceiraService.ObterAsync(
            filtro.DataInicio, filtro.DataFim, filtro.DocumentoId, filtro.NumeroDocumento,
            filtro.TipoMovimentacao, filtro.ValorMinimo, filtro.ValorMaximo);
    }

    private async Task LimparTodosFiltros()
    {
        // The new instance also clears NomeDocumento, the text shown in the document lookup,
        // together with DocumentoId.
        filtro = new FiltroMovimentacoes();
        await PesquisarAsync();
    }

    /// <summary>
    /// Entrada is classified under group 1 (Receitas) and Saída under group 2 (Despesas).
    /// </summary>
    private List<PlanoFinanceiro> PlanosDoTipo =>
        listaPlanos.Where(p => PlanoDoGrupo(p, movimentacaoAtual.TipoMovimentacao)).ToList();

    /// <summary>
    /// A prefix test on the code only. "Entrada" needs "1"; any other value, including an empty
    /// one, needs "2". So plan "1.02" fits Entrada and "2.05" fits Saída.
    /// </summary>
    private static bool PlanoDoGrupo(PlanoFinanceiro plano, string tipo) =>
        plano.Codigo.StartsWith(tipo == "Entrada" ? "1" : "2");

    // ==========================================================
    // CADASTRO
    // ==========================================================
    private void AbrirFormularioNovo()
    {
        // A fresh entity has Id 0, which SalvarAsync and RenderCadastro read as a new movement.
        movimentacaoAtual = new MovimentacaoFinanceira();
        exibindoFormulario = true;
    }

    /// <summary>
    /// Copies the listed row, so typing in the form leaves the table as it was until the save.
    /// </summary>
    private void Editar(MovimentacaoFinanceira m)
    {
        // The split rows are rebuilt as new objects, so adding, removing or editing rows in the
        // form does not touch the listed movement. Their Ids are kept so the save can refer to the
        // existing rows. The referenced entities (Titularidade, Documento, accounts, plans, cost
        // centres) are the same instances, not copies.
        movimentacaoAtual = new MovimentacaoFinanceira
        {
            Id = m.Id,
            NumeroDocumento = m.NumeroDocumento,
            DataMovimentacao = m.DataMovimentacao,
            TipoMovimentacao = m.TipoMovimentacao,
            TitularidadeId = m.TitularidadeId,
            Titularidade = m.Titularidade,
            DocumentoId = m.DocumentoId,
            Documento = m.Documento,
            ValorTotal = m.ValorTotal,
            ContaBancoId = m.ContaBancoId,
            ContaBanco = m.ContaBanco,
            ContaCaixaId = m.ContaCaixaId,
            ContaCaixa = m.ContaCaixa,
            Observacao = m.Observacao,
            RateiosPlanos = m.RateiosPlanos.Select(r => new RateioPlanoMovimentacao
            {
                Id = r.Id, PlanoFinanceiroId = r.PlanoFinanceiroId, PlanoFinanceiro = r.PlanoFinanceiro, Percentual = r.Percentual, Valor = r.Valor
            }).ToList(),
            RateiosCentrosCusto = m.RateiosCentrosCusto.Select(r => new RateioCentroCustoMovimentacao
            {
                Id = r.Id, CentroCustoId = r.CentroCustoId, CentroCusto = r.CentroCusto, Percentual = r.Percentual, Valor = r.Valor
            }).ToList()
        };
        exibindoFormulario = true;
    }

    /// <summary>
    /// Hides the form without undoing anything; the edits are discarded because the table row was
    /// never the object being edited.
    /// </summary>
    private void Cancelar() => exibindoFormulario = false;

    /// <summary>
    /// Goes through the select's ValueChanged in the form, so that changing the type also clears
    /// the plans that no longer fit it.
    /// </summary>
    private void AlterarTipo(string tipo)
    {
        movimentacaoAtual.TipoMovimentacao = tipo;
        // A plan of the other group, picked before the type changed, no longer fits the movement.
        foreach (var r in movimentacaoAtual.RateiosPlanos.Where(r => r.PlanoFinanceiro != null && !PlanoDoGrupo(r.PlanoFinanceiro, tipo)))
        {
            // The cleared row keeps its percentage and value but has no plan. For example,
            // switching from Saída to Entrada empties a row that pointed at plan "2.01", and
            // SalvarAsync then refuses to save until a plan of group 1 is picked for it.
            r.PlanoFinanceiroId = 0;
            r.PlanoFinanceiro = null;
        }
    }

    /// <summary>
    /// The checks run in a fixed order: plan chosen on every row, at least one plan row, plan sum,
    /// then the same three for cost centres. The first failure shows its message and stops, so
    /// nothing is sent to the service.
    /// </summary>
    private async Task SalvarAsync()
    {
        var mov = movimentacaoAtual;

        // A row added with AdicionarRateio and never given a plan still has PlanoFinanceiroId 0.
        if (mov.RateiosPlanos.Any(r => r.PlanoFinanceiroId == 0))
        {
            Snackbar.Add("Selecione o Plano Financeiro para todos os Rateios.", Severity.Error);
            return;
        }
        if (!mov.RateiosPlanos.Any())
        {
            Snackbar.Add("É obrigatório informar ao menos um Plano Financeiro (Rateio).", Severity.Error);
            return;
        }
        // The help page asks for an exact match: 60.00 + 40.00 for 100.00 passes, 60.00 + 39.99 does not.
        var somaPlanos = mov.RateiosPlanos.Sum(r => r.Valor);
        // The sum is compared exactly, in decimal. Three rows of 33.33% of 100.00 give 33.33 each,
        // which adds up to 99.99, so the save is refused until one row is set to 33.34.
        if (somaPlanos != mov.ValorTotal)
        {
            Snackbar.Add($"A soma do rateio por Plano Financeiro ({somaPlanos.ToString("C2", PtBr)}) deve ser igual ao Valor Total ({mov.ValorTotal.ToString("C2", PtBr)}).", Severity.Error);
            return;
        }
        if (mov.RateiosCentrosCusto.Any(r => r.CentroCustoId == 0))
        {
            Snackbar.Add("Selecione o Centro de Custo para todos os itens do rateio.", Severity.Error);
            return;
        }
        if (!mov.RateiosCentrosCusto.Any())
        {
            Snackbar.Add("É obrigatório informar ao menos um Centro de Custo no rateio.", Severity.Error);
            return;
        }
        var somaCentros = mov.RateiosCentrosCusto.Sum(r => r.Valor);
        // Same exact comparison as for the plans; the two split lists are checked independently
        // against the same Valor Total.
        if (somaCentros != mov.ValorTotal)
        {
            Snackbar.Add($"A soma do rateio por Centro de Custo ({somaCentros.ToString("C2", PtBr)}) deve ser igual ao Valor Total ({mov.ValorTotal.ToString("C2", PtBr)}).", Severity.Error);
            return;
        }

        // Read before the call, so the success message matches the mode in which the form was
        // opened.
        bool novo = mov.Id == 0;
        try
        {
            // A missing account is sent as 0, and so is the split rows' parent id for a new
            // movement, whose mov.Id is still 0. The page checks the splits but does not itself
            // require a bank or cash account.
            await MovimentacaoFinanceiraService.SalvarAsync(new SalvarMovimentacaoFinanceiraCommand(
                mov.Id, 0, mov.TitularidadeId, mov.DocumentoId, mov.NumeroDocumento, mov.DataMovimentacao,
                mov.TipoMovimentacao, mov.ValorTotal, mov.ContaCaixaId ?? 0, mov.ContaBancoId ?? 0, mov.Observacao,
                mov.RateiosCentrosCusto.Select(r => new SalvarRateioCentroCustoMovimentacaoCommand(r.Id, mov.Id, r.CentroCustoId, r.Percentual, r.Valor)).ToList(),
                mov.RateiosPlanos.Select(r => new SalvarRateioPlanoMovimentacaoCommand(r.Id, mov.Id, r.PlanoFinanceiroId, r.Percentual, r.Valor)).ToList()));
        }
        catch (ArgumentException ex)
        {
            // The entity's and the splits' Validar messages; the form stays open to correct them.
            Snackbar.Add(ex.Message, Severity.Error);
            // Only ArgumentException is caught here; any other exception from the save leaves this
            // method unhandled.
            return;
        }

        // Reached only when the save returned normally. The list is searched again, so the table
        // shows the stored rows and not the edited copy.
        exibindoFormulario = false;
        await PesquisarAsync();
        Snackbar.Add(novo ? "Movimentação registada com sucesso!" : "Movimentação atualizada com sucesso!", Severity.Success);
    }

    private async Task PrepararExclusaoAsync(MovimentacaoFinanceira m)
    {
        // The result is a nullable bool: null when the box is dismissed, false on Cancelar.
        var res = await DialogService.ShowMessageBoxAsync(
            "Confirmar Exclusão",
            $"Tem certeza que deseja excluir a movimentação {m.NumeroDocumento} de {m.DataMovimentacao:dd/MM/yyyy}?\nO valor será estornado no saldo da conta.",
            yesText: "Sim, Excluir", cancelText: "Cancelar");

        // Only an explicit "Sim, Excluir" goes on to remove the movement.
        if (res == true)
        {
            // Receives the listed entity itself, not a copy. There is no try/catch around this
            // call, so a failed removal skips the refresh and the success message.
            await MovimentacaoFinanceiraService.RemoverAsync(m);
            await PesquisarAsync();
            Snackbar.Add("Movimentação excluída e saldo estornado!", Severity.Success);
        }
    }

    /// <summary>
    /// New rows start with zero ids, percentage and value, and the form shows them at the end of
    /// the list.
    /// </summary>
    private void AdicionarRateio() => movimentacaoAtual.RateiosPlanos.Add(new RateioPlanoMovimentacao());
    /// <summary>
    /// Removes by reference, the row object that the row's delete button captured.
    /// </summary>
    private void RemoverRateio(RateioPlanoMovimentacao r) => movimentacaoAtual.RateiosPlanos.Remove(r);
    private void AdicionarRateioCC() => movimentacaoAtual.RateiosCentrosCusto.Add(new RateioCentroCustoMovimentacao());
    private void RemoverRateioCC(RateioCentroCustoMovimentacao r) => movimentacaoAtual.RateiosCentrosCusto.Remove(r);

    /// <summary>
    /// Leaving the percentage rewrites the value and leaving the value rewrites the percentage,
    /// both against the Valor Total (25.00% of 1,000.00 is 250.00).
    /// </summary>
    private decimal ValorDoPercentual(decimal percentual) => Math.Round(movimentacaoAtual.ValorTotal * percentual / 100m, 2);
    /// <summary>
    /// With a Valor Total of zero or less, no percentage can be derived, so the current one is kept
    /// and no division by zero occurs. Changing Valor Total later does not recompute existing
    /// splits; they change only when one of their own fields loses focus.
    /// </summary>
    private decimal PercentualDoValor(decimal valor, decimal atual) =>
        movimentacaoAtual.ValorTotal > 0 ? Math.Round(valor / movimentacaoAtual.ValorTotal * 100m, 2) : atual;

    // ==========================================================
    // PESQUISA
    // ==========================================================
    private async Task AbrirPesquisa(TipoPesquisa tipo, RateioPlanoMovimentacao? rat = null, RateioCentroCustoMovimentacao? ratCC = null)
    {
        // Both split references are overwritten on every call, so a lookup opened for a field
        // outside the splits clears any row left from an earlier lookup.
        pesquisaAtual = tipo;
        rateioEmFoco = rat;
        rateioCCEmFoco = ratCC;

        switch (tipo)
        {
            case TipoPesquisa.DocumentoFiltro:
            case TipoPesquisa.Documento:
                // Both document cases share the list loaded at start; only the target of the
                // selection differs.
                itensPesquisa = listaDocumentos; tituloModalPesquisa = "Documentos"; break;
            case TipoPesquisa.Titularidade:
                itensPesquisa = listaTitularidades; tituloModalPesquisa = "Titularidades"; break;
            case TipoPesquisa.PlanoRateio:
                // PlanosDoTipo is evaluated here, so the items are those of the type at the moment
                // the lookup opens.
                itensPesquisa = PlanosDoTipo; tituloModalPesquisa = "Plano Financeiro"; break;
            case TipoPesquisa.CentroCustoRateio:
                itensPesquisa = listaCentrosCusto; tituloModalPesquisa = "Centro de Custo"; break;
            case TipoPesquisa.ContaBanco:
            case TipoPesquisa.ContaCaixa:
                // The accounts offered are the chosen titularidade's active ones.
                if (movimentacaoAtual.TitularidadeId <= 0)
                {
                    Snackbar.Add("Selecione primeiro a Titularidade para filtrar as contas.", Severity.Warning);
                    return;
                }
                if (tipo == TipoPesquisa.ContaBanco)
                {
                    // Queried on every open, so the list always reflects the current titularidade
                    // and its active accounts.
                    itensPesquisa = await ContaBancoService.BuscarAtivosPorTitularidadeAsync(movimentacaoAtual.TitularidadeId);
                    tituloModalPesquisa = "Contas Bancárias";
                }
                else
                {
                    itensPesquisa = await ContaCaixaService.BuscarAtivosPorTitularidadeAsync(movimentacaoAtual.TitularidadeId);
                    tituloModalPesquisa = "Contas Caixa";
                }
                break;
        }
        // Reached for every lookup except the account lookups refused above.
        exibirModalPesquisa = true;
    }

    private void FecharModalPesquisa() => exibirModalPesquisa = false;

    /// <summary>
    /// The open lookup and the runtime type of the item must both match; a selection that fits
    /// neither branch changes nothing.
    /// </summary>
    private void ReceberSelecaoModal(object selecionado)
    {
        var mov = movimentacaoAtual;
        // Only the filter changes; the search runs when Consultar is pressed, not on selection.
        if (pesquisaAtual == TipoPesquisa.DocumentoFiltro && selecionado is Documento df) { filtro.DocumentoId = df.Id; filtro.NomeDocumento = df.Nome; }
        else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento d) { mov.DocumentoId = d.Id; mov.Documento = d; }
        else if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade t)
        {
            // The accounts belong to a titularidade, so a different one drops the chosen account.
            if (mov.TitularidadeId != t.Id)
            {
                // Picking the same titularidade again keeps the chosen account.
                mov.ContaBancoId = null; mov.ContaBanco = null;
                mov.ContaCaixaId = null; mov.ContaCaixa = null;
            }
            mov.TitularidadeId = t.Id; mov.Titularidade = t;
        }
        // Exactly one account, bank or cash: choosing one clears the other.
        else if (pesquisaAtual == TipoPesquisa.ContaBanco && selecionado is ContaBanco cb)
        {
            // Setting one account while nulling the other keeps at most one of the two ids filled,
            // and the other is then sent as 0.
            mov.ContaBancoId = cb.Id; mov.ContaBanco = cb;
            mov.ContaCaixaId = null; mov.ContaCaixa = null;
        }
        else if (pesquisaAtual == TipoPesquisa.ContaCaixa && selecionado is ContaCaixa cc)
        {
            mov.ContaCaixaId = cc.Id; mov.ContaCaixa = cc;
            mov.ContaBancoId = null; mov.ContaBanco = null;
        }
        else if (pesquisaAtual == TipoPesquisa.PlanoRateio && selecionado is PlanoFinanceiro p && rateioEmFoco != null) { rateioEmFoco.PlanoFinanceiroId = p.Id; rateioEmFoco.PlanoFinanceiro = p; }
        else if (pesquisaAtual == TipoPesquisa.CentroCustoRateio && selecionado is CentroCusto c && rateioCCEmFoco != null) { rateioCCEmFoco.CentroCustoId = c.Id; rateioCCEmFoco.CentroCusto = c; }
    }

    /// <summary>
    /// Gives the modal a code column for items it only knows as object; accounts show their account
    /// number, and an unknown type shows an empty string.
    /// </summary>
    private string GetCodigoItem(object obj) => obj switch
    {
        Titularidade t => t.Codigo,
        Documento d => d.Codigo,
        PlanoFinanceiro p => p.Codigo,
        CentroCusto c => c.Codigo,
        ContaBanco cb => cb.NumeroConta,
        ContaCaixa cc => cc.NumeroConta,
        _ => ""
    };

    /// <summary>
    /// Pairs with GetCodigoItem for the modal's description column; a bank account is described by
    /// its agency name.
    /// </summary>
    private string GetDescricaoItem(object obj) => obj switch
    {
        Titularidade t => t.Nome,
        Documento d => d.Nome,
        PlanoFinanceiro p => p.Descricao,
        CentroCusto c => c.Nome,
        ContaBanco cb => cb.NomeAgencia,
        ContaCaixa cc => cc.NomeConta,
        _ => ""
    };

    /// <summary>
    /// A bank account takes precedence if both are set. It shows the bank's name, or the agency
    /// name when the Banco navigation is not loaded. With no account the cell shows "-".
    /// </summary>
    private static string DescricaoConta(MovimentacaoFinanceira m) =>
        m.ContaBanco != null ? $"Banco: {m.ContaBanco.NumeroConta} - {m.ContaBanco.Banco?.Nome ?? m.ContaBanco.NomeAgencia}"
        : m.ContaCaixa != null ? $"Caixa: {m.ContaCaixa.NumeroContaNomeConta}"
        : "-";

    // ==========================================================
    // LAYOUT
    // ==========================================================
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        AddMudText(builder, 0, Texto("Movimentações Financeiras"), Typo.h4, classe: "mb-4");
        builder.OpenComponent<MudDivider>(1);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.CloseComponent();

        // Filters and table, or the form: never both, as the class summary states.
        if (!exibindoFormulario)
        {
            AddPaper(builder, 3, "pa-4 mb-6", 3, RenderFiltros);

            builder.OpenComponent<MudTable<MovimentacaoFinanceira>>(4);
            // Items is null until the first search returns; Loading reads the same null.
            builder.AddComponentParameter(5, "Items", Movimentacoes);
            builder.AddComponentParameter(6, "Hover", true);
            builder.AddComponentParameter(7, "Dense", true);
            builder.AddComponentParameter(8, "Loading", Movimentacoes == null);
            builder.AddComponentParameter(9, "Elevation", 3);
            builder.AddAttribute(10, "HeaderContent", (RenderFragment)RenderCabecalho);
            builder.AddAttribute(11, "RowTemplate", (RenderFragment<MovimentacaoFinanceira>)RenderLinha);
            // Shown when a search returns an empty list, as opposed to the null list while
            // loading.
            builder.AddAttribute(12, "NoRecordsContent", (RenderFragment)(b => AddMudText(b, 0, Texto("Nenhuma movimentação encontrada com estes filtros."))));
            builder.AddAttribute(13, "PagerContent", (RenderFragment)(b =>
            {
                b.OpenComponent<MudTablePager>(0);
                // The pager keeps its navigation but hides the rows-per-page selector.
                b.AddComponentParameter(1, "HideRowsPerPage", true);
                b.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            AddPaper(builder, 14, "pa-6", 3, RenderCadastro);
        }

        // Rendered outside the if, because both the filter and the form open lookups; Exibindo
        // alone decides whether it is visible.
        builder.OpenComponent<ModalPesquisaGenerica>(15);
        builder.AddComponentParameter(16, "Exibindo", exibirModalPesquisa);
        builder.AddComponentParameter(17, "TituloModal", tituloModalPesquisa);
        builder.AddComponentParameter(18, "Itens", itensPesquisa);
        // The modal receives delegates for code and description because its items are untyped.
        builder.AddComponentParameter(19, "GetCodigo", new Func<object, string>(GetCodigoItem));
        builder.AddComponentParameter(20, "GetDescricao", new Func<object, string>(GetDescricaoItem));
        builder.AddComponentParameter(21, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
        builder.AddComponentParameter(22, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
        builder.CloseComponent();
    }

    private void RenderFiltros(RenderTreeBuilder b)
    {
        b.OpenElement(0, "div");
        b.AddAttribute(1, "class", "d-flex justify-content-between align-items-center mb-4");
        AddMudText(b, 2, Texto("Filtros de Pesquisa"), Typo.h6);
        b.OpenElement(3, "div");
        b.AddAttribute(4, "class", "d-flex gap-2");
        AddAjuda(b, 5, "/ajudamovimentacoesfinanceiras");
        AddBotao(b, 6, "Nova Movimentação", Color.Success, Variant.Filled, Clique(AbrirFormularioNovo), iconeInicial: Icons.Material.Filled.Add);
        b.CloseElement();
        b.CloseElement();

        b.OpenComponent<EditForm>(7);
        b.AddComponentParameter(8, "Model", filtro);
        // The filter EditForm has no validator, so every submit is valid and runs the search.
        b.AddComponentParameter(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, PesquisarAsync));
        b.AddAttribute(10, "ChildContent", (RenderFragment<EditContext>)(context => f =>
        {
            f.OpenComponent<MudGrid>(0);
            f.AddAttribute(1, "ChildContent", (RenderFragment)(g =>
            {
                AddItem(g, 0, i => AddSelectTipo(i, 0, filtro.TipoMovimentacao, v => filtro.TipoMovimentacao = v, true), md: 2);
                AddItem(g, 1, i => AddCampoData(i, 0, "Data (Início)", filtro.DataInicio, v => filtro.DataInicio = v, Margin.Dense), md: 2);
                AddItem(g, 2, i => AddCampoData(i, 0, "Data (Fim)", filtro.DataFim, v => filtro.DataFim = v, Margin.Dense), md: 2);
                AddItem(g, 3, i => AddCampoPesquisa(i, 0, filtro.NomeDocumento, "Documento", () => AbrirPesquisa(TipoPesquisa.DocumentoFiltro), Margin.Dense,
                    limpar: () => { filtro.DocumentoId = null; filtro.NomeDocumento = ""; }), md: 3);
                AddItem(g, 4, i => AddCampoTexto(i, 0, "Nº do Documento", filtro.NumeroDocumento, v => filtro.NumeroDocumento = v, Margin.Dense), md: 3);
                // Left empty, a bound stays null, and PesquisarAsync passes it on as no bound.
                AddItem(g, 5, i => AddCampoValorOpcional(i, 0, "Valor Mínimo", filtro.ValorMinimo, v => filtro.ValorMinimo = v), md: 2);
                AddItem(g, 6, i => AddCampoValorOpcional(i, 0, "Valor Máximo", filtro.ValorMaximo, v => filtro.ValorMaximo = v), md: 2);
            }));
            f.CloseComponent();

            f.OpenElement(2, "div");
            f.AddAttribute(3, "class", "mt-4 d-flex gap-2");
            AddBotao(f, 4, "Consultar", Color.Primary, Variant.Filled, tipo: ButtonType.Submit);
            AddBotao(f, 5, "Limpar Tudo", Color.Secondary, Variant.Outlined, Clique(LimparTodosFiltros));
            f.CloseElement();
        }));
        b.CloseComponent();
    }

    /// <summary>
    /// There are eight headers, in the same order as the eight cells of RenderLinha; adding a
    /// column means adding to both.
    /// </summary>
    private static void RenderCabecalho(RenderTreeBuilder b)
    {
        AddCabecalho(b, 0, "Data");
        AddCabecalho(b, 1, "Tipo");
        AddCabecalho(b, 2, "Documento");
        AddCabecalho(b, 3, "Nº Doc.");
        AddCabecalho(b, 4, "Titularidade");
        AddCabecalho(b, 5, "Conta (Banco/Caixa)");
        AddCabecalho(b, 6, "Valor (R$)", "text-align: right;");
        AddCabecalho(b, 7, "Ações", "width: 180px;");
    }

    private RenderFragment RenderLinha(MovimentacaoFinanceira context) => b =>
    {
        // Any type other than "Entrada" is drawn as an outflow, in red and with a minus sign.
        var entrada = context.TipoMovimentacao == "Entrada";
        AddCelula(b, 0, "Data", Texto(context.DataMovimentacao.ToString("dd/MM/yyyy")));
        AddCelula(b, 1, "Tipo", c => AddChip(c, 0, context.TipoMovimentacao, entrada ? Color.Success : Color.Error));
        AddCelula(b, 2, "Documento", Texto(context.Documento?.Nome));
        AddCelula(b, 3, "Nº Doc.", Texto(context.NumeroDocumento));
        AddCelula(b, 4, "Titularidade", Texto(context.Titularidade?.Nome));
        AddCelula(b, 5, "Conta (Banco/Caixa)", Texto(DescricaoConta(context)));
        // The sign is text put in front of the currency; 150 as a Saída shows "- R$ 150,00".
        AddCelula(b, 6, "Valor (R$)", c => AddMudText(c, 0, Negrito((entrada ? "+ " : "- ") + context.ValorTotal.ToString("C2", PtBr)), cor: entrada ? Color.Success : Color.Error), "text-align: right;");
        AddCelula(b, 7, null, c =>
        {
            // Editar copies the row, so the table keeps its values while the form is open.
            AddBotao(c, 0, "Editar", Color.Warning, Variant.Filled, Clique(() => Editar(context)), Size.Small, "mr-1");
            AddBotaoExcluir(c, 1, Clique(() => PrepararExclusaoAsync(context)), Size.Small);
        });
    };

    private void RenderCadastro(RenderTreeBuilder b)
    {
        // A new movement keeps Id 0 until it is saved and the list is searched again.
        AddMudText(b, 0, Texto(movimentacaoAtual.Id == 0 ? "Nova Movimentação" : "Editar Movimentação"), Typo.h5, classe: "mb-4");

        b.OpenComponent<EditForm>(1);
        b.AddComponentParameter(2, "Model", movimentacaoAtual);
        // No validator: the checks in SalvarAsync and the entity's Validar give the messages.
        b.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SalvarAsync));
        b.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => f =>
        {
            // Each card renders one part of the same movimentacaoAtual; the split cards carry
            // their own add buttons in the card's actions area.
            AddCartao(f, 0, "mb-4", "A. Dados Principais e Fluxo de Caixa", RenderDadosPrincipais, corTitulo: Color.Primary);

            AddCartao(f, 1, "mb-4 border-info", "B. Rateio por Plano Financeiro", RenderRateiosPlanos,
                estilo: "border: 1px solid var(--mud-palette-info);",
                acoes: a => AddBotao(a, 0, "Adicionar Rateio", Color.Info, Variant.Outlined, Clique(AdicionarRateio), Size.Small, "mt-2"));

            AddCartao(f, 2, "mb-4 border-dark", "C. Rateio por Centro de Custo", RenderRateiosCentrosCusto,
                estilo: "border: 1px solid var(--mud-palette-dark);",
                acoes: a => AddBotao(a, 0, "Adicionar Centro de Custo", Color.Dark, Variant.Outlined, Clique(AdicionarRateioCC), Size.Small, "mt-2"));

            f.OpenElement(3, "div");
            f.AddAttribute(4, "class", "d-flex gap-2");
            AddBotao(f, 5, "Salvar Movimentação", Color.Primary, Variant.Filled, tamanho: Size.Large, tipo: ButtonType.Submit);
            AddBotao(f, 6, "Cancelar", Color.Default, Variant.Outlined, Clique(Cancelar), Size.Large);
            f.CloseElement();
        }));
        b.CloseComponent();
    }

    private void RenderDadosPrincipais(RenderTreeBuilder b)
    {
        var mov = movimentacaoAtual;
        b.OpenComponent<MudGrid>(0);
        b.AddAttribute(1, "ChildContent", (RenderFragment)(g =>
        {
            AddItem(g, 0, i => AddSelectTipo(i, 0, mov.TipoMovimentacao, AlterarTipo, false), md: 2);
            AddItem(g, 1, i =>
            {
                i.OpenComponent<MudNumericField<decimal>>(0);
                i.AddComponentParameter(1, "Label", "Valor Total");
                i.AddComponentParameter(2, "Culture", PtBr);
                i.AddComponentParameter(3, "HideSpinButtons", true);
                i.AddComponentParameter(4, "Variant", Variant.Outlined);
                i.AddComponentParameter(5, "Step", 0.01m);
                i.AddComponentParameter(6, "Value", mov.ValorTotal);
                // A new Valor Total does not rewrite the splits. Their values are recomputed only
                // when a split field loses focus, and SalvarAsync compares them against the total
                // at save time.
                i.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<decimal>(this, v => mov.ValorTotal = v));
                i.CloseComponent();
            }, md: 3);
            // Clearing the picker sets today's date, so the movement never holds a null date.
            AddItem(g, 2, i => AddCampoData(i, 0, "Data", mov.DataMovimentacao, v => mov.DataMovimentacao = v ?? DateTime.Today, formato: "dd/MM/yyyy"), md: 3);
            AddItem(g, 3, i => AddCampoTexto(i, 0, "Nº do Documento", mov.NumeroDocumento, v => mov.NumeroDocumento = v), md: 4);

            AddItem(g, 4, i => AddCampoPesquisa(i, 0, mov.Titularidade?.Nome, "Titularidade", () => AbrirPesquisa(TipoPesquisa.Titularidade)), md: 6);
            AddItem(g, 5, i => AddCampoPesquisa(i, 0, mov.Documento?.Nome, "Documento", () => AbrirPesquisa(TipoPesquisa.Documento)), md: 6);

            // These lookups get no clear action, so an account can only be replaced, and choosing
            // the other kind of account clears this one.
            AddItem(g, 6, i => AddCampoPesquisa(i, 0, mov.ContaBanco?.NumeroConta, "Conta Banco", () => AbrirPesquisa(TipoPesquisa.ContaBanco)), md: 6);
            AddItem(g, 7, i => AddCampoPesquisa(i, 0, mov.ContaCaixa?.NumeroContaNomeConta, "Conta Caixa", () => AbrirPesquisa(TipoPesquisa.ContaCaixa)), md: 6);
            AddItem(g, 8, i => AddMudText(i, 0, Texto("Selecione apenas uma conta: ou banco, ou caixa."), Typo.caption, Color.Secondary));

            AddItem(g, 9, i => AddCampoTexto(i, 0, "Observações", mov.Observacao, v => mov.Observacao = v, linhas: 2));
        }));
        b.CloseComponent();
    }

    private void RenderRateiosPlanos(RenderTreeBuilder b)
    {
        // With no rows, the card shows a hint and nothing else; SalvarAsync still refuses the
        // save.
        if (!movimentacaoAtual.RateiosPlanos.Any())
        {
            AddMudText(b, 0, Texto("Nenhum rateio configurado. É obrigatório justificar o motivo do fluxo financeiro."), Typo.body2, Color.Secondary);
            return;
        }

        foreach (var rat in movimentacaoAtual.RateiosPlanos)
        {
            b.OpenComponent<MudGrid>(1);
            b.AddComponentParameter(2, "Class", "align-center mb-2");
            b.AddAttribute(3, "ChildContent", (RenderFragment)(g =>
            {
                // The row is passed as rat, so the plan chosen in the modal is set on this row.
                AddItem(g, 0, i => AddCampoPesquisa(i, 0, rat.PlanoFinanceiro?.CodigoDescricao, "Plano Financeiro", () => AbrirPesquisa(TipoPesquisa.PlanoRateio, rat: rat), Margin.Dense), md: 5);
                // Leaving the percentage field rewrites the value. Leaving the value field, below,
                // rewrites the percentage from it.
                AddItem(g, 1, i => AddCampoValor(i, 0, "Percentual (%)", rat.Percentual, v => rat.Percentual = v, () => rat.Valor = ValorDoPercentual(rat.Percentual)), md: 3);
                AddItem(g, 2, i => AddCampoValor(i, 0, "Valor (R$)", rat.Valor, v => rat.Valor = v, () => rat.Percentual = PercentualDoValor(rat.Valor, rat.Percentual)), md: 3);
                AddItem(g, 3, i => AddBotaoExcluir(i, 0, Clique(() => RemoverRateio(rat))), md: 1, classe: "text-right");
            }));
            b.CloseComponent();
        }
    }

    private void RenderRateiosCentrosCusto(RenderTreeBuilder b)
    {
        // Same layout and blur behaviour as the plan splits, for the cost-centre rows.
        if (!movimentacaoAtual.RateiosCentrosCusto.Any())
        {
            AddMudText(b, 0, Texto("Nenhum centro de custo configurado. O rateio é obrigatório."), Typo.body2, Color.Secondary);
            return;
        }

        foreach (var ratCC in movimentacaoAtual.RateiosCentrosCusto)
        {
            b.OpenComponent<MudGrid>(1);
            b.AddComponentParameter(2, "Class", "align-center mb-2");
            b.AddAttribute(3, "ChildContent", (RenderFragment)(g =>
            {
                // The lookup lists every active cost centre, with no group filter, unlike the plan
                // lookup.
                AddItem(g, 0, i => AddCampoPesquisa(i, 0, ratCC.CentroCusto?.Nome, "Centro de Custo", () => AbrirPesquisa(TipoPesquisa.CentroCustoRateio, ratCC: ratCC), Margin.Dense), md: 5);
                AddItem(g, 1, i => AddCampoValor(i, 0, "Percentual (%)", ratCC.Percentual, v => ratCC.Percentual = v, () => ratCC.Valor = ValorDoPercentual(ratCC.Percentual)), md: 3);
                AddItem(g, 2, i => AddCampoValor(i, 0, "Valor (R$)", ratCC.Valor, v => ratCC.Valor = v, () => ratCC.Percentual = PercentualDoValor(ratCC.Valor, ratCC.Percentual)), md: 3);
                AddItem(g, 3, i => AddBotaoExcluir(i, 0, Clique(() => RemoverRateioCC(ratCC))), md: 1, classe: "text-right");
            }));
            b.CloseComponent();
        }
    }

    // ==========================================================
    // AUXILIARES DE RENDERIZAÇÃO
    // ==========================================================
    private EventCallback<MouseEventArgs> Clique(Action acao) => EventCallback.Factory.Create<MouseEventArgs>(this, acao);
    /// <summary>
    /// The async overload lets the callback await handlers such as PrepararExclusaoAsync before the
    /// page re-renders.
    /// </summary>
    private EventCallback<MouseEventArgs> Clique(Func<Task> acao) => EventCallback.Factory.Create<MouseEventArgs>(this, acao);

    private static void AddChip(RenderTreeBuilder b, int seq, string texto, Color cor)
    {
        // The region gives the helper its own sequence-number space, so its numbers from 0 do not
        // clash with the caller's. Every helper below follows the same pattern.
        b.OpenRegion(seq);
        b.OpenComponent<MudChip<string>>(0);
        b.AddComponentParameter(1, "Color", (Color?)cor);
        b.AddComponentParameter(2, "Size", (Size?)Size.Small);
        b.AddAttribute(3, "ChildContent", Texto(texto));
        b.CloseComponent();
        b.CloseRegion();
    }

    /// <summary>
    /// The filter's select also offers "Todos" (an empty value, no type filter).
    /// </summary>
    private void AddSelectTipo(RenderTreeBuilder b, int seq, string valor, Action<string> alterar, bool comTodos)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudSelect<string>>(0);
        b.AddComponentParameter(1, "Label", "Tipo");
        b.AddComponentParameter(2, "Variant", Variant.Outlined);
        // The filter version is dense, to line up with the other filter fields.
        b.AddComponentParameter(3, "Margin", comTodos ? Margin.Dense : Margin.None);
        b.AddComponentParameter(4, "Value", valor);
        b.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, alterar));
        b.AddAttribute(6, "ChildContent", (RenderFragment)(s =>
        {
            // The empty value stands for all types; the movement form leaves it out.
            if (comTodos) AddOpcao(s, 0, "", "Todos");
            AddOpcao(s, 1, "Entrada", "Entrada (+)");
            AddOpcao(s, 2, "Saída", "Saída (-)");
        }));
        b.CloseComponent();
        b.CloseRegion();
    }

    private static void AddOpcao(RenderTreeBuilder b, int seq, string valor, string texto)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudSelectItem<string>>(0);
        b.AddComponentParameter(1, "Value", valor);
        b.AddAttribute(2, "ChildContent", Texto(texto));
        b.CloseComponent();
        b.CloseRegion();
    }

    /// <summary>
    /// A read-only text field; values change only through the modal or the clear action.
    /// </summary>
    private void AddCampoPesquisa(RenderTreeBuilder b, int seq, string? valor, string rotulo, Func<Task> abrir, Margin margem = Margin.None, Action? limpar = null)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudTextField<string>>(0);
        b.AddComponentParameter(1, "Value", valor);
        b.AddComponentParameter(2, "Label", rotulo);
        b.AddComponentParameter(3, "Variant", Variant.Outlined);
        b.AddComponentParameter(4, "Margin", margem);
        b.AddComponentParameter(5, "ReadOnly", true);
        b.AddComponentParameter(6, "Adornment", Adornment.End);
        // With a clear action and a value, the end icon is Clear; otherwise it is Search. For
        // example, a filter document already chosen shows Clear, one click empties it, and the
        // next click opens the search.
        b.AddComponentParameter(7, "AdornmentIcon", limpar == null || string.IsNullOrEmpty(valor) ? Icons.Material.Filled.Search : Icons.Material.Filled.Clear);
        b.AddComponentParameter(8, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
        {
            if (limpar == null || string.IsNullOrEmpty(valor))
                await abrir();
            else
                limpar();
        }));
        // Only fields given a clear action get the built-in clear button, which runs the same
        // action.
        if (limpar != null)
        {
            b.AddComponentParameter(9, "Clearable", true);
            b.AddComponentParameter(10, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, limpar));
        }
        b.CloseComponent();
        b.CloseRegion();
    }

    private void AddCampoTexto(RenderTreeBuilder b, int seq, string rotulo, string? valor, Action<string> alterar, Margin margem = Margin.None, int linhas = 1)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudTextField<string>>(0);
        b.AddComponentParameter(1, "Label", rotulo);
        b.AddComponentParameter(2, "Variant", Variant.Outlined);
        b.AddComponentParameter(3, "Margin", margem);
        // Lines above one gives a multi-line field; the Observações field uses two.
        b.AddComponentParameter(4, "Lines", linhas);
        b.AddComponentParameter(5, "Value", valor);
        b.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, alterar));
        b.CloseComponent();
        b.CloseRegion();
    }

    private void AddCampoData(RenderTreeBuilder b, int seq, string rotulo, DateTime? data, Action<DateTime?> alterar, Margin margem = Margin.None, string? formato = null)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudDatePicker>(0);
        b.AddComponentParameter(1, "Label", rotulo);
        b.AddComponentParameter(2, "Variant", Variant.Outlined);
        b.AddComponentParameter(3, "Margin", margem);
        // The filter pickers pass no format and use the picker's default; the movement's date uses
        // dd/MM/yyyy.
        if (formato != null) b.AddComponentParameter(4, "DateFormat", formato);
        b.AddComponentParameter(5, "Date", data);
        b.AddComponentParameter(6, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, alterar));
        b.CloseComponent();
        b.CloseRegion();
    }

    private void AddCampoValor(RenderTreeBuilder b, int seq, string rotulo, decimal valor, Action<decimal> alterar, Action aoSair)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudNumericField<decimal>>(0);
        b.AddComponentParameter(1, "Label", rotulo);
        b.AddComponentParameter(2, "Variant", Variant.Outlined);
        b.AddComponentParameter(3, "Margin", Margin.Dense);
        b.AddComponentParameter(4, "Step", 0.01m);
        // OnBlur runs aoSair, which is how a split's percentage and value recompute each other.
        b.AddComponentParameter(5, "OnBlur", EventCallback.Factory.Create<FocusEventArgs>(this, aoSair));
        b.AddComponentParameter(6, "Value", valor);
        b.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<decimal>(this, alterar));
        b.CloseComponent();
        b.CloseRegion();
    }

    /// <summary>
    /// Nullable, unlike AddCampoValor, so an emptied field becomes null rather than zero.
    /// </summary>
    private void AddCampoValorOpcional(RenderTreeBuilder b, int seq, string rotulo, decimal? valor, Action<decimal?> alterar)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudNumericField<decimal?>>(0);
        b.AddComponentParameter(1, "Label", rotulo);
        b.AddComponentParameter(2, "Variant", Variant.Outlined);
        b.AddComponentParameter(3, "Margin", Margin.Dense);
        b.AddComponentParameter(4, "HideSpinButtons", true);
        b.AddComponentParameter(5, "Value", valor);
        b.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, alterar));
        b.CloseComponent();
        b.CloseRegion();
    }

    /// <summary>
    /// Each id is paired with the name shown in its read-only field; an empty type means all.
    /// </summary>
    private class FiltroMovimentacoes
    {
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public string TipoMovimentacao { get; set; } = "";
        public int? DocumentoId { get; set; }
        public string NomeDocumento { get; set; } = "";
        public string NumeroDocumento { get; set; } = "";
        /// <summary>
        /// The value bounds are passed as they stand, with null meaning no bound on that side.
        /// </summary>
        public decimal? ValorMinimo { get; set; }
        public decimal? ValorMaximo { get; set; }
    }
}
