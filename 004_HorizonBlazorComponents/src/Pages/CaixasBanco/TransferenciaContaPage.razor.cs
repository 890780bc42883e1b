/*
 * Manages account transfers on one routed page that switches between a filtered list and an edit
 * form through exibindoFormulario. Start-up first searches the list, then loads the lookup lists
 * that feed both the search modal and Editar. A single ModalPesquisaGenerica serves every lookup.
 * AbrirPesquisa records which kind and which side to fill and sets the modal's items, and
 * ReceberSelecaoModal writes the picked item into transferenciaAtual. SalvarAsync checks that
 * origin and destination accounts differ, sends a SalvarTransferenciaCommand and reloads the list,
 * while deletion first asks for confirmation.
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
/// Transfers between accounts of the group's companies, as the help page /ajudatransferencias
/// describes: the origin side (an expense plan, group 2) loses the amount and the destination side
/// (a revenue plan, group 1) gains it. The service moves both balances on save and removal.
/// </summary>
[Route("/transferencias")]
public class TransferenciaContaPage : ComponentBase
{
    [Inject] private IDialogService DialogService { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
    [Inject] private DocumentoService DocumentoService { get; set; } = default!;
    [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = default!;
    [Inject] private CentroCustoService CentroCustoService { get; set; } = default!;
    [Inject] private ContaBancoService ContaBancoService { get; set; } = default!;
    [Inject] private ContaCaixaService ContaCaixaService { get; set; } = default!;
    [Inject] private TransferenciaContaService TransferenciaContaService { get; set; } = default!;

    /// <summary>
    /// Used for currency and numeric input; for example, 1234.5 shows as R$ 1.234,50 with C2.
    /// </summary>
    private static readonly CultureInfo PtBr = new("pt-BR");

    /// <summary>
    /// False shows the filters and table, true shows the create/edit form. BuildRenderTree renders
    /// only one of the two.
    /// </summary>
    private bool exibindoFormulario;

    /// <summary>
    /// Null until the first search returns, which shows the table's loading state.
    /// </summary>
    private List<TransferenciaConta>? Transferencias;
    /// <summary>
    /// The form's working copy. Editar builds a new object rather than pointing at the listed row,
    /// so Cancelar leaves the table's row untouched.
    /// </summary>
    private TransferenciaConta transferenciaAtual = new();
    /// <summary>
    /// Passed as they are to ObterAsync; LimparFiltros sets both back to null.
    /// </summary>
    private DateTime? filtroDataInicio;
    private DateTime? filtroDataFim;

    private enum TipoPesquisa { Titularidade, Documento, PlanoFinanceiro, CentroCusto, ContaBanco, ContaCaixa }
    /// <summary>
    /// Which lookup the modal is showing. ReceberSelecaoModal switches on it to know what type the
    /// selection should be.
    /// </summary>
    private TipoPesquisa pesquisaAtual;
    /// <summary>
    /// The same searches serve both sides; this tells ReceberSelecaoModal which side to fill.
    /// </summary>
    private bool pesquisaOrigem;
    private bool exibirModalPesquisa;
    /// <summary>
    /// Non-generic because it holds lists of different entity types, one per TipoPesquisa.
    /// </summary>
    private System.Collections.IEnumerable? itensPesquisa;
    private string tituloModalPesquisa = "";

    private List<Titularidade> listaTitularidades = new();
    private List<Documento> listaDocumentos = new();
    private List<PlanoFinanceiro> listaPlanos = new();
    private List<CentroCusto> listaCentrosCusto = new();

    protected override async Task OnInitializedAsync()
    {
        // The list is fetched before the lookup lists. Until it returns, Transferencias stays null
        // and the table shows its loading state.
        await PesquisarAsync();
        listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
        listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
        // These lookup lists are loaded only here, so records added after the page opens are not
        // offered until the page initialises again.
        listaPlanos = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", "A", "Ativos");
    }

    // ==========================================================
    // CONSULTA
    // ==========================================================
    private async Task PesquisarAsync()
    {
        // Replaces the whole list. It runs on Consultar, after the filters are cleared, after a
        // save and after a removal.
        Transferencias = await TransferenciaContaService.ObterAsync(filtroDataInicio, filtroDataFim);
    }

    private async Task LimparFiltros()
    {
        filtroDataInicio = null;
        filtroDataFim = null;
        await PesquisarAsync();
    }

    // ==========================================================
    // CADASTRO
    // ==========================================================
    private void AbrirFormularioNovo()
    {
        // A fresh entity. Its Id of 0 is what SalvarAsync and RenderCadastro treat as a new
        // record.
        transferenciaAtual = new TransferenciaConta();
        exibindoFormulario = true;
    }

    /// <summary>
    /// Copies the listed row. The list does not load documents, plans and cost centres, so their
    /// names come from the lookup lists.
    /// </summary>
    private void Editar(TransferenciaConta t)
    {
        // FirstOrDefault gives null when the id is missing from a lookup list. In that case the
        // field's name shows empty, while the id is still kept for saving.
        transferenciaAtual = new TransferenciaConta
        {
            Id = t.Id,
            DataTransferencia = t.DataTransferencia,
            Valor = t.Valor,
            Observacao = t.Observacao,
            TitularidadeOrigemId = t.TitularidadeOrigemId, TitularidadeOrigem = t.TitularidadeOrigem,
            DocumentoOrigemId = t.DocumentoOrigemId, DocumentoOrigem = listaDocumentos.FirstOrDefault(d => d.Id == t.DocumentoOrigemId),
            PlanoFinanceiroOrigemId = t.PlanoFinanceiroOrigemId, PlanoFinanceiroOrigem = listaPlanos.FirstOrDefault(p => p.Id == t.PlanoFinanceiroOrigemId),
            CentroCustoOrigemId = t.CentroCustoOrigemId, CentroCustoOrigem = listaCentrosCusto.FirstOrDefault(c => c.Id == t.CentroCustoOrigemId),
            ContaBancoOrigemId = t.ContaBancoOrigemId, ContaBancoOrigem = t.ContaBancoOrigem,
            ContaCaixaOrigemId = t.ContaCaixaOrigemId, ContaCaixaOrigem = t.ContaCaixaOrigem,
            TitularidadeDestinoId = t.TitularidadeDestinoId, TitularidadeDestino = t.TitularidadeDestino,
            DocumentoDestinoId = t.DocumentoDestinoId, DocumentoDestino = listaDocumentos.FirstOrDefault(d => d.Id == t.DocumentoDestinoId),
            PlanoFinanceiroDestinoId = t.PlanoFinanceiroDestinoId, PlanoFinanceiroDestino = listaPlanos.FirstOrDefault(p => p.Id == t.PlanoFinanceiroDestinoId),
            CentroCustoDestinoId = t.CentroCustoDestinoId, CentroCustoDestino = listaCentrosCusto.FirstOrDefault(c => c.Id == t.CentroCustoDestinoId),
            ContaBancoDestinoId = t.ContaBancoDestinoId, ContaBancoDestino = t.ContaBancoDestino,
            ContaCaixaDestinoId = t.ContaCaixaDestinoId, ContaCaixaDestino = t.ContaCaixaDestino
        };
        exibindoFormulario = true;
    }

    /// <summary>
    /// Only hides the form. transferenciaAtual keeps its content until the next new or edit
    /// replaces it.
    /// </summary>
    private void Cancelar() => exibindoFormulario = false;

    private async Task SalvarAsync()
    {
        var t = transferenciaAtual;

        // The one rule the entity leaves to the screen: money cannot go out of and into the same account.
        if ((t.ContaBancoOrigemId.HasValue && t.ContaBancoOrigemId == t.ContaBancoDestinoId) ||
            (t.ContaCaixaOrigemId.HasValue && t.ContaCaixaOrigemId == t.ContaCaixaDestinoId))
        {
            // Reached, for example, with origin bank 5 and destination bank 5. Origin bank 5 with
            // destination cash 5 passes, because ids of different account kinds are not compared,
            // and two null ids never match because of HasValue.
            Snackbar.Add("A conta de origem não pode ser a mesma conta de destino.", Severity.Error);
            return;
        }

        // Read before the save so the success message can tell a new record from an update; Id 0
        // marks a record not stored yet.
        bool novo = t.Id == 0;
        try
        {
            // Absent accounts are sent as 0 and a missing note as an empty string, so the command
            // receives no nulls in those positions.
            await TransferenciaContaService.SalvarAsync(new SalvarTransferenciaCommand(
                t.Id, t.DataTransferencia, t.Valor, t.Observacao ?? "",
                t.TitularidadeOrigemId, t.DocumentoOrigemId, t.PlanoFinanceiroOrigemId, t.CentroCustoOrigemId,
                t.ContaCaixaOrigemId ?? 0, t.ContaBancoOrigemId ?? 0,
                t.TitularidadeDestinoId, t.DocumentoDestinoId, t.PlanoFinanceiroDestinoId, t.CentroCustoDestinoId,
                t.ContaCaixaDestinoId ?? 0, t.ContaBancoDestinoId ?? 0));
        }
        catch (ArgumentException ex)
        {
            // The entity's Validar messages; the form stays open to correct them.
            Snackbar.Add(ex.Message, Severity.Error);
            return;
        }

        // The form closes and the list reloads only after the service returns without an
        // ArgumentException.
        exibindoFormulario = false;
        await PesquisarAsync();
        Snackbar.Add(novo ? "Transferência registada com sucesso!" : "Transferência atualizada com sucesso!", Severity.Success);
    }

    private async Task PrepararExclusaoAsync(TransferenciaConta t)
    {
        // The message shows the amount as pt-BR currency and the date as day/month/year.
        var res = await DialogService.ShowMessageBoxAsync(
            "Confirmar Exclusão",
            $"Tem certeza que deseja excluir a transferência de {t.Valor.ToString("C2", PtBr)} de {t.DataTransferencia:dd/MM/yyyy}?\nO valor volta à conta de origem e sai da conta de destino.",
            yesText: "Sim, Excluir", cancelText: "Cancelar");

        // ShowMessageBoxAsync returns a nullable bool. Only an explicit yes removes the transfer;
        // cancelling or dismissing the box does nothing.
        if (res == true)
        {
            // Gets the listed row itself, and the list is then fetched again from the service.
            await TransferenciaContaService.RemoverAsync(t);
            await PesquisarAsync();
            Snackbar.Add("Transferência excluída e saldos estornados!", Severity.Success);
        }
    }

    // ==========================================================
    // PESQUISA
    // ==========================================================
    private int TitularidadeDoLado(bool origem) => origem ? transferenciaAtual.TitularidadeOrigemId : transferenciaAtual.TitularidadeDestinoId;

    private async Task AbrirPesquisa(TipoPesquisa tipo, bool origem)
    {
        // Stored before any early return. The modal is shown only at the end, so a refused account
        // search leaves it closed.
        pesquisaAtual = tipo;
        pesquisaOrigem = origem;

        switch (tipo)
        {
            case TipoPesquisa.Titularidade:
                itensPesquisa = listaTitularidades; tituloModalPesquisa = "Titularidades"; break;
            case TipoPesquisa.Documento:
                itensPesquisa = listaDocumentos; tituloModalPesquisa = "Documentos"; break;
            // Plans are filtered by the start of Codigo. For example, a plan coded 2.01 is offered
            // only for the origin and 1.03 only for the destination, and each opening builds a new
            // filtered list.
            case TipoPesquisa.PlanoFinanceiro:
                // The origin is an outflow (group 2, Despesas), the destination an inflow (group 1, Receitas).
                itensPesquisa = listaPlanos.Where(p => p.Codigo.StartsWith(origem ? "2" : "1")).ToList();
                tituloModalPesquisa = "Plano Financeiro";
                break;
            case TipoPesquisa.CentroCusto:
                itensPesquisa = listaCentrosCusto; tituloModalPesquisa = "Centro de Custo"; break;
            case TipoPesquisa.ContaBanco:
            case TipoPesquisa.ContaCaixa:
                // The accounts offered are the side's titularidade's active ones.
                var titularidadeId = TitularidadeDoLado(origem);
                // Zero or less means that side has no titularidade yet, so the method warns and
                // returns before the modal is shown.
                if (titularidadeId <= 0)
                {
                    Snackbar.Add("Selecione primeiro a Titularidade para filtrar as contas.", Severity.Warning);
                    return;
                }
                if (tipo == TipoPesquisa.ContaBanco)
                {
                    // Unlike the other lookups, accounts are fetched on every opening because they
                    // depend on the titularidade chosen at that moment.
                    itensPesquisa = await ContaBancoService.BuscarAtivosPorTitularidadeAsync(titularidadeId);
                    tituloModalPesquisa = "Contas Bancárias";
                }
                else
                {
                    itensPesquisa = await ContaCaixaService.BuscarAtivosPorTitularidadeAsync(titularidadeId);
                    tituloModalPesquisa = "Contas Caixa";
                }
                break;
        }
        exibirModalPesquisa = true;
    }

    /// <summary>
    /// Only hides the modal. pesquisaAtual and itensPesquisa keep their values until the next
    /// AbrirPesquisa.
    /// </summary>
    private void FecharModalPesquisa() => exibirModalPesquisa = false;

    /// <summary>
    /// Each side has exactly one account, bank or cash: setting one clears the other.
    /// </summary>
    private void DefinirConta(bool origem, ContaBanco? banco, ContaCaixa? caixa)
    {
        var t = transferenciaAtual;
        // Both account slots of the side are always written, one of them null. For example,
        // picking cash 4 after bank 9 leaves only cash 4.
        if (origem)
        {
            t.ContaBancoOrigemId = banco?.Id; t.ContaBancoOrigem = banco;
            t.ContaCaixaOrigemId = caixa?.Id; t.ContaCaixaOrigem = caixa;
        }
        else
        {
            t.ContaBancoDestinoId = banco?.Id; t.ContaBancoDestino = banco;
            t.ContaCaixaDestinoId = caixa?.Id; t.ContaCaixaDestino = caixa;
        }
    }

    private void ReceberSelecaoModal(object selecionado)
    {
        var t = transferenciaAtual;
        var origem = pesquisaOrigem;
        // Each case also checks the selection's runtime type. A selection that does not match
        // pesquisaAtual falls through and changes nothing.
        switch (pesquisaAtual)
        {
            case TipoPesquisa.Titularidade when selecionado is Titularidade tit:
                // The accounts belong to a titularidade, so a different one drops the side's account.
                if (TitularidadeDoLado(origem) != tit.Id) DefinirConta(origem, null, null);
                // The comparison above runs before this assignment, while TitularidadeDoLado still
                // returns the old id. So changing origin 3 to 7 clears its account, and picking 3
                // again keeps it.
                if (origem) { t.TitularidadeOrigemId = tit.Id; t.TitularidadeOrigem = tit; }
                else { t.TitularidadeDestinoId = tit.Id; t.TitularidadeDestino = tit; }
                break;
            case TipoPesquisa.Documento when selecionado is Documento d:
                if (origem) { t.DocumentoOrigemId = d.Id; t.DocumentoOrigem = d; }
                else { t.DocumentoDestinoId = d.Id; t.DocumentoDestino = d; }
                break;
            case TipoPesquisa.PlanoFinanceiro when selecionado is PlanoFinanceiro p:
                if (origem) { t.PlanoFinanceiroOrigemId = p.Id; t.PlanoFinanceiroOrigem = p; }
                else { t.PlanoFinanceiroDestinoId = p.Id; t.PlanoFinanceiroDestino = p; }
                break;
            case TipoPesquisa.CentroCusto when selecionado is CentroCusto c:
                if (origem) { t.CentroCustoOrigemId = c.Id; t.CentroCustoOrigem = c; }
                else { t.CentroCustoDestinoId = c.Id; t.CentroCustoDestino = c; }
                break;
            case TipoPesquisa.ContaBanco when selecionado is ContaBanco cb:
                DefinirConta(origem, cb, null);
                break;
            case TipoPesquisa.ContaCaixa when selecionado is ContaCaixa cc:
                DefinirConta(origem, null, cc);
                break;
        }
    }

    /// <summary>
    /// Feeds the modal's code column; any other type yields an empty string.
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
    /// Feeds the modal's description column; bank accounts are described by their agency name.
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
    /// Builds the text for the origin and destination cells of the table. For example, bank account
    /// 123 with no Banco loaded and agency Centro gives "Nome / Banco: 123 - Centro", and a side
    /// with neither titularidade nor account gives " / -".
    /// </summary>
    private static string DescricaoLado(Titularidade? titularidade, ContaBanco? banco, ContaCaixa? caixa)
    {
        // A bank account takes precedence over a cash account when both are set. The bank's own
        // name is preferred, with the agency name as fallback.
        var conta = banco != null ? $"Banco: {banco.NumeroConta} - {banco.Banco?.Nome ?? banco.NomeAgencia}"
            : caixa != null ? $"Caixa: {caixa.NumeroContaNomeConta}"
            : "-";
        return $"{titularidade?.Nome} / {conta}";
    }

    // ==========================================================
    // LAYOUT
    // ==========================================================
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        AddMudText(builder, 0, Texto("Transferências entre Contas"), Typo.h4, classe: "mb-4");
        builder.OpenComponent<MudDivider>(1);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.CloseComponent();

        // The list branch uses sequence numbers 3 to 13 and the form branch uses 14. Switching
        // mode therefore replaces one subtree instead of diffing mismatched components.
        if (!exibindoFormulario)
        {
            AddPaper(builder, 3, "pa-4 mb-6", 3, RenderFiltros);

            builder.OpenComponent<MudTable<TransferenciaConta>>(4);
            builder.AddComponentParameter(5, "Items", Transferencias);
            builder.AddComponentParameter(6, "Hover", true);
            builder.AddComponentParameter(7, "Dense", true);
            // Loading is true while the list is null, which happens only before the first search
            // returns.
            builder.AddComponentParameter(8, "Loading", Transferencias == null);
            builder.AddComponentParameter(9, "Elevation", 3);
            builder.AddAttribute(10, "HeaderContent", (RenderFragment)RenderCabecalho);
            builder.AddAttribute(11, "RowTemplate", (RenderFragment<TransferenciaConta>)RenderLinha);
            builder.AddAttribute(12, "NoRecordsContent", (RenderFragment)(b => AddMudText(b, 0, Texto("Nenhuma transferência encontrada no período."))));
            builder.AddAttribute(13, "PagerContent", (RenderFragment)(b =>
            {
                b.OpenComponent<MudTablePager>(0);
                b.AddComponentParameter(1, "HideRowsPerPage", true);
                b.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            AddPaper(builder, 14, "pa-6", 3, RenderCadastro);
        }

        // The modal sits outside both branches so the form's lookups can open it. Only
        // exibirModalPesquisa decides whether it is visible.
        builder.OpenComponent<ModalPesquisaGenerica>(15);
        builder.AddComponentParameter(16, "Exibindo", exibirModalPesquisa);
        builder.AddComponentParameter(17, "TituloModal", tituloModalPesquisa);
        builder.AddComponentParameter(18, "Itens", itensPesquisa);
        builder.AddComponentParameter(19, "GetCodigo", new Func<object, string>(GetCodigoItem));
        builder.AddComponentParameter(20, "GetDescricao", new Func<object, string>(GetDescricaoItem));
        // Created with the page as receiver, so the page re-renders after a selection or a close.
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
        AddAjuda(b, 5, "/ajudatransferencias");
        AddBotao(b, 6, "Nova Transferência", Color.Success, Variant.Filled, Clique(AbrirFormularioNovo), iconeInicial: Icons.Material.Filled.Add);
        b.CloseElement();
        b.CloseElement();

        b.OpenComponent<MudGrid>(7);
        b.AddAttribute(8, "ChildContent", (RenderFragment)(g =>
        {
            // The date pickers write straight into the filters, but the list changes only when
            // Consultar runs PesquisarAsync.
            AddItem(g, 0, i => AddCampoData(i, 0, "Data (Início)", filtroDataInicio, v => filtroDataInicio = v, Margin.Dense), md: 3);
            AddItem(g, 1, i => AddCampoData(i, 0, "Data (Fim)", filtroDataFim, v => filtroDataFim = v, Margin.Dense), md: 3);
        }));
        b.CloseComponent();

        b.OpenElement(9, "div");
        b.AddAttribute(10, "class", "mt-4 d-flex gap-2");
        AddBotao(b, 11, "Consultar", Color.Primary, Variant.Filled, Clique(PesquisarAsync));
        AddBotao(b, 12, "Limpar", Color.Secondary, Variant.Outlined, Clique(LimparFiltros));
        b.CloseElement();
    }

    private static void RenderCabecalho(RenderTreeBuilder b)
    {
        AddCabecalho(b, 0, "Data");
        AddCabecalho(b, 1, "Valor (R$)", "text-align: right;");
        AddCabecalho(b, 2, "Origem (Empresa / Conta)");
        AddCabecalho(b, 3, "Destino (Empresa / Conta)");
        AddCabecalho(b, 4, "Observações");
        AddCabecalho(b, 5, "Ações", "width: 180px;");
    }

    /// <summary>
    /// Each row gets its own fragment that captures context, so Editar and the delete button act on
    /// that row.
    /// </summary>
    private RenderFragment RenderLinha(TransferenciaConta context) => b =>
    {
        AddCelula(b, 0, "Data", Texto(context.DataTransferencia.ToString("dd/MM/yyyy")));
        AddCelula(b, 1, "Valor (R$)", Negrito(context.Valor.ToString("C2", PtBr)), "text-align: right;");
        // Origin text is red and destination text is green, matching the colours of the form's
        // side cards.
        AddCelula(b, 2, "Origem", c => AddMudText(c, 0, Texto(DescricaoLado(context.TitularidadeOrigem, context.ContaBancoOrigem, context.ContaCaixaOrigem)), cor: Color.Error));
        AddCelula(b, 3, "Destino", c => AddMudText(c, 0, Texto(DescricaoLado(context.TitularidadeDestino, context.ContaBancoDestino, context.ContaCaixaDestino)), cor: Color.Success));
        AddCelula(b, 4, "Observações", Texto(context.Observacao));
        // The action column passes a null label, so no DataLabel is set for it.
        AddCelula(b, 5, null, c =>
        {
            AddBotao(c, 0, "Editar", Color.Warning, Variant.Filled, Clique(() => Editar(context)), Size.Small, "mr-1");
            AddBotaoExcluir(c, 1, Clique(() => PrepararExclusaoAsync(context)), Size.Small);
        });
    };

    private void RenderCadastro(RenderTreeBuilder b)
    {
        AddMudText(b, 0, Texto(transferenciaAtual.Id == 0 ? "Nova Transferência" : "Editar Transferência"), Typo.h5, classe: "mb-4");

        b.OpenComponent<EditForm>(1);
        // The model is transferenciaAtual itself, so the fields edit it in place.
        b.AddComponentParameter(2, "Model", transferenciaAtual);
        // No validator: the check in SalvarAsync and the entity's Validar give the messages.
        b.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SalvarAsync));
        // The three cards share one form. Origin and destination both come from RenderLado, with
        // the side flag choosing which properties are shown.
        b.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => f =>
        {
            AddCartao(f, 0, "mb-4", "A. Dados Principais", RenderDadosPrincipais, corTitulo: Color.Primary);
            AddCartao(f, 1, "mb-4 border-error", "B. Origem (De onde o dinheiro sai)", l => RenderLado(l, true), corTitulo: Color.Error,
                estilo: "border: 1px solid var(--mud-palette-error);");
            AddCartao(f, 2, "mb-4 border-success", "C. Destino (Para onde o dinheiro vai)", l => RenderLado(l, false), corTitulo: Color.Success,
                estilo: "border: 1px solid var(--mud-palette-success);");

            f.OpenComponent<MudAlert>(3);
            f.AddComponentParameter(4, "Severity", Severity.Warning);
            f.AddComponentParameter(5, "Class", "mb-4");
            f.AddAttribute(6, "ChildContent", Texto("A conta bancária ou de caixa da Origem não pode ser a mesma conta do Destino."));
            f.CloseComponent();

            f.OpenElement(7, "div");
            f.AddAttribute(8, "class", "d-flex gap-2");
            // This is the only submit button. It has no click handler; submitting the form runs
            // SalvarAsync through OnValidSubmit.
            AddBotao(f, 9, "Salvar Transferência", Color.Primary, Variant.Filled, tamanho: Size.Large, tipo: ButtonType.Submit);
            AddBotao(f, 10, "Cancelar", Color.Default, Variant.Outlined, Clique(Cancelar), Size.Large);
            f.CloseElement();
        }));
        b.CloseComponent();
    }

    private void RenderDadosPrincipais(RenderTreeBuilder b)
    {
        var t = transferenciaAtual;
        b.OpenComponent<MudGrid>(0);
        b.AddAttribute(1, "ChildContent", (RenderFragment)(g =>
        {
            // Clearing the date falls back to today, so the field never holds null.
            AddItem(g, 0, i => AddCampoData(i, 0, "Data da Transferência", t.DataTransferencia, v => t.DataTransferencia = v ?? DateTime.Today, formato: "dd/MM/yyyy"), md: 3);
            AddItem(g, 1, i =>
            {
                i.OpenComponent<MudNumericField<decimal>>(0);
                i.AddComponentParameter(1, "Label", "Valor Total");
                // The pt-BR culture makes the field read and show comma decimals, such as
                // 1.234,56; Step 0.01 matches cents.
                i.AddComponentParameter(2, "Culture", PtBr);
                i.AddComponentParameter(3, "HideSpinButtons", true);
                i.AddComponentParameter(4, "Variant", Variant.Outlined);
                i.AddComponentParameter(5, "Step", 0.01m);
                i.AddComponentParameter(6, "Value", t.Valor);
                // Value and ValueChanged are wired by hand, which is the render-tree form of a
                // two-way binding.
                i.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<decimal>(this, v => t.Valor = v));
                i.CloseComponent();
            }, md: 3);
            AddItem(g, 2, i => AddCampoTexto(i, 0, "Observações", t.Observacao, v => t.Observacao = v), md: 6);
        }));
        b.CloseComponent();
    }

    private void RenderLado(RenderTreeBuilder b, bool origem)
    {
        var t = transferenciaAtual;
        var lado = origem ? "de Origem" : "de Destino";
        b.OpenComponent<MudGrid>(0);
        b.AddAttribute(1, "ChildContent", (RenderFragment)(g =>
        {
            // Each field shows the chosen item's name or code and opens the search for that kind
            // and side. Plans show CodigoDescricao and cash accounts show NumeroContaNomeConta.
            AddItem(g, 0, i => AddCampoPesquisa(i, 0, (origem ? t.TitularidadeOrigem : t.TitularidadeDestino)?.Nome, $"Titularidade {lado}", () => AbrirPesquisa(TipoPesquisa.Titularidade, origem)), md: 6);
            AddItem(g, 1, i => AddCampoPesquisa(i, 0, (origem ? t.DocumentoOrigem : t.DocumentoDestino)?.Nome, $"Documento {lado}", () => AbrirPesquisa(TipoPesquisa.Documento, origem)), md: 6);
            AddItem(g, 2, i => AddCampoPesquisa(i, 0, (origem ? t.PlanoFinanceiroOrigem : t.PlanoFinanceiroDestino)?.CodigoDescricao, $"Plano Financeiro {lado}", () => AbrirPesquisa(TipoPesquisa.PlanoFinanceiro, origem)), md: 6);
            AddItem(g, 3, i => AddCampoPesquisa(i, 0, (origem ? t.CentroCustoOrigem : t.CentroCustoDestino)?.Nome, $"Centro de Custo {lado}", () => AbrirPesquisa(TipoPesquisa.CentroCusto, origem)), md: 6);
            AddItem(g, 4, i => AddCampoPesquisa(i, 0, (origem ? t.ContaBancoOrigem : t.ContaBancoDestino)?.NumeroConta, $"Conta Banco {lado}", () => AbrirPesquisa(TipoPesquisa.ContaBanco, origem)), md: 6);
            AddItem(g, 5, i => AddCampoPesquisa(i, 0, (origem ? t.ContaCaixaOrigem : t.ContaCaixaDestino)?.NumeroContaNomeConta, $"Conta Caixa {lado}", () => AbrirPesquisa(TipoPesquisa.ContaCaixa, origem)), md: 6);
        }));
        b.CloseComponent();
    }

    // ==========================================================
    // AUXILIARES DE RENDERIZAÇÃO
    // ==========================================================
    private EventCallback<MouseEventArgs> Clique(Action acao) => EventCallback.Factory.Create<MouseEventArgs>(this, acao);
    private EventCallback<MouseEventArgs> Clique(Func<Task> acao) => EventCallback.Factory.Create<MouseEventArgs>(this, acao);




    /// <summary>
    /// The field is read-only, so its value changes only through the search adornment and the
    /// modal. The clear button appears only when a limpar action is given.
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
        b.AddComponentParameter(7, "AdornmentIcon", Icons.Material.Filled.Search);
        b.AddComponentParameter(8, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, abrir));
        if (limpar != null)
        {
            b.AddComponentParameter(9, "Clearable", true);
            b.AddComponentParameter(10, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, limpar));
        }
        b.CloseComponent();
        b.CloseRegion();
    }

    /// <summary>
    /// Lines sets the height of the text box; the form's note field uses the default of 1.
    /// </summary>
    private void AddCampoTexto(RenderTreeBuilder b, int seq, string rotulo, string? valor, Action<string> alterar, Margin margem = Margin.None, int linhas = 1)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudTextField<string>>(0);
        b.AddComponentParameter(1, "Label", rotulo);
        b.AddComponentParameter(2, "Variant", Variant.Outlined);
        b.AddComponentParameter(3, "Margin", margem);
        b.AddComponentParameter(4, "Lines", linhas);
        b.AddComponentParameter(5, "Value", valor);
        b.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, alterar));
        b.CloseComponent();
        b.CloseRegion();
    }

    /// <summary>
    /// The picker shows data and reports changes through alterar, and the caller decides where the
    /// new value is stored.
    /// </summary>
    private void AddCampoData(RenderTreeBuilder b, int seq, string rotulo, DateTime? data, Action<DateTime?> alterar, Margin margem = Margin.None, string? formato = null)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudDatePicker>(0);
        b.AddComponentParameter(1, "Label", rotulo);
        b.AddComponentParameter(2, "Variant", Variant.Outlined);
        b.AddComponentParameter(3, "Margin", margem);
        if (formato != null) b.AddComponentParameter(4, "DateFormat", formato);
        b.AddComponentParameter(5, "Date", data);
        b.AddComponentParameter(6, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, alterar));
        b.CloseComponent();
        b.CloseRegion();
    }
}
