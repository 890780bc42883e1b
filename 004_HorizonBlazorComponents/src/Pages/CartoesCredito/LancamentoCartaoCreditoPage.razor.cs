/*
 * Runs a Blazor page that lists credit card entries and lets the user create, edit and delete
 * them. The page switches between a query view and an entry form through visaoAtual.
 * OnInitializedAsync loads four lookup lists once and runs the first search. Those lists feed one
 * shared picker modal, and ReceberSelecaoModal sends the picked item to either the filter or the
 * form, depending on which view is active. Saving and deleting both go through LancamentoService
 * and then re-run PesquisarAsync so the grid shows the change.
 */
using Microsoft.AspNetCore.Components;
using Horizon.Domain.Entities.CartoesCredito;
using Horizon.Application.Services.CartoesCredito;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Application.DTOs.CartoesCredito;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.CartoesCredito;

[Route("/lancamentoscartao")]
public partial class LancamentoCartaoCreditoPage : ComponentBase
{
    /// <summary>
    /// AbrirFormularioNovo and Editar move the page to Cadastro, and VoltarConsulta moves it back.
    /// ReceberSelecaoModal also reads this value to decide where a picked item goes.
    /// </summary>
    private enum VisaoAtiva { Consulta, Cadastro }
    private VisaoAtiva visaoAtual = VisaoAtiva.Consulta;

    /// <summary>
    /// Stays null until the first search finishes, and each search replaces the whole list.
    /// </summary>
    private List<LancamentoCartaoCredito>? Lancamentos;
    private FiltroLancamentoCartao filtro = new();

    /// <summary>
    /// Each lookup keeps both an id and a display text. The id goes to the query, and the text is
    /// what the field shows. StatusFechamento starts as "Abertos", and only that exact value makes
    /// the search return open entries only.
    /// </summary>
    public class FiltroLancamentoCartao
    {
        public string CartaoApelido { get; set; } = string.Empty;
        public int? CartaoCreditoId { get; set; }
        public string CentroCustoNome { get; set; } = string.Empty;
        public int? CentroCustoId { get; set; }
        public string PlanoFinanceiroNome { get; set; } = string.Empty;
        public int? PlanoFinanceiroId { get; set; }
        public DateTime? DataEmissaoInicio { get; set; }
        public DateTime? DataEmissaoFim { get; set; }
        public string StatusFechamento { get; set; } = "Abertos";
    }

    // ESTADO DE CADASTRO/EDIÇÃO
    private LancamentoCartaoCredito lancamentoAtual = new();
    /// <summary>
    /// Sent to the service as the installment count on save. AbrirFormularioNovo resets it to 1.
    /// </summary>
    private int parcelasLancamento = 1;

    private bool exibirModalPesquisa = false;
    /// <summary>
    /// Records which lookup the shared modal is showing, so ReceberSelecaoModal knows which field
    /// to fill.
    /// </summary>
    private TipoPesquisa pesquisaAtual;
    private string tituloModalPesquisa = "";
    /// <summary>
    /// Uses the non-generic IEnumerable so one modal can list any of the four entity types.
    /// GetCodigoItem and GetDescricaoItem turn each item into its two columns.
    /// </summary>
    private System.Collections.IEnumerable? itensPesquisa;

    private List<CartaoCredito>? listaCartoes;
    private List<Titularidade>? listaTitularidades;
    private List<CentroCusto>? listaCentrosCusto;
    private List<PlanoFinanceiro>? listaPlanos;

    [Inject] private IDialogService DialogService { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = default!;
    [Inject] private CentroCustoService CentroCustoService { get; set; } = default!;
    [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
    [Inject] private CartaoCreditoService CartaoCreditoService { get; set; } = default!;
    [Inject] private LancamentoCartaoCreditoService LancamentoService { get; set; } = default!;

    private enum TipoPesquisa { Cartao, Titularidade, CentroCusto, PlanoFinanceiro }

    /// <summary>
    /// Adapts the non-nullable entity date to a nullable picker binding. Clearing the picker stores
    /// today instead of null, so the entity never holds an empty date.
    /// </summary>
    private DateTime? DataEmissaoNullable
    {
        get => lancamentoAtual.DataEmissao;
        set => lancamentoAtual.DataEmissao = value ?? DateTime.Today;
    }

    private DateTime? DataVencimentoNullable
    {
        get => lancamentoAtual.DataVencimentoFatura;
        set => lancamentoAtual.DataVencimentoFatura = value ?? DateTime.Today;
    }

    protected override async Task OnInitializedAsync()
    {
        // These lists are loaded only here, so records changed elsewhere do not appear in the
        // picker until the page initializes again.
        listaCartoes = await CartaoCreditoService.BuscarFiltradoAsync("", "Ativos", "", "", "");
        listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
        
        var plano = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", "A", "Ativos");
        // Keeps only plans whose Codigo starts with "2". For example, "2.01" is kept and "1.01" is
        // dropped.
        listaPlanos = plano.Where(p => p.Codigo.StartsWith("2")).ToList();

        await PesquisarAsync();
    }

    private async Task PesquisarAsync()
    {
        bool apenasAbertos = filtro.StatusFechamento == "Abertos";
        Lancamentos = await LancamentoService.BuscarFiltradoAsync(
            filtro.CartaoCreditoId,
            filtro.DataEmissaoInicio,
            filtro.DataEmissaoFim,
            filtro.PlanoFinanceiroId,
            filtro.CentroCustoId,
            apenasAbertos);
    }

    private async Task LimparTodosFiltros()
    {
        // Creating a new instance clears every field at once and also sets StatusFechamento back
        // to "Abertos".
        filtro = new FiltroLancamentoCartao();
        await PesquisarAsync();
    }

    private void VoltarConsulta()
    {
        visaoAtual = VisaoAtiva.Consulta;
        // Discards the form object so the next time the form opens it starts without earlier
        // values.
        lancamentoAtual = new();
    }

    private void AbrirFormularioNovo()
    {
        // The new entity has Id 0, which SalvarAsync treats as an insert. The invoice due date
        // defaults to today plus 30 days.
        lancamentoAtual = new LancamentoCartaoCredito
        {
            DataEmissao = DateTime.Today,
            DataVencimentoFatura = DateTime.Today.AddDays(30)
        };
        parcelasLancamento = 1;
        visaoAtual = VisaoAtiva.Cadastro;
    }

    private void Editar(LancamentoCartaoCredito lancamento)
    {
        // An entry that already has a generated payable title is locked, so this returns without
        // any message.
        if (lancamento.TituloPagarGeradoId.HasValue) return; // Locked state

        // Copies the row into a new object, so typing in the form does not change the row shown in
        // the grid. Cancelling through VoltarConsulta therefore leaves the listed entry as it was.
        lancamentoAtual = new LancamentoCartaoCredito
        {
            Id = lancamento.Id,
            CartaoCreditoId = lancamento.CartaoCreditoId,
            CartaoCredito = lancamento.CartaoCredito,
            TitularidadeId = lancamento.TitularidadeId,
            Titularidade = lancamento.Titularidade,
            CentroCustoId = lancamento.CentroCustoId,
            CentroCusto = lancamento.CentroCusto,
            PlanoFinanceiroId = lancamento.PlanoFinanceiroId,
            PlanoFinanceiro = lancamento.PlanoFinanceiro,
            Descricao = lancamento.Descricao,
            DataEmissao = lancamento.DataEmissao,
            DataVencimentoFatura = lancamento.DataVencimentoFatura,
            Valor = lancamento.Valor,
            TituloPagarGeradoId = lancamento.TituloPagarGeradoId
        };

        visaoAtual = VisaoAtiva.Cadastro;
    }

    private async Task SalvarAsync()
    {
        // An id of 0 means the lookup was never picked, because ReceberSelecaoModal is the only
        // place here that sets these ids in the form.
        if (lancamentoAtual.CartaoCreditoId == 0 ||
            lancamentoAtual.TitularidadeId == 0 ||
            lancamentoAtual.CentroCustoId == 0 ||
            lancamentoAtual.PlanoFinanceiroId == 0)
        {
            Snackbar.Add("Cartão, Titularidade, Centro de Custo e Plano Financeiro são obrigatórios.", Severity.Error);
            return;
        }

        // Rejects both zero and negative amounts.
        if (lancamentoAtual.Valor <= 0)
        {
            Snackbar.Add("O valor do lançamento deve ser maior que zero.", Severity.Error);
            return;
        }

        // Read before saving so the success message can tell an insert from an update.
        bool novo = lancamentoAtual.Id == 0;

        var comando = new SalvarLancamentoCartaoCreditoCommand(
            lancamentoAtual.Id,
            lancamentoAtual.Descricao,
            lancamentoAtual.DataEmissao,
            lancamentoAtual.DataVencimentoFatura,
            lancamentoAtual.Valor,
            lancamentoAtual.CartaoCreditoId,
            lancamentoAtual.TitularidadeId,
            lancamentoAtual.PlanoFinanceiroId,
            lancamentoAtual.CentroCustoId,
            lancamentoAtual.TituloPagarGeradoId ?? 0
        );

        // If this throws, the steps after it do not run, so the form stays open with its values.
        await LancamentoService.SalvarAsync(comando, parcelasLancamento);

        // Refreshes the grid before leaving the form so the saved entry is shown.
        await PesquisarAsync();

        Snackbar.Add(novo ? "Gasto registrado com sucesso!" : "Lançamento atualizado!", Severity.Success);
        VoltarConsulta();
    }

    private async Task PrepararExclusaoAsync(LancamentoCartaoCredito lancamento)
    {
        if (lancamento.TituloPagarGeradoId.HasValue) return; // Locked state

        // The dialog returns a nullable bool. Only an explicit true goes on, so cancelling or
        // dismissing does nothing. The amount is formatted as currency in the current culture.
        var confirm = await DialogService.ShowMessageBoxAsync("Confirmar Exclusão", $"Deseja excluir o lançamento '{lancamento.Descricao}' no valor de {lancamento.Valor:C2}?", yesText: "Sim, Excluir", cancelText: "Cancelar");
        if (confirm == true)
        {
            try
            {
                await LancamentoService.RemoverAsync(lancamento);
                Snackbar.Add("Lançamento excluído com sucesso!", Severity.Success);
                await PesquisarAsync();
            }
            catch (Exception ex)
            {
                // A service failure shows its message and skips the refresh, so the grid keeps its
                // current rows.
                Snackbar.Add(ex.Message, Severity.Error);
            }
        }
    }

    /// <summary>
    /// Points the modal at a list that was already loaded, so opening it runs no query.
    /// </summary>
    private void AbrirPesquisa(TipoPesquisa tipo)
    {
        pesquisaAtual = tipo;

        if (tipo == TipoPesquisa.Cartao)
        {
            itensPesquisa = listaCartoes;
            tituloModalPesquisa = "Cartões de Crédito";
        }
        else if (tipo == TipoPesquisa.Titularidade)
        {
            itensPesquisa = listaTitularidades;
            tituloModalPesquisa = "Titularidades";
        }
        else if (tipo == TipoPesquisa.CentroCusto)
        {
            itensPesquisa = listaCentrosCusto;
            tituloModalPesquisa = "Centro de Custo";
        }
        else if (tipo == TipoPesquisa.PlanoFinanceiro)
        {
            itensPesquisa = listaPlanos;
            tituloModalPesquisa = "Plano Financeiro";
        }

        exibirModalPesquisa = true;
    }

    /// <summary>
    /// Has no Titularidade branch because the filter has no titularidade field, so that value does
    /// nothing. The search is not re-run here.
    /// </summary>
    private void LimparFiltro(TipoPesquisa tipo)
    {
        if (tipo == TipoPesquisa.Cartao)
        {
            filtro.CartaoCreditoId = null;
            filtro.CartaoApelido = "";
        }
        else if (tipo == TipoPesquisa.CentroCusto)
        {
            filtro.CentroCustoId = null;
            filtro.CentroCustoNome = "";
        }
        else if (tipo == TipoPesquisa.PlanoFinanceiro)
        {
            filtro.PlanoFinanceiroId = null;
            filtro.PlanoFinanceiroNome = "";
        }
    }

    private void ReceberSelecaoModal(object selecionado)
    {
        // In the query view, a Titularidade pick falls through every branch and is ignored.
        // Picking an item neither closes the modal nor runs a search.
        if (visaoAtual == VisaoAtiva.Consulta)
        {
            if (pesquisaAtual == TipoPesquisa.Cartao && selecionado is CartaoCredito cartao)
            {
                filtro.CartaoCreditoId = cartao.Id;
                filtro.CartaoApelido = cartao.ApelidoCartao;
            }
            else if (pesquisaAtual == TipoPesquisa.CentroCusto && selecionado is CentroCusto centro)
            {
                filtro.CentroCustoId = centro.Id;
                filtro.CentroCustoNome = centro.Nome;
            }
            else if (pesquisaAtual == TipoPesquisa.PlanoFinanceiro && selecionado is PlanoFinanceiro plano)
            {
                filtro.PlanoFinanceiroId = plano.Id;
                filtro.PlanoFinanceiroNome = plano.Descricao;
            }
        }
        else if (visaoAtual == VisaoAtiva.Cadastro)
        {
            // Sets both the id and the navigation object. The id satisfies SalvarAsync's required
            // check, and the object lets the form display the chosen item.
            if (pesquisaAtual == TipoPesquisa.Cartao && selecionado is CartaoCredito cartaoForm)
            {
                lancamentoAtual.CartaoCreditoId = cartaoForm.Id;
                lancamentoAtual.CartaoCredito = cartaoForm;
            }
            else if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade titularidadeForm)
            {
                lancamentoAtual.TitularidadeId = titularidadeForm.Id;
                lancamentoAtual.Titularidade = titularidadeForm;
            }
            else if (pesquisaAtual == TipoPesquisa.CentroCusto && selecionado is CentroCusto centroForm)
            {
                lancamentoAtual.CentroCustoId = centroForm.Id;
                lancamentoAtual.CentroCusto = centroForm;
            }
            else if (pesquisaAtual == TipoPesquisa.PlanoFinanceiro && selecionado is PlanoFinanceiro planoForm)
            {
                lancamentoAtual.PlanoFinanceiroId = planoForm.Id;
                lancamentoAtual.PlanoFinanceiro = planoForm;
            }
        }
    }

    /// <summary>
    /// Only hides the modal. Clearing the selection is left to ReceberSelecaoModal and
    /// LimparFiltro.
    /// </summary>
    private void FecharModalPesquisa() => exibirModalPesquisa = false;

    /// <summary>
    /// For cards the code column shows NumeroCartao, and the other types show their Codigo. Any
    /// other object type gives an empty string.
    /// </summary>
    private string GetCodigoItem(object obj)
    {
        if (obj is CartaoCredito cc) return cc.NumeroCartao;
        if (obj is Titularidade th) return th.Codigo;
        if (obj is CentroCusto cc2) return cc2.Codigo;
        if (obj is PlanoFinanceiro pf) return pf.Codigo;
        return "";
    }
    /// <summary>
    /// Supplies the modal's description column: the nickname for cards, Nome for titularidades and
    /// cost centers, and Descricao for plans.
    /// </summary>
    private string GetDescricaoItem(object obj)
    {
        if (obj is CartaoCredito cc) return cc.ApelidoCartao;
        if (obj is Titularidade th) return th.Nome;
        if (obj is CentroCusto cc2) return cc2.Nome;
        if (obj is PlanoFinanceiro pf) return pf.Descricao;
        return "";
    }
}
