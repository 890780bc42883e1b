/*
 * Shows all project tasks from TarefaProjetoService, with filters on the task name and on the
 * parent project's name. Each Filter* wrapper passes its own search field to a Search* method.
 * That method treats a blank term as match-all and otherwise runs a trimmed, case-insensitive
 * substring test. Selecting a row records it as the current row and calls the base double-click
 * handling.
 */
using Horizon.Blazor.Components.Shared.Base;
using Horizon.Domain.Entities;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Projetos.Relatorios.RelatorioTarefasProjeto;

public partial class RelatorioTarefasProjeto : BasePage
{
    private IEnumerable<TarefaProjeto> tarefas = [];
    private string? searchName = "";
    private string? searchProject = "";
    private int? showHistoryMonths = 3;

    private async Task OnReloadDataAsync()
    {
        this.ChangeLoading();
        var tarefasDb = await TarefaProjetoService.TarefaProjetoGetAllAsync();
        // A null result from the service becomes an empty list, so the grid and the filters always
        // get a sequence.
        tarefas = tarefasDb ?? new List<TarefaProjeto>();
        this.ChangeLoading();
        StateHasChanged();
    }

    private bool FilterName(TarefaProjeto element) => SearchName(element, searchName);
    private bool FilterProject(TarefaProjeto element) => SearchProject(element, searchProject);

    private bool SearchName(TarefaProjeto element, string? searchName)
    {
        if (string.IsNullOrWhiteSpace(searchName)) return true;
        if (element.Nome is not null && element.Nome.Contains(searchName.Trim(), StringComparison.OrdinalIgnoreCase))
            return true;
        return false;
    }

    private bool SearchProject(TarefaProjeto element, string? searchProject)
    {
        if (string.IsNullOrWhiteSpace(searchProject)) return true;
        // A task with no Projeto, or a project whose Nome is null, fails any non-blank term. For
        // example, "norte" matches a Projeto.Nome of "Obra Norte".
        if (element.Projeto?.Nome is not null && element.Projeto.Nome.Contains(searchProject.Trim(), StringComparison.OrdinalIgnoreCase))
            return true;
        return false;
    }

    private async Task OnInitializedComponent()
    {
        await OnReloadDataAsync();
        base.EditButtonTitle = "Editar";
        base.NewButtonTitle = "Nova";
    }

    private async Task OnSelectedRowChangedAsync(TarefaProjeto selecionada)
    {
        if (selecionada is not null)
        {
            PageStateModel.CurrentRow = selecionada;
            await this.OnRowDoubleClick();
        }
    }
}
