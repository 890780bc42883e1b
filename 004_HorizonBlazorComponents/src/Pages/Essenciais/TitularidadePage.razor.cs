/*
 * Blazor page at /titularidade that lists titularidade records, filters them and edits them in an
 * inline form, with all data going through TitularidadeService. Titularidades is reloaded from the
 * service after the first load, after a filter reset, after a save and after a delete, so the
 * table shows stored data. The form works on titularidadeAtual and is shown or hidden by
 * exibindoFormulario. Opening a new or an edit form replaces titularidadeAtual with a fresh object
 * first. A delete first asks the service whether the record has links, then either blocks it with
 * a message or asks for confirmation.
 */
using Horizon.Application.DTOs.Essenciais;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.ComponentModel.DataAnnotations;
using System.Net;

namespace Horizon.Blazor.Components.Pages.Essenciais;

[Route("/titularidade")]
public partial class TitularidadePage : ComponentBase
{
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private TitularidadeService TitularidadeService { get; set; } = null!;

    /// <summary>
    /// Null until the first load in OnInitializedAsync returns.
    /// </summary>
    private List<Titularidade>? Titularidades;
    private bool exibindoFormulario;

    private FormTitularidade titularidadeAtual = new();
    private FiltroTitularidade filtro = new();
    private PatternMask cpfMask = new PatternMask("000.000.000-00");
    /// <summary>
    /// This pattern is 18 characters long (2+1+3+1+3+1+4+1+2), which matches MaxLength(18) on
    /// CpfCnpj.
    /// </summary>
    private PatternMask cnpjMask = new PatternMask("00.000.000/0000-00");

    /// <summary>
    /// Form model checked by data annotations. Editar copies an entity's fields into it, so
    /// cancelling an edit leaves the listed entity unchanged.
    /// </summary>
    public class FormTitularidade
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "O campo Código é obrigatório.")]
        [MaxLength(4)]
        public string Codigo { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo Nome é obrigatório.")]
        [MaxLength(150)]
        public string Nome { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo CPF/CNPJ é obrigatório.")]
        [MaxLength(18)]
        public string CpfCnpj { get; set; } = string.Empty;

        public string Tipo { get; set; } = "F";

        [EmailAddress(ErrorMessage = "E-mail inválido")]
        public string? Email { get; set; }

        public bool Ativo { get; set; } = true;

        [MaxLength(240)]
        public string? Observacoes { get; set; }
    }

    public class FiltroTitularidade
    {
        public string Codigo { get; set; } = string.Empty;
        public string Nome { get; set; } = string.Empty;
        public string CpfCnpj { get; set; } = string.Empty;
        public string Tipo { get; set; } = "Todos";
    }

    protected override async Task OnInitializedAsync()
    {
        await ObterAsync();
    }

    private async Task ObterAsync()
    {
        Titularidades = await TitularidadeService.ObterAsync();
    }

    private async Task PesquisarAsync()
    {
        Titularidades = await TitularidadeService.BuscarFiltradoAsync(
            filtro.Codigo,
            filtro.Nome,
            filtro.CpfCnpj,
            "Todos",
            filtro.Tipo
        );
    }

    private async Task LimparFiltros()
    {
        // A new filter object clears every input, and the full list is reloaded instead of running
        // the search again.
        filtro = new FiltroTitularidade();
        await ObterAsync();
    }

    private async Task AbrirFormularioNovo()
    {
        titularidadeAtual = new FormTitularidade();
        // Id stays 0, which SalvarAsync reads as a new record, while the code comes from the
        // service before the form opens.
        titularidadeAtual.Codigo = await TitularidadeService.GerarProximoCodigoAsync();
        exibindoFormulario = true;
    }

    private void Editar(Titularidade titularidadeSelecionada)
    {
        titularidadeAtual = new FormTitularidade
        {
            Id = titularidadeSelecionada.Id,
            Codigo = titularidadeSelecionada.Codigo,
            Nome = titularidadeSelecionada.Nome,
            CpfCnpj = titularidadeSelecionada.CpfCnpj,
            Tipo = titularidadeSelecionada.Tipo,
            Email = titularidadeSelecionada.Email,
            Observacoes = titularidadeSelecionada.Observacoes,
            Ativo = titularidadeSelecionada.Ativo
        };
        exibindoFormulario = true;
    }

    private void CancelarEdicao()
    {
        exibindoFormulario = false;
    }

    private async Task SalvarAsync()
    {
        // Read before saving so the right success message can be chosen afterwards.
        bool isNovoRegistro = titularidadeAtual.Id == 0;

        var comando = new SalvarTitularidadeCommand(
            titularidadeAtual.Id,
            titularidadeAtual.Codigo,
            titularidadeAtual.Nome,
            titularidadeAtual.CpfCnpj,
            titularidadeAtual.Tipo,
            titularidadeAtual.Email,
            titularidadeAtual.Ativo,
            titularidadeAtual.Observacoes
        );

        // If this throws, the steps after it do not run, so the form stays open and the list is
        // not reloaded.
        await TitularidadeService.SalvarAsync(comando);

        exibindoFormulario = false;
        await ObterAsync();

        Snackbar.Add(isNovoRegistro ? "Cadastro realizado com sucesso!" : "Cadastro editado com sucesso!", Severity.Success);
    }

    private async Task PrepararExclusaoAsync(Titularidade titularidadeSelecionada)
    {
        bool possuiRelacionamentos = await TitularidadeService.PossuiRelacionamentosAsync(titularidadeSelecionada.Id);

        if (possuiRelacionamentos)
        {
            // The name is HTML-encoded because the message is rendered as raw markup, while the
            // tags around it are literal.
            await DialogService.ShowMessageBoxAsync(
                "Exclusão Bloqueada",
                (MarkupString)$"A titularidade <strong>{WebUtility.HtmlEncode(titularidadeSelecionada.Nome)}</strong> não pode ser excluída pois possui vínculos com contas caixa, bancos ou registros financeiros.<br/><br/><span class='text-muted small'>Dica: Considere inativar o cadastro em vez de excluí-lo.</span>",
                yesText: "Entendi"
            );
        }
        else
        {
            bool? confirmado = await DialogService.ShowMessageBoxAsync(
                "Confirmar Exclusão",
                $"Tem certeza que deseja excluir permanentemente a titularidade {titularidadeSelecionada.Nome}?\nEsta ação não poderá ser desfeita.",
                yesText: "Sim, Excluir", cancelText: "Cancelar"
            );

            // The nullable result is not true when the dialog is cancelled or closed, so only an
            // explicit confirmation deletes.
            if (confirmado == true)
            {
                await TitularidadeService.RemoverAsync(titularidadeSelecionada.Id);
                await ObterAsync();
                Snackbar.Add("Cadastro excluído com sucesso!", Severity.Success);
            }
        }
    }
}
