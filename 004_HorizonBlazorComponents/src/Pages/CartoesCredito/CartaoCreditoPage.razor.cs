/*
 * Blazor page for listing, filtering, creating, editing and deleting credit card records, with one
 * enum field choosing between the list view and the form view. On startup it loads every card,
 * then active holders, banks and bank accounts for the form's selection lists. The form edits
 * cartaoAtual, which is either a new card or a copy of a listed one. SalvarAsync checks the three
 * linked ids, sends a save command to the service and reloads the list. Deletion first asks the
 * service whether the card has dependents, and offers confirmation only when it has none.
 */
using Horizon.Application.DTOs.CartoesCredito;
using Horizon.Application.Services.CartoesCredito;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.CartoesCredito;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Components;
using MudBlazor;


namespace Horizon.Blazor.Components.Pages.CartoesCredito
{
    [Route("/cartaocredito")]
    public partial class CartaoCreditoPage
    {
        [Inject] private IDialogService DialogService { get; set; } = null!;
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private ContaBancoService ContaBancoService { get; set; } = null!;
        [Inject] private BancoService BancoService { get; set; } = null!;
        [Inject] private TitularidadeService TitularidadeService { get; set; } = null!;
        [Inject] private CartaoCreditoService CartaoCreditoService { get; set; } = null!;

        /// <summary>
        /// The markup shows the view named by visaoAtual, and the page starts on Consulta, so the
        /// list appears first.
        /// </summary>
        private enum VisaoAtiva { Consulta, Cadastro }
        private VisaoAtiva visaoAtual = VisaoAtiva.Consulta;

        private CartaoCredito cartaoAtual = new();
        private FiltroCartaoCredito filtro = new();

        /// <summary>
        /// Stays null until the first load finishes, and is then replaced whole on every load or
        /// search.
        /// </summary>
        private List<CartaoCredito>? Cartoes;
        private List<Titularidade>? TitularidadesDisponiveis;
        private List<Banco>? BancosDisponiveis;
        private List<ContaBanco>? ContasBancosDisponiveis;

        public class FiltroCartaoCredito
        {
            public string NumeroCartao { get; set; } = string.Empty;
            public string ApelidoCartao { get; set; } = string.Empty;
            public string Banco { get; set; } = string.Empty;
            public string Titularidade { get; set; } = string.Empty;
            public string Status { get; set; } = "Todos";
        }

        /// <summary>
        /// Wraps the card date for a nullable date picker; clearing the picker stores today's date
        /// instead of null.
        /// </summary>
        private DateTime? DataInicializacaoNullable
        {
            get => cartaoAtual.DataInicializacao;
            set => cartaoAtual.DataInicializacao = value ?? DateTime.Today;
        }

        protected override async Task OnInitializedAsync()
        {
            // Cards load first; the three lookup lists follow one after another.
            await ObterAsync();

            // Empty filters with status "Ativos" limit each selection list to records matching
            // that status.
            TitularidadesDisponiveis = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            BancosDisponiveis = await BancoService.BuscarFiltradoAsync("", "", "Ativos");
            ContasBancosDisponiveis = await ContaBancoService.BuscarFiltradoAsync("", "Ativos", "", "", "");
        }

        private async Task ObterAsync()
        {
            Cartoes = await CartaoCreditoService.ObterAsync();
        }

        private async Task PesquisarAsync()
        {
            // Arguments are positional strings in a different order from the filter's properties,
            // so a swap would apply a value to the wrong filter without any compile error.
            Cartoes = await CartaoCreditoService.BuscarFiltradoAsync(
                filtro.NumeroCartao,
                filtro.Status,
                filtro.Banco,
                filtro.Titularidade,
                filtro.ApelidoCartao
            );
        }

        private async Task LimparFiltros()
        {
            filtro = new FiltroCartaoCredito();
            await ObterAsync();
        }

        private void AbrirFormularioNovo()
        {
            // Id stays 0, which SalvarAsync reads as a new record; Limite starts at 1 and the date
            // at today.
            cartaoAtual = new CartaoCredito
            {
                Ativo = true,
                DataInicializacao = DateTime.Today,
                Limite = 1
            };
            visaoAtual = VisaoAtiva.Cadastro;
        }

        private void Editar(CartaoCredito cartaoSelecionado)
        {
            // The form works on a copy, so edits don't change the listed card until a save reloads
            // the list, and cancelling simply drops them.
            cartaoAtual = new CartaoCredito
            {
                Id = cartaoSelecionado.Id,
                ApelidoCartao = cartaoSelecionado.ApelidoCartao,
                BandeiraCartao = cartaoSelecionado.BandeiraCartao,
                NumeroCartao = cartaoSelecionado.NumeroCartao,
                BancoId = cartaoSelecionado.BancoId,
                TitularidadeId = cartaoSelecionado.TitularidadeId,
                ContaCorrenteId = cartaoSelecionado.ContaCorrenteId,
                SaldoInicial = cartaoSelecionado.SaldoInicial,
                SaldoAtual = cartaoSelecionado.SaldoAtual,
                Limite = cartaoSelecionado.Limite,
                DataInicializacao = cartaoSelecionado.DataInicializacao,
                Observacoes = cartaoSelecionado.Observacoes,
                Ativo = cartaoSelecionado.Ativo
            };
            visaoAtual = VisaoAtiva.Cadastro;
        }

        private void CancelarEdicao()
        {
            // cartaoAtual is left as it is; the next AbrirFormularioNovo or Editar replaces it.
            visaoAtual = VisaoAtiva.Consulta;
        }

        private async Task SalvarAsync()
        {
            // An id of 0 means nothing was selected. The checks run in order and return at the
            // first failure, so only one message shows at a time.
            if (cartaoAtual.BancoId == 0)
            {
                Snackbar.Add("Por favor, selecione um banco válido.", Severity.Error);
                return;
            }

            if (cartaoAtual.TitularidadeId == 0)
            {
                Snackbar.Add("Por favor, selecione um titular válido.", Severity.Error);
                return;
            }

            if (cartaoAtual.ContaCorrenteId == 0)
            {
                Snackbar.Add("Por favor, selecione a conta corrente de vínculo.", Severity.Error);
                return;
            }

            // Read before saving to choose the success message; for example, Id 0 shows
            // "cadastrado" and Id 5 shows "editado".
            bool isNovoRegistro = cartaoAtual.Id == 0;

            var command = new SalvarCartaoCreditoCommand(
                Id: cartaoAtual.Id,
                ApelidoCartao: cartaoAtual.ApelidoCartao,
                BandeiraCartao: cartaoAtual.BandeiraCartao,
                NumeroCartao: cartaoAtual.NumeroCartao,
                Ativo: cartaoAtual.Ativo,
                BancoId: cartaoAtual.BancoId,
                TitularidadeId: cartaoAtual.TitularidadeId,
                ContaCorrenteId: cartaoAtual.ContaCorrenteId,
                Observacoes: cartaoAtual.Observacoes,
                SaldoInicial: cartaoAtual.SaldoInicial,
                SaldoAtual: cartaoAtual.SaldoAtual,
                DataInicializacao: cartaoAtual.DataInicializacao,
                Limite: cartaoAtual.Limite
            );

            try
            {
                // The view switch and reload happen only after the save returns, so on an
                // exception the form stays open with what was entered.
                await CartaoCreditoService.SalvarAsync(command);
                visaoAtual = VisaoAtiva.Consulta;
                await ObterAsync();

                Snackbar.Add(isNovoRegistro
                    ? "Cartão de crédito cadastrado com sucesso!"
                    : "Cartão de crédito editado com sucesso!", Severity.Success);
            }
            catch (ArgumentException ex)
            {
                // Validation errors raised as ArgumentException show their own text as a warning;
                // any other exception gets the generic error below.
                Snackbar.Add(ex.Message, Severity.Warning);
            }
            catch (Exception)
            {
                Snackbar.Add("Ocorreu um erro ao salvar as informações do cartão.", Severity.Error);
            }
        }

        private async Task PrepararExclusaoAsync(CartaoCredito cartaoSelecionado)
        {
            // Dependents are checked before any dialog, so a blocked card never reaches the
            // confirmation step.
            bool possuiDependentes = await CartaoCreditoService.PossuiRelacionamentosAsync(cartaoSelecionado.Id);

            if (possuiDependentes)
            {
                await DialogService.ShowMessageBoxAsync(
                    "Exclusão Bloqueada",
                    $"O cartão {cartaoSelecionado.NumeroApelido} não pode ser excluído pois possui lançamentos ou faturas vinculadas.\n\nDica: Considere inativar o cartão em vez de excluí-lo.",
                    yesText: "Entendi");
            }
            else
            {
                bool? confirmacao = await DialogService.ShowMessageBoxAsync(
                    "Confirmar Exclusão",
                    $"Tem certeza que deseja excluir permanentemente o cartão {cartaoSelecionado.NumeroApelido}?",
                    yesText: "Sim, Excluir",
                    cancelText: "Cancelar");

                // The result is null when the dialog is dismissed, so only an explicit yes
                // deletes.
                if (confirmacao == true)
                {
                    await CartaoCreditoService.RemoverAsync(cartaoSelecionado);
                    Snackbar.Add("Cartão de crédito excluído com sucesso!", Severity.Success);
                    await ObterAsync();
                }
            }
        }
    }
}
