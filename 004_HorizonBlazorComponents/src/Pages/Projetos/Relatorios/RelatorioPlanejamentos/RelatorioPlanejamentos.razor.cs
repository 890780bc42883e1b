/*
 * Loads every planning record through PlanejamentoService when the component initializes, then
 * narrows the grid with three separate text filters on title, status and the responsible person.
 * Each filter reads its own search field, so a row is shown only when every bound filter passes.
 * Selecting a row stores it as the page's current row and then passes control to the base
 * double-click handling.
 */
using Horizon.Application.DTOs;
using Horizon.Blazor.Components.Shared.Base;

namespace Horizon.Blazor.Components.Pages.Projetos.Relatorios.RelatorioPlanejamentos;

public partial class RelatorioPlanejamentos : BasePage
{
    private List<PlanejamentoListarDto> planejamentos = new();
    private string? searchTitle = "";
    private string? searchStatus = "";
    private string? searchOwner = "";
    /// <summary>
    /// The grid starts at 15 rows per page.
    /// </summary>
    private int pageSize = 15;

    private async Task OnReloadDataAsync()
    {
        // ChangeLoading runs once before the fetch and once after the redraw, so the two calls
        // bracket the load.
        this.ChangeLoading();
        planejamentos = await PlanejamentoService.GetAllAsync();
        StateHasChanged();
        this.ChangeLoading();
    }

    /// <summary>
    /// A null or blank term matches every row. Otherwise the trimmed term is a case-insensitive
    /// substring test, so "  obra " matches a Title of "Obra Norte", and a null Title never
    /// matches.
    /// </summary>
    private bool FilterName(PlanejamentoListarDto element) =>
        string.IsNullOrWhiteSpace(searchTitle) ||
        (element.Title?.Contains(searchTitle.Trim(), StringComparison.OrdinalIgnoreCase) ?? false);

    private bool FilterStatus(PlanejamentoListarDto element) =>
        string.IsNullOrWhiteSpace(searchStatus) ||
        (element.Status?.Contains(searchStatus.Trim(), StringComparison.OrdinalIgnoreCase) ?? false);

    private bool FilterOwner(PlanejamentoListarDto element) =>
        string.IsNullOrWhiteSpace(searchOwner) ||
        (element.Responsavel?.Contains(searchOwner.Trim(), StringComparison.OrdinalIgnoreCase) ?? false);

    private async Task OnInitializedComponent()
    {
        await OnReloadDataAsync();
        EditButtonTitle = "Editar";
        NewButtonTitle = "Novo";
    }

    private async Task OnSelectedRowChangedAsync(PlanejamentoListarDto? selecionada)
    {
        if (selecionada is null) return;
        PageStateModel.CurrentRow = selecionada;
        await OnRowDoubleClick();
    }
}
