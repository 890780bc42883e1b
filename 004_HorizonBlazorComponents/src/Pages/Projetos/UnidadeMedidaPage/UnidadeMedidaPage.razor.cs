/*
 * Edits or creates a single unit of measure. On initialization it loads by id the unit chosen in
 * the list, or an empty one, and then sets the button titles. SaveOrUpdateAsync posts a new unit
 * in Create mode and patches the unit otherwise. PageStateModel.ModeloEdicao decides both the id
 * to load and the save path, while ScreenMode decides whether a "Novo" button title is offered.
 * Service failures are shown as snackbar errors instead of propagating.
 */
using System.Threading.Tasks;
using Horizon.Application.Contracts.Administrativo;
using Horizon.Blazor.Components.Shared.Base;
using Horizon.Blazor.Components.Shared.Inputs;
using Horizon.Domain.Entities;
using Horizon.Domain.Enums;
using Horizon.Infra.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Horizon.Blazor.Components.Pages.Projetos.UnidadeMedidaPage;

public partial class UnidadeMedidaPage : BasePage
{
    [Inject] public IUnidadeMedidaService UnidadeMedidaService { get; set; } = null!;

    private UnidadeMedida CurrentUnidadeMedida { get; set; } = new();

    /// <summary>
    /// The header reads "Cadastro" in Create mode and "Edição" in every other mode.
    /// </summary>
    private string tabelaTexto => PageStateModel.ModeloEdicao == EnumState.Create ? "Cadastro" : "Edição";

    public void NovoCadastro()
    {
        // Only UnitName carries over into the fresh instance; Id and every other property go back
        // to their defaults.
        CurrentUnidadeMedida = new UnidadeMedida() {
            UnitName = CurrentUnidadeMedida.UnitName
        };
        StateHasChanged();
    }

    private async Task SaveOrUpdateAsync()
    {
        try
        {
            UnidadeMedida UnidadeMedidaResult;

            if (PageStateModel.ModeloEdicao == EnumState.Create)
            {
                UnidadeMedidaResult = await UnidadeMedidaService.UnidadeMedidaPostAsync(CurrentUnidadeMedida);
            }
            else
            {
                UnidadeMedidaResult =await UnidadeMedidaService.UnidadeMedidaPatchAsync(CurrentUnidadeMedida);
            }

            // A null result from either service call is reported as OperationResult.DbError.
            if(UnidadeMedidaResult != null)
            {
                SnackbarMessage("Informações salvas com sucesso!");
                
                // After a successful edit the page goes back to the list at /unidades-medida,
                // while in Create mode the form stays open.
                if (PageStateModel.ModeloEdicao == EnumState.Edit)
                {
                    NavigationManager.NavigateTo("/unidades-medida");
                }
            }
            else
            {
                SnackbarError(resultado: Horizon.Domain.Enums.OperationResult.DbError);
                return;
            }
        }
        catch (Exception ex)
        {  
            // Any exception from the save is shown as a generic error and is not rethrown.
            SnackbarError();

            return;
        }

    }

    private async Task OnEditAsync()
    {
        try
        {
            this.ChangeLoading();

            // In edit mode the unit is the row chosen in the list (CurrentRow). Otherwise
            // CurrentUnidadeMedida is a new instance, so its Id is the default value.
            var id = PageStateModel.ModeloEdicao == EnumState.Edit && PageStateModel.CurrentRow is UnidadeMedida selecionada ? selecionada.Id : CurrentUnidadeMedida.Id;
            CurrentUnidadeMedida = await UnidadeMedidaService.UnidadeMedidaGetByIdAsync(pId:id);
            // When no unit is found for the id, a blank instance is used instead, so the form
            // never binds to null.
            CurrentUnidadeMedida ??= new UnidadeMedida();

            this.ChangeLoading();
        }
        catch (Exception ex)
        {
            SnackbarError();
            return;
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await OnEditAsync();
        base.EditButtonTitle = "Salvar";
        // The title is null when ScreenMode is Create and "Novo" in any other mode.
        base.NewButtonTitle = PageStateModel.ScreenMode == EnumState.Create ? null : "Novo";
    }
}
