/*
 * Lists units of measure from the injected IUnidadeMedidaService and filters them in two ways.
 * FilterFunc is a quick search over UnitName that applies only once the term has three characters.
 * SearchUnitName and SearchConversion each test one field with a trimmed term and match every row
 * when that term is blank. Selecting a non-null unit records it as the current row and calls the
 * base double-click handling.
 */
using MudBlazor;
using Horizon.Blazor.Components.Shared.Base;
using Horizon.Application.Contracts.Administrativo;
using Horizon.Domain.Entities;
using Microsoft.AspNetCore.Components;

namespace Horizon.Blazor.Components.Pages.Projetos.Relatorios.RelatorioUnidadesMedida;

public partial class RelatorioUnidadesMedida : BasePage
{
    /// <summary>
    /// Blazor injection fills this property before initialization runs; the null! only silences the
    /// nullable warning.
    /// </summary>
    [Inject] public IUnidadeMedidaService UnidadeMedidaService { get; set; } = null!;
    private IEnumerable<UnidadeMedida> unidadesDeMedida = [];
    private bool filtroAvancado;
    private string? searchString1 = "";
    private string? searchUnitName = "";
    private string? searchConversion = "";

    private async Task OnReloadDataAsync()
    {
        this.ChangeLoading();
        var unidades = await UnidadeMedidaService.UnidadeMedidaGetAllAsync();
        // A null service result becomes an empty list, so filtering never runs on null.
        unidadesDeMedida = unidades ?? new List<UnidadeMedida>();
        this.ChangeLoading();
        StateHasChanged();
    }

    private bool FilterFunc1(UnidadeMedida element) => FilterFunc(element, searchString1);
    private bool FilterUnitName(UnidadeMedida element) => SearchUnitName(element, searchUnitName);
    private bool FilterConversion(UnidadeMedida element) => SearchConversion(element, searchConversion);

    private bool FilterFunc(UnidadeMedida element, string? searchString)
    {
        // Shorter terms let every row through. The term is not trimmed, so "kg" matches all rows,
        // while "kg " searches with its trailing space.
        if (searchString is null || searchString.Length < 3) return true;

        if (element.UnitName is not null && element.UnitName.Contains(searchString, StringComparison.OrdinalIgnoreCase))
            return true;

        return false;
    }

    private bool SearchUnitName(UnidadeMedida element, string? searchUnitName)
    {
        if (string.IsNullOrWhiteSpace(searchUnitName)) return true;
        if (element.UnitName is not null && element.UnitName.Contains(searchUnitName.Trim(), StringComparison.OrdinalIgnoreCase))
            return true;
        return false;
    }

    private bool SearchConversion(UnidadeMedida element, string? searchConversion)
    {
        if (string.IsNullOrWhiteSpace(searchConversion)) return true;
        // Conversion is compared as text, so a term such as "10" also matches a Conversion of
        // "100".
        if (element.Conversion is not null && element.Conversion.Contains(searchConversion.Trim(), StringComparison.OrdinalIgnoreCase))
            return true;
        return false;
    }

    private async Task OnInitializedComponent()
    {
        await OnReloadDataAsync();
        base.EditButtonTitle = "Editar";
        base.NewButtonTitle = "Novo";
    }

    private async Task OnSelectedRowChangedAsync(UnidadeMedida unidadeSelecionada)
    {
        if (unidadeSelecionada is not null)
        {
            PageStateModel.CurrentRow = unidadeSelecionada;
            await this.OnRowDoubleClick();
        }
    }
}
