/*
 * Blazor page at /contabanco that lists, filters, creates, edits and deletes bank accounts. On
 * start it loads every account, then the holders and banks that feed the form's choice lists. A
 * search replaces the list with the service's filtered result, and clearing the filters resets
 * them and reloads everything. Adding and editing share one form model and a flag that shows the
 * form. Saving checks the selected ids, sends one command whose Id of zero marks a new record,
 * then hides the form and reloads. Deletion first asks the service about linked records and only
 * offers confirmation when there are none.
 */
using Horizon.Application.DTOs.Essenciais;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.ComponentModel.DataAnnotations;

namespace Horizon.Blazor.Components.Pages.Essenciais;

[Route("/contabanco")]
public partial class ContaBancoPage : ComponentBase
{
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private BancoService BancoService { get; set; } = null!;
    [Inject] private TitularidadeService TitularidadeService { get; set; } = null!;
    [Inject] private ContaBancoService ContaBancoService { get; set; } = null!;

    /// <summary>
    /// Null until the first load finishes; every reload replaces the whole list rather than
    /// updating it in place.
    /// </summary>
    private List<ContaBanco>? Contas;
    private List<Titularidade>? TitularidadesDisponiveis;
    private List<Banco>? BancosDisponiveis;

    private FormContaBanco contaAtual = new();
    private FiltroContaBanco filtro = new();

    private bool exibindoFormulario = false;

    protected override async Task OnInitializedAsync()
    {
        await ObterAsync();
        // Awaited one after another after the accounts, so the choice lists are filled only once
        // the account list has been fetched.
        TitularidadesDisponiveis = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        BancosDisponiveis = await BancoService.BuscarFiltradoAsync("", "", "Ativos");
    }

    private async Task ObterAsync()
    {
        Contas = await ContaBancoService.ObterAsync();
    }

    private async Task PesquisarAsync()
    {
        // Filter values are passed as typed, empty strings included; the argument order differs
        // from the filter class, with Status second.
        Contas = await ContaBancoService.BuscarFiltradoAsync(filtro.NomeAgencia, filtro.Status, filtro.Banco, filtro.Titularidade, filtro.NumeroConta);
    }

    private async Task LimparFiltros()
    {
        filtro = new FiltroContaBanco();
        await ObterAsync();
    }

    private void AbrirFormularioNovo()
    {
        // A new form starts with Id 0, which SalvarAsync treats as a new record, with Ativo true
        // and today's date.
        contaAtual = new FormContaBanco { DataInicializacao = DateTime.Today };
        exibindoFormulario = true;
    }

    private void Editar(ContaBanco contaSelecionada)
    {
        // The values are copied into a separate form object, so changes made in the form do not
        // alter the listed entity before it is saved and reloaded.
        contaAtual = new FormContaBanco
        {
            Id = contaSelecionada.Id,
            Agencia = contaSelecionada.Agencia,
            NomeAgencia = contaSelecionada.NomeAgencia,
            NumeroConta = contaSelecionada.NumeroConta,
            BancoId = contaSelecionada.BancoId,
            TitularidadeId = contaSelecionada.TitularidadeId,
            SaldoInicial = contaSelecionada.SaldoInicial,
            SaldoAtual = contaSelecionada.SaldoAtual,
            DataInicializacao = contaSelecionada.DataInicializacao,
            Ativo = contaSelecionada.Ativo
        };
        exibindoFormulario = true;
    }

    private void CancelarEdicao()
    {
        // The form contents are kept; the next add or edit overwrites them.
        exibindoFormulario = false;
    }

    private async Task SalvarAsync()
    {
        // An unselected id stays at the int default of 0; the checks stop at the first failure, so
        // only one message appears.
        if (contaAtual.BancoId == 0)
        {
            Snackbar.Add("Por favor, selecione um banco válido.", Severity.Error);
            return;
        }

        if (contaAtual.TitularidadeId == 0)
        {
            Snackbar.Add("Por favor, selecione um titular válido.", Severity.Error);
            return;
        }

        // The same command and service call handle both create and update; this flag only picks
        // the success message.
        bool isNovoRegistro = contaAtual.Id == 0;

        var command = new SalvarContaBancoCommand(
            contaAtual.Id,
            contaAtual.Agencia,
            contaAtual.NomeAgencia,
            contaAtual.NumeroConta,
            contaAtual.Ativo,
            contaAtual.BancoId,
            contaAtual.TitularidadeId,
            contaAtual.SaldoInicial,
            contaAtual.SaldoAtual,
            contaAtual.DataInicializacao
        );

        // If this call throws, the form stays open and neither the reload nor the success message
        // happens.
        await ContaBancoService.SalvarAsync(command);

        exibindoFormulario = false;

        await ObterAsync();

        Snackbar.Add(isNovoRegistro ? "Conta bancária cadastrada com sucesso!" : "Conta bancária editada com sucesso!", Severity.Success);
    }

    private async Task PrepararExclusaoAsync(ContaBanco contaSelecionada)
    {
        bool possuiRelacionamento = await ContaBancoService.PossuiRelacionamentosAsync(contaSelecionada.Id);

        if (possuiRelacionamento)
        {
            // The account text is HTML-encoded because the message is rendered as raw markup; this
            // dialog only informs, and the method then returns without deleting.
            await DialogService.ShowMessageBoxAsync(
                "Exclusão Bloqueada",
                (MarkupString)$"A conta <strong>{System.Net.WebUtility.HtmlEncode(contaSelecionada.AgenciaConta)}</strong> não pode ser excluída pois possui cartões de crédito vinculados a ela ou transações associadas.<br/><br/><span class='text-muted small'>Dica: Considere inativar a conta em vez de excluí-la.</span>",
                "Entendi");
            return;
        }

        bool? resultado = await DialogService.ShowMessageBoxAsync(
            "Confirmar Exclusão",
            $"Tem certeza que deseja excluir permanentemente a conta bancária {contaSelecionada.AgenciaConta}?\nEsta ação não poderá ser desfeita.",
            yesText: "Sim, Excluir", cancelText: "Cancelar");

        // The result is nullable, so a dismissed dialog (null) and Cancel (false) both skip the
        // deletion.
        if (resultado == true)
        {
            await ContaBancoService.RemoverAsync(contaSelecionada.Id);
            await ObterAsync();
            Snackbar.Add("Conta bancária excluída com sucesso!", Severity.Success);
        }
    }

    /// <summary>
    /// Editable copy of an account; only the three text fields carry Required and MaxLength rules,
    /// so a zero bank or holder id is caught only in SalvarAsync.
    /// </summary>
    public class FormContaBanco
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "O campo Agência é obrigatório.")]
        [MaxLength(10)]
        public string Agencia { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo Nome da Agência é obrigatório.")]
        [MaxLength(150)]
        public string NomeAgencia { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo Conta é obrigatório.")]
        [MaxLength(20)]
        public string NumeroConta { get; set; } = string.Empty;

        public int BancoId { get; set; }
        public int TitularidadeId { get; set; }
        public decimal SaldoInicial { get; set; }
        public decimal SaldoAtual { get; set; }
        public DateTime? DataInicializacao { get; set; }
        public bool Ativo { get; set; } = true;
    }

    public class FiltroContaBanco
    {
        public string NomeAgencia { get; set; } = string.Empty;
        public string Banco { get; set; } = string.Empty;
        public string Titularidade { get; set; } = string.Empty;
        public string NumeroConta { get; set; } = string.Empty;
        public string Status { get; set; } = "Todos";
    }
}
