/*
 * Loads all planning tasks through TarefaPlanejamentoService and filters them by task name and by
 * the title of the planning each task belongs to. Both filters treat a blank term as match-all and
 * compare the trimmed term without regard to case. Selecting a row stores it as the current row
 * and starts the base double-click handling.
 */
using Horizon.Application.DTOs;
using Horizon.Blazor.Components.Shared.Base;

namespace Horizon.Blazor.Components.Pages.Projetos.Relatorios.RelatorioTarefasPlanejamento;

public partial class RelatorioTarefasPlanejamento : BasePage
{
    private List<TarefaPlanejamentoListarDto> tarefas = new();
    private string? searchName = "";
    private string? searchProject = "";
    private int pageSize = 15;

    private async Task OnReloadDataAsync()
    {
        ChangeLoading();
        tarefas = await TarefaPlanejamentoService.GetAllAsync();
        StateHasChanged();
        ChangeLoading();
    }

    private bool FilterName(TarefaPlanejamentoListarDto element) =>
        string.IsNullOrWhiteSpace(searchName) ||
        (element.Nome?.Contains(searchName.Trim(), StringComparison.OrdinalIgnoreCase) ?? false);

    /// <summary>
    /// Because of the null-conditional chain, a task with no Planejamento, or one whose Title is
    /// null, fails any non-blank project term.
    /// </summary>
    private bool FilterProject(TarefaPlanejamentoListarDto element) =>
        string.IsNullOrWhiteSpace(searchProject) ||
        (element.Planejamento?.Title?.Contains(searchProject.Trim(), StringComparison.OrdinalIgnoreCase) ?? false);

    private async Task OnInitializedComponent()
    {
        await OnReloadDataAsync();
        EditButtonTitle = "Editar";
        NewButtonTitle = "Nova";
    }

    private async Task OnSelectedRowChangedAsync(TarefaPlanejamentoListarDto? selecionada)
    {
        if (selecionada is null) return;
        PageStateModel.CurrentRow = selecionada;
        await OnRowDoubleClick();
    }
}
