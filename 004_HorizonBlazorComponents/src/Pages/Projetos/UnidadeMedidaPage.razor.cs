/*
 * Runs a page for units of measure with two views, a list and a form, switched by visaoAtual. The
 * list is loaded from UnidadeMedidaService at startup and reloaded after each save or delete. The
 * form edits unidadeAtual, which saving turns into a SalvarUnidadeMedidaCommand before returning
 * to the list with a message. Deleting asks for confirmation first.
 */
using Horizon.Application.DTOs.Projetos;
using Horizon.Application.Services.Projetos;
using Horizon.Domain.Entities.Projetos;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Projetos;

[Route("/unidademedida")]
public partial class UnidadeMedidaPage
{
    #region FIELDS & PROPERTIES

    private VisaoAtiva visaoAtual = VisaoAtiva.Consulta;
    private List<UnidadeMedida>? listaUnidades;
    private UnidadeMedida unidadeAtual = new();

    private enum VisaoAtiva { Consulta, Cadastro }

    [Inject] 
    private IDialogService DialogService { get; set; } = null!;
    
    [Inject] 
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject] 
    private UnidadeMedidaService UnidadeMedidaService { get; set; } = null!;

    #endregion

    #region LIFECYCLE EVENTS

    protected override async Task OnInitializedAsync()
        => await CarregarDadosAsync();

    #endregion

    #region PRIVATE METHODS

    private async Task CarregarDadosAsync()
        => listaUnidades = await UnidadeMedidaService.ObterTodosAsync();

    private void AbrirFormularioNovo()
    {
        // New units start active, and Id keeps its default 0, which SalvarAsync reads as a new
        // record.
        unidadeAtual = new UnidadeMedida { Ativo = true };
        visaoAtual = VisaoAtiva.Cadastro;
    }

    private void Editar(UnidadeMedida item)
    {
        // Copies the fields into a new object so that form edits leave the row in listaUnidades
        // unchanged until save and reload.
        unidadeAtual = new UnidadeMedida
        {
            Id = item.Id,
            Codigo = item.Codigo,
            Descricao = item.Descricao,
            Ativo = item.Ativo,
        };
        visaoAtual = VisaoAtiva.Cadastro;
    }

    private void CancelarEdicao()
    {
        visaoAtual = VisaoAtiva.Consulta;
        unidadeAtual = new UnidadeMedida();
    }

    private async Task SalvarAsync()
    {
        // Taken before saving because it picks which success message is shown at the end.
        bool isNovoRegistro = unidadeAtual.Id == 0;

        var command = new SalvarUnidadeMedidaCommand(
            unidadeAtual.Id,
            unidadeAtual.Codigo,
            unidadeAtual.Descricao,
            unidadeAtual.Ativo);

        await UnidadeMedidaService.SalvarAsync(command);
        // Reloads after the save finishes, so the list shows the new or changed unit.
        await CarregarDadosAsync();
        visaoAtual = VisaoAtiva.Consulta;
        Snackbar.Add(isNovoRegistro ? "Unidade cadastrada com sucesso!" : "Unidade editada com sucesso!", Severity.Success);
    }

    private async Task ExcluirAsync(UnidadeMedida item)
    {
        bool? result = await DialogService.ShowMessageBoxAsync(
            "Confirmar Exclusão",
            $"Tem certeza que deseja excluir a unidade '{item.Codigo}'?",
            yesText: "Sim, Excluir",
            cancelText: "Cancelar");
        
        // Only an explicit yes goes on; a null or false result leaves the unit in place.
        if (result == true)
        {
            try
            {
                await UnidadeMedidaService.RemoverAsync(item);
                await CarregarDadosAsync();
                Snackbar.Add("Unidade excluída com sucesso!", Severity.Success);
            }
            catch
            {
                // Any failure from the removal or the reload is reported as the unit being in use.
                Snackbar.Add("Não é possível excluir esta unidade pois ela já está em uso em outras partes do sistema.", Severity.Error);
            }
        }
    }

    #endregion
}
