/*
 * Provides a routed Blazor page where an authorized user searches payable installments and then
 * records or deletes surcharge and discount entries on one chosen installment. On start it loads
 * the lookup lists once and runs a first query. After that it switches between a query view and an
 * edit view through visaoAtual, and the edit view always works on parcelaAtual. One shared lookup
 * modal fills either the filter fields or the financial-plan fields of the draft entry, with
 * pesquisaAtual and visaoAtual deciding where a selection lands. The whole UI is built by hand in
 * BuildRenderTree through small static helpers, each wrapped in a region so its own sequence
 * numbers start at zero.
 */
using System.Globalization;
using Horizon.Application.Interfaces.Repositories.ContasPagar;
using Horizon.Application.Services.Essenciais;
using Horizon.Application.Services.ContasPagar;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.ContasPagar;

/// <summary>
/// Access is granted to a user in any one of the roles in the comma-separated list; a user in none
/// of them never reaches this component.
/// </summary>
[Authorize(Roles = "ContasPagar.AcrescismoDescontosPagar,Administrador")]
[Route("/acrescimos-descontos-pagar")]
public class AcrescimosDescontosPagarPage : ComponentBase
{
    // Views do sistema de contas a pagar
    private enum VisaoAtiva { Consulta, Cadastro }
    /// <summary>
    /// BuildRenderTree reads this on every render to choose the view. The edit view is drawn only
    /// when parcelaAtual is also set, so setting this alone shows neither the edit view nor the
    /// query view.
    /// </summary>
    private VisaoAtiva visaoAtual = VisaoAtiva.Consulta;

    /// <summary>
    /// Holds one flattened row of the query table, built by ConsultarAsync. It keeps the source
    /// entity in ParcelaEntity so the Edit button can open the installment without another lookup
    /// and can read Quitada to disable itself.
    /// </summary>
    public class ParcelaAcrescimoDto
    {
        public string TituloCodigo { get; set; } = "";
        public int Id { get; set; }
        public int NumeroParcela { get; set; }
        public string CredorNome { get; set; } = "";
        public DateTime? DataVencimento { get; set; }
        public decimal ValorParcela { get; set; }
        /// <summary>
        /// Filled by ConsultarAsync as ValorParcela + ValorAcrescimoIncremental -
        /// ValorDescontoIncremental. For example, 100,00 + 10,00 - 5,00 gives 105,00.
        /// </summary>
        public decimal ValorLiquidoAtual { get; set; }
        /// <summary>
        /// Marked null! because every instance is created by ConsultarAsync with this property
        /// assigned.
        /// </summary>
        public ParcelaTituloPagar ParcelaEntity { get; set; } = null!;
    }

    /// <summary>
    /// Holds the query criteria. For each lookup, the Id is what the query uses and the Nome is
    /// only the text shown in the field. ReceberSelecaoModal sets the two together and LimparFiltro
    /// clears them together. NumeroDocumento and NumeroTitulo are typed directly by the user.
    /// </summary>
    public class FiltroAcrescimo
    {
        public string NomeTitularidade { get; set; } = string.Empty;
        public int? TitularidadeId { get; set; }
        public string NomeCentroCusto { get; set; } = string.Empty;
        public int? CentroCustoId { get; set; }
        public string NomeCredor { get; set; } = string.Empty;
        public int? CredorId { get; set; }
        public string NomeDocumento { get; set; } = string.Empty;
        public int? DocumentoId { get; set; }
        public string NumeroDocumento { get; set; } = string.Empty;
        public string NumeroTitulo { get; set; } = string.Empty;
    }

    /// <summary>
    /// Replaced by a new instance in LimparTodosFiltros, so this reference should not be cached
    /// elsewhere.
    /// </summary>
    private FiltroAcrescimo filtro = new();

    /// <summary>
    /// Bound to the query table. A successful query replaces it; a failed query leaves the previous
    /// rows in place.
    /// </summary>
    private List<ParcelaAcrescimoDto> Parcelas = new();

    /// <summary>
    /// Passed as the plan-type argument when OnInitializedAsync loads the financial plans.
    /// </summary>
    private const string TipoPlanoPermitido = "A";
    /// <summary>
    /// Code prefix a plan must start with to be offered. For example, a plan coded "2.01" is kept,
    /// while one coded "1.05" is dropped.
    /// </summary>
    private const string GrupoPlanos = "2";

    /// <summary>
    /// Formats every amount on the page. With N2, 1234.5 prints as "1.234,50"; with C2, it prints
    /// as "R$ 1.234,50".
    /// </summary>
    private static readonly CultureInfo Br = new("pt-BR");

    // Dependências (Injeções)
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = null!;
    [Inject] private CentroCustoService CentroCustoService { get; set; } = null!;
    [Inject] private DocumentoService DocumentoService { get; set; } = null!;
    [Inject] private TitularidadeService TitularidadeService { get; set; } = null!;
    [Inject] private CredorService CredorService { get; set; } = null!;
    /// <summary>
    /// Loads, saves and deletes the entries of one installment. After every save or delete the page
    /// reloads from this service instead of changing Evolucoes itself.
    /// </summary>
    [Inject] private AcrescimoDescontoPagarService Service { get; set; } = null!;
    /// <summary>
    /// Supplies the installments for the query. The code below reads TituloPagar, its Credor, its
    /// NumeroDocumento and its RateiosCentrosCusto from each one it returns.
    /// </summary>
    [Inject] private IConsultaTituloPagarRepository ConsultaRepository { get; set; } = null!;
    /// <summary>
    /// Passed to the table's Loading flag. It is true only while ConsultarAsync is awaiting the
    /// repository.
    /// </summary>
    private bool carregando;

    // Estado da edição
    private ParcelaTituloPagar? parcelaAtual;
    /// <summary>
    /// Entries of parcelaAtual as last loaded from the service. It feeds the history table and the
    /// TotalAcrescimos, TotalDescontos and LiquidoAtual summaries.
    /// </summary>
    private List<AcrescimoDescontoParcelaPagar> Evolucoes = new();
    /// <summary>
    /// Draft bound to the new-entry form. It is reset when an installment is opened, after a
    /// successful save and when returning to the query view.
    /// </summary>
    private AcrescimoDescontoParcelaPagar novaEvolucao = NovaEvolucaoVazia();
    /// <summary>
    /// True during RegistrarAsync. It disables the register button so a second submission cannot
    /// start while the first is still awaiting the service.
    /// </summary>
    private bool salvando;

    private bool exibirModalPesquisa = false;
    private enum TipoPesquisa { Titularidade, CentroCusto, Credor, Documento, PlanoAcrescimo, PlanoDesconto }
    private TipoPesquisa pesquisaAtual;
    /// <summary>
    /// Points at whichever lookup list AbrirPesquisa picked. It stays null until the first time a
    /// lookup is opened, and is passed to the modal on every render.
    /// </summary>
    private System.Collections.IEnumerable itensPesquisa = null!;
    private string tituloModalPesquisa = "";
    /// <summary>
    /// These four lists stay null until OnInitializedAsync has loaded them. They are loaded once
    /// per page instance, so records added later appear only after the page is created again.
    /// </summary>
    private List<Titularidade> listaTitularidades = null!;
    private List<CentroCusto> listaCentrosCusto = null!;
    private List<Credor> listaCredores = null!;
    private List<Documento> listaDocumentos = null!;
    /// <summary>
    /// Shared by both the surcharge and the discount plan lookups; AbrirPesquisa gives the two only
    /// different modal titles.
    /// </summary>
    private List<PlanoFinanceiro> listaPlanos = new();
    private decimal TotalAcrescimos => Evolucoes.Sum(e => e.ValorAcrescimo);
    private decimal TotalDescontos => Evolucoes.Sum(e => e.ValorDesconto);
    /// <summary>
    /// Net value shown in the summary, as base value + surcharges - discounts. For example, 100,00
    /// + 15,00 - 5,00 = 110,00. With no installment open, the base is 0.
    /// </summary>
    private decimal LiquidoAtual => (parcelaAtual?.ValorParcela ?? 0m) + TotalAcrescimos - TotalDescontos;

    /// <summary>
    /// Adapts the non-nullable DataRegistro of the draft to the nullable value the date picker
    /// uses. Clearing the picker stores today's date instead of leaving the date empty.
    /// </summary>
    private DateTime? DataRegistroNullable
    {
        get => novaEvolucao.DataRegistro;
        set => novaEvolucao.DataRegistro = value ?? DateTime.Today;
    }

    /// <summary>
    /// Builds a blank draft whose date is today. Id, values and plans keep their defaults, so a
    /// fresh draft carries no Id of its own.
    /// </summary>
    private static AcrescimoDescontoParcelaPagar NovaEvolucaoVazia() => new()
    {
        DataRegistro = DateTime.Today
    };

    /// <summary>
    /// Loads the five lookup sources one after another, then runs the first query with the empty
    /// filter. The lists must be ready before any lookup modal is opened.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
        listaCredores = await CredorService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
        var todosPlanos = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", TipoPlanoPermitido, "Ativos");
        // Keeps only plans whose code starts with GrupoPlanos and sorts them by code, so both plan
        // lookups list them in code order.
        listaPlanos = todosPlanos.Where(p => p.Codigo.StartsWith(GrupoPlanos)).OrderBy(p => p.Codigo).ToList();

        await ConsultarAsync();
    }

    // -------------------- Consulta --------------------

    private async Task ConsultarAsync()
    {
        // Set before the await, so the table shows its loading state while the repository call is
        // in progress.
        carregando = true;
        try
        {
            // The repository receives the creditor, document and holder Ids and the title number;
            // the last two arguments are always null. Cost center and document number are not
            // passed, so they are applied to the returned list below. The cost-center filter keeps
            // an installment when any apportionment of its title uses the chosen center.
            var lista = await ConsultaRepository.ConsultarParcelasAsync(
                filtro.CredorId, filtro.DocumentoId, filtro.TitularidadeId,
                filtro.NumeroTitulo, null, null);

            // filtros client-side que o repositório não cobre
            if (filtro.CentroCustoId.HasValue)
                lista = lista.Where(p => p.TituloPagar.RateiosCentrosCusto
                    .Any(r => r.CentroCustoId == filtro.CentroCustoId.Value)).ToList();

            // Keeps rows whose document number contains the typed text, ignoring case; a null
            // document number counts as empty. For example, "ab" matches "NF-AB12".
            if (!string.IsNullOrWhiteSpace(filtro.NumeroDocumento))
                lista = lista.Where(p => (p.TituloPagar.NumeroDocumento ?? "")
                    .Contains(filtro.NumeroDocumento, StringComparison.OrdinalIgnoreCase)).ToList();

            // Projects each entity into a row DTO and keeps the entity itself in ParcelaEntity for
            // the edit view.
            Parcelas = lista.Select(p => new ParcelaAcrescimoDto
            {
                    Id = p.Id,
                    TituloCodigo = p.TituloPagar.Codigo,
                    NumeroParcela = p.NumeroParcela,
                    CredorNome = p.TituloPagar.Credor.Nome,
                    DataVencimento = p.DataVencimento,
                    ValorParcela = p.ValorParcela,
                    ValorLiquidoAtual = p.ValorParcela + p.ValorAcrescimoIncremental - p.ValorDescontoIncremental,
                    ParcelaEntity = p
                }).ToList();
        }
        catch (Exception ex)
        {
            // Any failure, including one thrown while mapping the rows, is shown as an error
            // message. The finally block still clears carregando so the table stops loading.
            Snackbar.Add($"Erro ao consultar parcelas: {ex.Message}", Severity.Error);
        }
        finally { carregando = false; }
    }

    private async Task LimparTodosFiltros()
    {
        // A new instance clears every Id and display name at once, and the query then runs with no
        // criteria set.
        filtro = new FiltroAcrescimo();
        await ConsultarAsync();
    }

    // -------------------- Abertura / encerramento do cadastro --------------------

    private async Task AbrirCadastroAsync(ParcelaAcrescimoDto dto)
    {
        // The installment is set and its entries are loaded before the view switches. If loading
        // fails, the page stays on the query view and shows the error.
        try
        {
            parcelaAtual = dto.ParcelaEntity;
            novaEvolucao = NovaEvolucaoVazia();
            await CarregarEvolucoesAsync();
            visaoAtual = VisaoAtiva.Cadastro;
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Erro ao abrir a parcela: {ex.Message}", Severity.Error);
        }
    }

    /// <summary>
    /// Clears all edit state and queries again, so the net values in the table reflect any entries
    /// added or deleted while editing.
    /// </summary>
    private async Task VoltarConsultaAsync()
    {
        visaoAtual = VisaoAtiva.Consulta;
        parcelaAtual = null;
        Evolucoes = new List<AcrescimoDescontoParcelaPagar>();
        novaEvolucao = NovaEvolucaoVazia();
        await ConsultarAsync();
    }

    // -------------------- Cadastro de evolução --------------------

    private async Task CarregarEvolucoesAsync()
    {
        // With no installment open, this does nothing and Evolucoes keeps whatever it held.
        if (parcelaAtual == null) return;
        // Replaces the list as a whole, so the history table and the three totals recompute from
        // the service's current data.
        Evolucoes = await Service.ObterEvolucoesPorParcelaAsync(parcelaAtual.Id);
    }

    private async Task RegistrarAsync()
    {
        // Only an open installment can receive an entry, because the command needs its Id.
        if (parcelaAtual == null) return;

        salvando = true;
        try
        {
            // Builds the command from the draft plus the open installment's Id, passing each
            // plan's Id rather than the plan object.
            var command = new Horizon.Application.DTOs.ContasPagar.SalvarAcrescimoDescontoCommand(
                novaEvolucao.Id,
                parcelaAtual.Id,
                novaEvolucao.DataRegistro,
                novaEvolucao.ValorAcrescimo,
                novaEvolucao.PlanoFinanceiroAcrescimoId,
                novaEvolucao.ValorDesconto,
                novaEvolucao.PlanoFinanceiroDescontoId,
                novaEvolucao.ValorLiquidoAtual);

            // Order matters: save, reload the entries, then reset the draft. If the save throws,
            // the draft is kept so the user can correct it and try again.
            await Service.SalvarEvolucaoAsync(command);
            await CarregarEvolucoesAsync();
            novaEvolucao = NovaEvolucaoVazia();
            Snackbar.Add("Lançamento registrado com sucesso!", Severity.Success);
        }
        catch (InvalidOperationException ex)
        {
            // InvalidOperationException is shown as a warning with its own message. Any other
            // exception is shown as an error with a prefix.
            Snackbar.Add(ex.Message, Severity.Warning);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Erro ao registrar: {ex.Message}", Severity.Error);
        }
        finally { salvando = false; }
    }

    private async Task RemoverAsync(AcrescimoDescontoParcelaPagar evolucao)
    {
        // ShowMessageBoxAsync returns a nullable bool, so closing the box without choosing gives
        // null rather than false.
        var confirmar = await DialogService.ShowMessageBoxAsync(
            "Confirmar Exclusão",
            "Excluir este lançamento de acréscimo/desconto? O valor líquido da parcela será recalculado.",
            yesText: "Sim, Excluir", noText: "Cancelar");
        // Only an explicit yes goes on; both no and a dismissed box stop here.
        if (confirmar != true) return;

        try
        {
            // Deletes the entry by Id, then reloads the list so the totals are recomputed from the
            // service's data.
            await Service.ExcluirEvolucaoAsync(evolucao.Id);
            await CarregarEvolucoesAsync();
            Snackbar.Add("Lançamento excluído.", Severity.Success);
        }
        catch (InvalidOperationException ex)
        {
            Snackbar.Add(ex.Message, Severity.Warning);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Erro ao excluir: {ex.Message}", Severity.Error);
        }
    }

    /// <summary>
    /// Clears both the plan Id and the plan object, so the field text and the command sent on save
    /// stay in step. Other lookup types are ignored.
    /// </summary>
    private void LimparPlano(TipoPesquisa tipo)
    {
        if (tipo == TipoPesquisa.PlanoAcrescimo)
        {
            novaEvolucao.PlanoFinanceiroAcrescimoId = null;
            novaEvolucao.PlanoFinanceiroAcrescimo = null;
        }
        else if (tipo == TipoPesquisa.PlanoDesconto)
        {
            novaEvolucao.PlanoFinanceiroDescontoId = null;
            novaEvolucao.PlanoFinanceiroDesconto = null;
        }
    }

    // -------------------- Pesquisa de modal --------------------

    private void AbrirPesquisa(TipoPesquisa tipo)
    {
        // Remembered so ReceberSelecaoModal knows which field the user's selection should fill.
        pesquisaAtual = tipo;
        if (tipo == TipoPesquisa.Credor)          { itensPesquisa = listaCredores;    tituloModalPesquisa = "Credores"; }
        else if (tipo == TipoPesquisa.Titularidade) { itensPesquisa = listaTitularidades; tituloModalPesquisa = "Titularidades"; }
        else if (tipo == TipoPesquisa.CentroCusto) { itensPesquisa = listaCentrosCusto; tituloModalPesquisa = "Centros de Custo"; }
        else if (tipo == TipoPesquisa.Documento)   { itensPesquisa = listaDocumentos;   tituloModalPesquisa = "Documentos"; }
        else if (tipo == TipoPesquisa.PlanoAcrescimo) { itensPesquisa = listaPlanos; tituloModalPesquisa = "Plano Financeiro do Acréscimo"; }
        else if (tipo == TipoPesquisa.PlanoDesconto)  { itensPesquisa = listaPlanos; tituloModalPesquisa = "Plano Financeiro do Desconto"; }
        // The modal is rendered in every view; this flag only makes it visible through its
        // Exibindo parameter.
        exibirModalPesquisa = true;
    }

    /// <summary>
    /// Only hides the modal. Selections are handled by ReceberSelecaoModal, and closing changes no
    /// field.
    /// </summary>
    private void FecharModalPesquisa() => exibirModalPesquisa = false;

    /// <summary>
    /// Handles only the four filter lookups; plan types fall through unchanged. It does not query
    /// again, so the table changes only after Consultar is pressed.
    /// </summary>
    private void LimparFiltro(TipoPesquisa tipo)
    {
        if (tipo == TipoPesquisa.Credor)          { filtro.CredorId = null;      filtro.NomeCredor = ""; }
        else if (tipo == TipoPesquisa.Titularidade) { filtro.TitularidadeId = null; filtro.NomeTitularidade = ""; }
        else if (tipo == TipoPesquisa.CentroCusto) { filtro.CentroCustoId = null; filtro.NomeCentroCusto = ""; }
        else if (tipo == TipoPesquisa.Documento)   { filtro.DocumentoId = null;   filtro.NomeDocumento = ""; }
    }

    /// <summary>
    /// Routes a selection by both the active view and the open lookup. The selection is ignored if
    /// its runtime type does not match the lookup that was opened. Filter selections do not start a
    /// query by themselves.
    /// </summary>
    private void ReceberSelecaoModal(object selecionado)
    {
        if (visaoAtual == VisaoAtiva.Consulta)
        {
            if (pesquisaAtual == TipoPesquisa.Credor && selecionado is Credor c)
            {
                filtro.CredorId = c.Id;
                filtro.NomeCredor = c.Nome;
            }
            else if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade t)
            {
                filtro.TitularidadeId = t.Id;
                filtro.NomeTitularidade = t.Nome;
            }
            else if (pesquisaAtual == TipoPesquisa.CentroCusto && selecionado is CentroCusto cc)
            {
                filtro.CentroCustoId = cc.Id;
                filtro.NomeCentroCusto = cc.Nome;
            }
            else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento d)
            {
                filtro.DocumentoId = d.Id;
                filtro.NomeDocumento = d.Nome;
            }
        }
        else if (visaoAtual == VisaoAtiva.Cadastro)
        {
            if (pesquisaAtual == TipoPesquisa.PlanoAcrescimo && selecionado is PlanoFinanceiro pfAcr)
            {
                novaEvolucao.PlanoFinanceiroAcrescimoId = pfAcr.Id;
                novaEvolucao.PlanoFinanceiroAcrescimo = pfAcr;
            }
            else if (pesquisaAtual == TipoPesquisa.PlanoDesconto && selecionado is PlanoFinanceiro pfDesc)
            {
                novaEvolucao.PlanoFinanceiroDescontoId = pfDesc.Id;
                novaEvolucao.PlanoFinanceiroDesconto = pfDesc;
            }
        }
    }

    /// <summary>
    /// Passed to the modal as its code accessor. Any type not listed here shows an empty code.
    /// </summary>
    private string GetCodigoItem(object obj)
    {
        if (obj is Credor c) return c.Codigo;
        if (obj is Titularidade t) return t.Codigo;
        if (obj is CentroCusto cc) return cc.Codigo;
        if (obj is Documento d) return d.Codigo;
        if (obj is PlanoFinanceiro pf) return pf.Codigo;
        return "";
    }

    /// <summary>
    /// Passed to the modal as its description accessor. Plans show Descricao while the other types
    /// show Nome, and unlisted types show an empty string.
    /// </summary>
    private string GetDescricaoItem(object obj)
    {
        if (obj is Credor c) return c.Nome;
        if (obj is Titularidade t) return t.Nome;
        if (obj is CentroCusto cc) return cc.Nome;
        if (obj is Documento d) return d.Nome;
        if (obj is PlanoFinanceiro pf) return pf.Descricao;
        return "";
    }

    // -------------------- Layout --------------------

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers in this method are fixed constants. Calls into helpers are wrapped
        // in regions so each helper can start its own numbering at zero without clashing with
        // these.
        builder.OpenComponent<PageTitle>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(0, "Acréscimos e Descontos - Contas a Pagar")));
        builder.CloseComponent();

        // Needed because RenderTexto uses sequence numbers from zero, which would otherwise
        // collide with the numbers used here.
        builder.OpenRegion(2);
        RenderTexto(builder, Typo.h4, null, "mb-4", texto => texto.AddContent(0, "Contas a Pagar · Acréscimos e Descontos"));
        builder.CloseRegion();

        builder.OpenComponent<MudDivider>(3);
        builder.AddComponentParameter(4, "Class", "mb-4");
        builder.CloseComponent();

        // Exactly one view is drawn. The edit view also requires parcelaAtual, which is why
        // RenderCadastro can assume it is set.
        if (visaoAtual == VisaoAtiva.Consulta)
        {
            builder.OpenComponent<MudPaper>(5);
            builder.AddComponentParameter(6, "Class", "pa-4 mb-6");
            builder.AddComponentParameter(7, "Elevation", 3);
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)RenderFiltros);
            builder.CloseComponent();

            builder.OpenRegion(9);
            RenderTabelaParcelas(builder);
            builder.CloseRegion();
        }
        else if (visaoAtual == VisaoAtiva.Cadastro && parcelaAtual != null)
        {
            builder.OpenComponent<MudPaper>(10);
            builder.AddComponentParameter(11, "Class", "pa-6");
            builder.AddComponentParameter(12, "Elevation", 3);
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)RenderCadastro);
            builder.CloseComponent();
        }

        // Rendered after either view and fed the current lookup state on every render, so opening
        // a lookup only needs to change fields and re-render.
        builder.OpenComponent<ModalPesquisaGenerica>(14);
        builder.AddComponentParameter(15, "Exibindo", exibirModalPesquisa);
        builder.AddComponentParameter(16, "TituloModal", tituloModalPesquisa);
        builder.AddComponentParameter(17, "Itens", itensPesquisa);
        builder.AddComponentParameter(18, "GetCodigo", (Func<object, string>)GetCodigoItem);
        builder.AddComponentParameter(19, "GetDescricao", (Func<object, string>)GetDescricaoItem);
        // Both callbacks are created with this page as receiver, so the page re-renders after a
        // selection or a close and the fields show the new values.
        builder.AddComponentParameter(20, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
        builder.AddComponentParameter(21, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays the filters out on a 12-column grid. The first row holds three fields of width 4 (4+4+4
    /// = 12). The next three fields have width 3 (3+3+3 = 9) and share the second row. Each field
    /// is full width on extra-small screens.
    /// </summary>
    private void RenderFiltros(RenderTreeBuilder builder)
    {
        RenderTexto(builder, Typo.h6, null, "mb-4", texto => texto.AddContent(0, "Filtros de Pesquisa"));

        builder.OpenRegion(1);
        RenderGrid(builder, null, grid =>
        {
            RenderItem(grid, 12, 4, item => RenderCampoPesquisa(item, "Titularidade", filtro.NomeTitularidade,
                () => AbrirPesquisa(TipoPesquisa.Titularidade), () => LimparFiltro(TipoPesquisa.Titularidade)));
            RenderItem(grid, 12, 4, item => RenderCampoPesquisa(item, "Centro de Custo", filtro.NomeCentroCusto,
                () => AbrirPesquisa(TipoPesquisa.CentroCusto), () => LimparFiltro(TipoPesquisa.CentroCusto)));
            RenderItem(grid, 12, 4, item => RenderCampoPesquisa(item, "Credor", filtro.NomeCredor,
                () => AbrirPesquisa(TipoPesquisa.Credor), () => LimparFiltro(TipoPesquisa.Credor)));
            RenderItem(grid, 12, 3, item => RenderCampoPesquisa(item, "Documento", filtro.NomeDocumento,
                () => AbrirPesquisa(TipoPesquisa.Documento), () => LimparFiltro(TipoPesquisa.Documento)));
            // Typed text goes straight into filtro on each value change, but no query runs until
            // the Consultar button is pressed.
            RenderItem(grid, 12, 3, item => RenderCampoTexto(item, "Nº do Documento", filtro.NumeroDocumento,
                valor => filtro.NumeroDocumento = valor));
            RenderItem(grid, 12, 3, item => RenderCampoTexto(item, "Nº do Título", filtro.NumeroTitulo,
                valor => filtro.NumeroTitulo = valor));
        });
        builder.CloseRegion();

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "mt-4 d-flex gap-2");

        builder.OpenComponent<MudButton>(4);
        builder.AddComponentParameter(5, "Variant", Variant.Filled);
        builder.AddComponentParameter(6, "Color", Color.Primary);
        builder.AddComponentParameter(7, "StartIcon", Icons.Material.Filled.Search);
        // ConsultarAsync takes no arguments, so the mouse event data is dropped when the button is
        // clicked.
        builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConsultarAsync));
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(rotulo => rotulo.AddContent(0, "Consultar")));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(10);
        builder.AddComponentParameter(11, "Variant", Variant.Outlined);
        builder.AddComponentParameter(12, "Color", Color.Secondary);
        builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LimparTodosFiltros));
        builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(rotulo => rotulo.AddContent(0, "Limpar Tudo")));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderTabelaParcelas(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTable<ParcelaAcrescimoDto>>(0);
        // Items is Parcelas, so each successful query re-renders the table with its new rows.
        builder.AddComponentParameter(1, "Items", Parcelas);
        builder.AddComponentParameter(2, "Hover", true);
        builder.AddComponentParameter(3, "Dense", true);
        builder.AddComponentParameter(4, "Striped", true);
        builder.AddComponentParameter(5, "Loading", carregando);
        builder.AddComponentParameter(6, "Elevation", 3);
        builder.AddComponentParameter(7, "HeaderContent", (RenderFragment)(cabecalho =>
        {
            RenderTh(cabecalho, "Título");
            RenderTh(cabecalho, "Parcela");
            RenderTh(cabecalho, "Credor");
            RenderTh(cabecalho, "Vencimento");
            RenderTh(cabecalho, "Vlr. Original (R$)", true);
            RenderTh(cabecalho, "Vlr. Líquido Atual (R$)", true);
            RenderTh(cabecalho, "Ações", true);
        }));
        // Each row is rendered from one DTO. The Ações column holds the button that opens the edit
        // view for that row.
        builder.AddComponentParameter(8, "RowTemplate", (RenderFragment<ParcelaAcrescimoDto>)(context => linha =>
        {
            RenderTd(linha, "Título", false, td =>
            {
                td.OpenElement(0, "strong");
                td.AddContent(1, context.TituloCodigo);
                td.CloseElement();
            });
            RenderTd(linha, "Parcela", false, td => td.AddContent(0, context.NumeroParcela));
            RenderTd(linha, "Credor", false, td => td.AddContent(0, context.CredorNome));
            // A missing due date shows as "-" instead of an empty cell.
            RenderTd(linha, "Vencimento", false, td => td.AddContent(0, context.DataVencimento?.ToString("dd/MM/yyyy") ?? "-"));
            RenderTd(linha, "Vlr. Original (R$)", true, td => td.AddContent(0, context.ValorParcela.ToString("N2", Br)));
            RenderTd(linha, "Vlr. Líquido Atual (R$)", true, td => td.AddContent(0, context.ValorLiquidoAtual.ToString("N2", Br)));
            RenderTd(linha, "Ações", true, td =>
            {
                td.OpenComponent<MudButton>(0);
                td.AddComponentParameter(1, "Variant", Variant.Filled);
                td.AddComponentParameter(2, "Size", Size.Small);
                td.AddComponentParameter(3, "Color", Color.Warning);
                // A paid installment cannot be opened for editing from the table.
                td.AddComponentParameter(4, "Disabled", context.ParcelaEntity.Quitada);
                td.AddComponentParameter(5, "StartIcon", Icons.Material.Filled.Edit);
                // The lambda captures this row's DTO, so every button opens its own installment.
                td.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AbrirCadastroAsync(context)));
                td.AddComponentParameter(7, "ChildContent", (RenderFragment)(rotulo => rotulo.AddContent(0, "Editar")));
                td.CloseComponent();
            });
        }));
        builder.AddComponentParameter(9, "NoRecordsContent", (RenderFragment)(vazio =>
            RenderTexto(vazio, Typo.body2, Color.Secondary, null, texto => texto.AddContent(0, "Nenhuma parcela encontrada com estes filtros."))));
        // The pager hides the rows-per-page selector, so the table keeps its own page size.
        builder.AddComponentParameter(10, "PagerContent", (RenderFragment)(paginacao =>
        {
            paginacao.OpenComponent<MudTablePager>(0);
            paginacao.AddComponentParameter(1, "HideRowsPerPage", true);
            paginacao.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderCadastro(RenderTreeBuilder builder)
    {
        // BuildRenderTree calls this method only when parcelaAtual is set. Copying it to a local
        // lets every lambda below refer to the same instance.
        var parcela = parcelaAtual!;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex justify-content-between align-items-center mb-4");
        RenderTexto(builder, Typo.h5, null, null, titulo =>
        {
            titulo.AddContent(0, "Acréscimos e Descontos · Título ");
            titulo.AddContent(1, parcela.TituloPagar.Codigo);
            titulo.AddContent(2, " · Parcela ");
            titulo.AddContent(3, parcela.NumeroParcela);
        });
        RenderBotaoVoltar(builder, "Voltar", null);
        builder.CloseElement();

        // The same Quitada flag also disables the date, plans, values, register button and delete
        // icons below, so a paid installment can only be viewed.
        if (parcela.Quitada)
        {
            builder.OpenComponent<MudAlert>(2);
            builder.AddComponentParameter(3, "Severity", Severity.Info);
            builder.AddComponentParameter(4, "Class", "mb-4");
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(alerta =>
                alerta.AddContent(0, "Parcela quitada: não é possível incluir nem excluir acréscimos ou descontos.")));
            builder.CloseComponent();
        }

        // The three cards use sequence numbers 6, 7 and 8 as distinct region keys, so their inner
        // numbering cannot collide.
        RenderCard(builder, 6, null, null,
            cabecalho => RenderTexto(cabecalho, Typo.subtitle1, Color.Primary, null, texto => texto.AddMarkupContent(0, "<strong>Dados da Parcela</strong>")),
            null,
            conteudo => RenderGrid(conteudo, null, grid =>
            {
                RenderItem(grid, 12, 2, item => RenderCampoLeitura(item, "Título", parcela.TituloPagar.Codigo));
                // Document, creditor and holder are read with null checks; when one is missing,
                // its read-only field is simply left empty.
                RenderItem(grid, 12, 3, item => RenderCampoLeitura(item, "Documento", parcela.TituloPagar.Documento?.Nome));
                RenderItem(grid, 12, 3, item => RenderCampoLeitura(item, "Nº Documento", parcela.TituloPagar.NumeroDocumento));
                RenderItem(grid, 12, 4, item => RenderCampoLeitura(item, "Credor", parcela.TituloPagar.Credor?.Nome));
                RenderItem(grid, 12, 4, item => RenderCampoLeitura(item, "Titularidade", parcela.TituloPagar.Titularidade?.Nome));
                RenderItem(grid, 12, 2, item => RenderCampoLeitura(item, "Parcela", parcela.NumeroParcela.ToString()));
                RenderItem(grid, 12, 3, item => RenderCampoLeitura(item, "Vencimento", parcela.DataVencimento?.ToString("dd/MM/yyyy") ?? "-"));
                // C2 under pt-BR prints the value with the R$ symbol and two decimals.
                RenderItem(grid, 12, 3, item => RenderCampoLeitura(item, "Valor Original", parcela.ValorParcela.ToString("C2", Br)));
            }));

        RenderCard(builder, 7, "border: 1px solid var(--mud-palette-warning);", "background-color: var(--mud-palette-warning-hover);",
            cabecalho => RenderTexto(cabecalho, Typo.subtitle1, null, null, texto => texto.AddMarkupContent(0, "<strong>Novo Lançamento</strong>")),
            acoes =>
            {
                acoes.OpenComponent<MudButton>(0);
                acoes.AddComponentParameter(1, "Variant", Variant.Outlined);
                acoes.AddComponentParameter(2, "Color", Color.Warning);
                acoes.AddComponentParameter(3, "Size", Size.Small);
                acoes.AddComponentParameter(4, "Class", "mt-2");
                acoes.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RegistrarAsync));
                // Disabled when the installment is paid, and also while a save is running.
                acoes.AddComponentParameter(6, "Disabled", parcela.Quitada || salvando);
                acoes.AddComponentParameter(7, "ChildContent", (RenderFragment)(rotulo => rotulo.AddContent(0, "Registrar Lançamento")));
                acoes.CloseComponent();
            },
            conteudo =>
            {
                RenderGrid(conteudo, "align-center mb-2", grid =>
                    RenderItem(grid, 12, 3, item =>
                    {
                        item.OpenComponent<MudDatePicker>(0);
                        item.AddComponentParameter(1, "Label", "Data");
                        item.AddComponentParameter(2, "Variant", Variant.Outlined);
                        item.AddComponentParameter(3, "Margin", Margin.Dense);
                        item.AddComponentParameter(4, "DateFormat", "dd/MM/yyyy");
                        item.AddComponentParameter(5, "Disabled", parcela.Quitada);
                        // The picker works through DataRegistroNullable, so clearing it falls back
                        // to today's date instead of leaving the draft without a date.
                        item.AddComponentParameter(6, "Date", DataRegistroNullable);
                        item.AddComponentParameter(7, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, valor => DataRegistroNullable = valor));
                        item.CloseComponent();
                    }));

                RenderTexto(conteudo, Typo.caption, Color.Error, "mb-1", texto => texto.AddMarkupContent(0, "<strong>ACRÉSCIMO</strong>"));
                RenderGrid(conteudo, "align-center mb-2", grid =>
                {
                    // Shows the chosen plan's CodigoDescricao. While no plan is chosen, the field
                    // is empty and its adornment opens the plan lookup.
                    RenderItem(grid, 12, 8, item => RenderCampoPesquisa(item, "Plano Financeiro do Acréscimo",
                        novaEvolucao.PlanoFinanceiroAcrescimo?.CodigoDescricao,
                        () => AbrirPesquisa(TipoPesquisa.PlanoAcrescimo), () => LimparPlano(TipoPesquisa.PlanoAcrescimo), parcela.Quitada));
                    // The amount is written straight into the draft on each change and is sent
                    // only when the entry is registered.
                    RenderItem(grid, 12, 4, item => RenderCampoValor(item, "Valor do Acréscimo (R$)", novaEvolucao.ValorAcrescimo,
                        parcela.Quitada, valor => novaEvolucao.ValorAcrescimo = valor));
                });

                RenderTexto(conteudo, Typo.caption, Color.Success, "mb-1", texto => texto.AddMarkupContent(0, "<strong>DESCONTO</strong>"));
                RenderGrid(conteudo, "align-center", grid =>
                {
                    RenderItem(grid, 12, 8, item => RenderCampoPesquisa(item, "Plano Financeiro do Desconto",
                        novaEvolucao.PlanoFinanceiroDesconto?.CodigoDescricao,
                        () => AbrirPesquisa(TipoPesquisa.PlanoDesconto), () => LimparPlano(TipoPesquisa.PlanoDesconto), parcela.Quitada));
                    RenderItem(grid, 12, 4, item => RenderCampoValor(item, "Valor do Desconto (R$)", novaEvolucao.ValorDesconto,
                        parcela.Quitada, valor => novaEvolucao.ValorDesconto = valor));
                });
            });

        RenderCard(builder, 8, "border: 1px solid var(--mud-palette-info);", "background-color: var(--mud-palette-info-hover);",
            cabecalho => RenderTexto(cabecalho, Typo.subtitle1, null, null, texto => texto.AddMarkupContent(0, "<strong>Histórico de Acréscimos e Descontos</strong>")),
            null,
            conteudo =>
            {
                // Rows come from Evolucoes, which is reloaded after each save or delete.
                conteudo.OpenComponent<MudTable<AcrescimoDescontoParcelaPagar>>(0);
                conteudo.AddComponentParameter(1, "Items", Evolucoes);
                conteudo.AddComponentParameter(2, "Dense", true);
                conteudo.AddComponentParameter(3, "Hover", true);
                conteudo.AddComponentParameter(4, "Elevation", 0);
                conteudo.AddComponentParameter(5, "HeaderContent", (RenderFragment)(colunas =>
                {
                    RenderTh(colunas, "Data");
                    RenderTh(colunas, "Acréscimo (R$)", true);
                    RenderTh(colunas, "Plano Fin. Acréscimo");
                    RenderTh(colunas, "Desconto (R$)", true);
                    RenderTh(colunas, "Plano Fin. Desconto");
                    RenderTh(colunas, "Líquido Atual (R$)", true);
                    RenderTh(colunas, null);
                }));
                conteudo.AddComponentParameter(6, "RowTemplate", (RenderFragment<AcrescimoDescontoParcelaPagar>)(ev => linha =>
                {
                    RenderTd(linha, "Data", false, td => td.AddContent(0, ev.DataRegistro.ToString("dd/MM/yyyy")));
                    RenderTd(linha, "Acréscimo (R$)", true, td => td.AddContent(0, ev.ValorAcrescimo.ToString("N2", Br)));
                    RenderTd(linha, "Plano Fin. Acréscimo", false, td => td.AddContent(0, ev.PlanoFinanceiroAcrescimo?.CodigoDescricao));
                    RenderTd(linha, "Desconto (R$)", true, td => td.AddContent(0, ev.ValorDesconto.ToString("N2", Br)));
                    RenderTd(linha, "Plano Fin. Desconto", false, td => td.AddContent(0, ev.PlanoFinanceiroDesconto?.CodigoDescricao));
                    // Each row shows the value stored on that entry, while the summary below
                    // recomputes the net value from the current totals.
                    RenderTd(linha, "Líquido Atual (R$)", true, td => td.AddContent(0, ev.ValorLiquidoAtual.ToString("N2", Br)));
                    RenderTd(linha, null, true, td =>
                    {
                        td.OpenComponent<MudIconButton>(0);
                        td.AddComponentParameter(1, "Icon", Icons.Material.Filled.Delete);
                        td.AddComponentParameter(2, "Color", Color.Error);
                        td.AddComponentParameter(3, "Size", Size.Small);
                        td.AddComponentParameter(4, "Disabled", parcela.Quitada);
                        // The lambda captures this row's entry, so the confirmation and deletion
                        // apply to the row that was clicked.
                        td.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoverAsync(ev)));
                        td.CloseComponent();
                    });
                }));
                conteudo.AddComponentParameter(7, "NoRecordsContent", (RenderFragment)(vazio =>
                    RenderTexto(vazio, Typo.body2, Color.Secondary, null, texto => texto.AddContent(0, "Nenhum acréscimo ou desconto registrado para esta parcela."))));
                conteudo.CloseComponent();
            });

        // Summary band. It reads the computed properties on each render, so the totals follow
        // Evolucoes without any extra state.
        builder.OpenComponent<MudPaper>(9);
        builder.AddComponentParameter(10, "Class", "pa-4 mb-4");
        builder.AddComponentParameter(11, "Elevation", 0);
        builder.AddComponentParameter(12, "Style", "background-color: var(--mud-palette-background-grey);");
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(resumo =>
        {
            resumo.OpenComponent<MudGrid>(0);
            resumo.AddComponentParameter(1, "Justify", Justify.FlexEnd);
            resumo.AddComponentParameter(2, "Class", "text-right");
            resumo.AddComponentParameter(3, "ChildContent", (RenderFragment)(grid =>
            {
                RenderItem(grid, 12, 3, item =>
                {
                    RenderTexto(item, Typo.caption, Color.Secondary, null, texto => texto.AddContent(0, "Valor Original"));
                    RenderTexto(item, Typo.h6, null, null, texto => texto.AddContent(0, parcela.ValorParcela.ToString("C2", Br)));
                }, "sm");
                RenderItem(grid, 12, 3, item =>
                {
                    RenderTexto(item, Typo.caption, Color.Secondary, null, texto => texto.AddContent(0, "Acréscimos"));
                    RenderTexto(item, Typo.h6, Color.Error, null, texto =>
                    {
                        texto.AddContent(0, "+ ");
                        texto.AddContent(1, TotalAcrescimos.ToString("C2", Br));
                    });
                }, "sm");
                RenderItem(grid, 12, 3, item =>
                {
                    RenderTexto(item, Typo.caption, Color.Secondary, null, texto => texto.AddContent(0, "Descontos"));
                    RenderTexto(item, Typo.h6, Color.Success, null, texto =>
                    {
                        texto.AddContent(0, "- ");
                        texto.AddContent(1, TotalDescontos.ToString("C2", Br));
                    });
                }, "sm");
                RenderItem(grid, 12, 3, item =>
                {
                    RenderTexto(item, Typo.caption, null, null, texto => texto.AddMarkupContent(0, "<strong>Valor Líquido Atual</strong>"));
                    RenderTexto(item, Typo.h5, Color.Error, null, texto =>
                    {
                        texto.OpenElement(0, "strong");
                        texto.AddContent(1, LiquidoAtual.ToString("C2", Br));
                        texto.CloseElement();
                    });
                }, "sm");
            }));
            resumo.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "d-flex gap-2");
        // Second back button at the bottom of the form; it uses the same handler as the one in the
        // header.
        RenderBotaoVoltar(builder, "Voltar para a Consulta", Size.Large);
        builder.CloseElement();
    }

    /// <summary>
    /// Both back buttons call VoltarConsultaAsync. The Size parameter is added only when a size is
    /// given, so MudButton's own default applies otherwise.
    /// </summary>
    private void RenderBotaoVoltar(RenderTreeBuilder builder, string texto, Size? tamanho)
    {
        builder.OpenComponent<MudButton>(0);
        builder.AddComponentParameter(1, "Color", Color.Default);
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        if (tamanho.HasValue) builder.AddComponentParameter(3, "Size", tamanho.Value);
        builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, VoltarConsultaAsync));
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(rotulo => rotulo.AddContent(0, texto)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps the card in a region keyed by sequencia, so several cards in one builder each get
    /// their own numbering. The style, header style and header actions are added only when they are
    /// not null.
    /// </summary>
    private static void RenderCard(RenderTreeBuilder builder, int sequencia, string? estilo, string? estiloCabecalho,
        RenderFragment cabecalho, RenderFragment? acoes, RenderFragment conteudo)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudCard>(0);
        builder.AddComponentParameter(1, "Class", "mb-4");
        builder.AddComponentParameter(2, "Elevation", 1);
        if (estilo != null) builder.AddComponentParameter(3, "Style", estilo);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardHeader>(0);
            if (estiloCabecalho != null) card.AddComponentParameter(1, "Style", estiloCabecalho);
            card.AddComponentParameter(2, "CardHeaderContent", cabecalho);
            if (acoes != null) card.AddComponentParameter(3, "CardHeaderActions", acoes);
            card.CloseComponent();

            card.OpenComponent<MudCardContent>(4);
            card.AddComponentParameter(5, "ChildContent", conteudo);
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The Class parameter is added only when a class is given; otherwise MudGrid keeps its
    /// defaults.
    /// </summary>
    private static void RenderGrid(RenderTreeBuilder builder, string? classe, RenderFragment conteudo)
    {
        builder.OpenComponent<MudGrid>(0);
        if (classe != null) builder.AddComponentParameter(1, "Class", classe);
        builder.AddComponentParameter(2, "ChildContent", conteudo);
        builder.CloseComponent();
    }

    /// <summary>
    /// Sets the xs width plus one more breakpoint, whose parameter name is given by tamanho. For
    /// example, (12, 4) gives full width on extra-small screens and 4 of 12 columns from md up.
    /// tamanho must match one of MudItem's breakpoint parameter names.
    /// </summary>
    private static void RenderItem(RenderTreeBuilder builder, int xs, int largura, RenderFragment conteudo, string tamanho = "md")
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", xs);
        builder.AddComponentParameter(2, tamanho, largura);
        builder.AddComponentParameter(3, "ChildContent", conteudo);
        builder.CloseComponent();
    }

    /// <summary>
    /// Color and Class are added only when supplied, so a null leaves MudText's own default in
    /// place.
    /// </summary>
    private static void RenderTexto(RenderTreeBuilder builder, Typo typo, Color? cor, string? classe, RenderFragment conteudo)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", typo);
        if (cor.HasValue) builder.AddComponentParameter(2, "Color", cor.Value);
        if (classe != null) builder.AddComponentParameter(3, "Class", classe);
        builder.AddComponentParameter(4, "ChildContent", conteudo);
        builder.CloseComponent();
    }

    /// <summary>
    /// A null text leaves the header cell empty, as used above the delete-icon column. direita
    /// right-aligns numeric columns with an inline style.
    /// </summary>
    private static void RenderTh(RenderTreeBuilder builder, string? texto, bool direita = false)
    {
        builder.OpenComponent<MudTh>(0);
        if (direita) builder.AddComponentParameter(1, "Style", "text-align: right");
        if (texto != null) builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(th => th.AddContent(0, texto)));
        builder.CloseComponent();
    }

    /// <summary>
    /// The label is the column caption given to the cell as DataLabel, and a null label omits it.
    /// direita right-aligns the content the same way as RenderTh.
    /// </summary>
    private static void RenderTd(RenderTreeBuilder builder, string? rotulo, bool direita, RenderFragment conteudo)
    {
        builder.OpenComponent<MudTd>(0);
        if (rotulo != null) builder.AddComponentParameter(1, "DataLabel", rotulo);
        if (direita) builder.AddComponentParameter(2, "Style", "text-align: right");
        builder.AddComponentParameter(3, "ChildContent", conteudo);
        builder.CloseComponent();
    }

    /// <summary>
    /// Display-only field. It has no change callback, so the value shown is always the one passed
    /// on this render.
    /// </summary>
    private static void RenderCampoLeitura(RenderTreeBuilder builder, string label, string? valor)
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Value", valor);
        builder.AddComponentParameter(2, "Label", label);
        builder.AddComponentParameter(3, "Variant", Variant.Outlined);
        builder.AddComponentParameter(4, "ReadOnly", true);
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows the current value on each render and passes every change to alterar. The receiver is
    /// this page, so the page re-renders after the change.
    /// </summary>
    private void RenderCampoTexto(RenderTreeBuilder builder, string label, string valor, Action<string> alterar)
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Label", label);
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "Margin", Margin.Dense);
        builder.AddComponentParameter(4, "Value", valor);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, alterar));
        builder.CloseComponent();
    }

    /// <summary>
    /// Used for both filter lookups and plan lookups; desabilitado lets the edit view lock the plan
    /// fields of a paid installment.
    /// </summary>
    private void RenderCampoPesquisa(RenderTreeBuilder builder, string label, string? valor,
        Action abrir, Action limpar, bool desabilitado = false)
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Value", valor);
        builder.AddComponentParameter(2, "Label", label);
        builder.AddComponentParameter(3, "Variant", Variant.Outlined);
        builder.AddComponentParameter(4, "Margin", Margin.Dense);
        // The field is read-only, so a value can come only from the modal. Once a value is chosen,
        // the adornment resets it through limpar, since read-only fields hide the clear button.
        builder.AddComponentParameter(5, "ReadOnly", true);
        builder.AddComponentParameter(6, "Disabled", desabilitado);
        builder.AddComponentParameter(7, "Adornment", Adornment.End);
        // The icon uses the same empty test as the click handler below, so a search icon always
        // opens the lookup and a clear icon always clears.
        builder.AddComponentParameter(8, "AdornmentIcon", string.IsNullOrEmpty(valor) ? Icons.Material.Filled.Search : Icons.Material.Filled.Clear);
        builder.AddComponentParameter(9, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            // valor is the value captured when this field was rendered, so the choice matches what
            // the field showed at the time of the click.
            if (string.IsNullOrEmpty(valor))
                abrir();
            else
                limpar();
        }));
        builder.AddComponentParameter(10, "Clearable", true);
        // The clear button, when shown, also goes through limpar, so both ways of clearing reset
        // the Id and the display text together.
        builder.AddComponentParameter(11, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, limpar));
        builder.CloseComponent();
    }

    /// <summary>
    /// Numeric input for an amount, with two-decimal display, steps of 0,01 and a minimum of zero
    /// set on the field. Each change is passed to alterar and written into the draft.
    /// </summary>
    private void RenderCampoValor(RenderTreeBuilder builder, string label, decimal valor, bool desabilitado, Action<decimal> alterar)
    {
        builder.OpenComponent<MudNumericField<decimal>>(0);
        builder.AddComponentParameter(1, "Label", label);
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "Margin", Margin.Dense);
        builder.AddComponentParameter(4, "Step", 0.01m);
        builder.AddComponentParameter(5, "Format", "N2");
        builder.AddComponentParameter(6, "Min", 0m);
        builder.AddComponentParameter(7, "Disabled", desabilitado);
        builder.AddComponentParameter(8, "Value", valor);
        builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<decimal>(this, alterar));
        builder.CloseComponent();
    }
}
