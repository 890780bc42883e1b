/*
 * Fetches all projects with a mediator query and filters them on the client in two ways.
 * FilterFunc is a quick search that only applies from three characters on, and it accepts a row
 * when any of six text fields contains the term. Each Search* method checks a single field with a
 * trimmed term and accepts every row when that term is blank. The Filter* wrappers bind each
 * method to its own search field for the grid. Selecting a non-null row records it as the current
 * row before the base double-click handler is called.
 */
using Horizon.Application.DTOs;
using Horizon.Application.UseCases.Projetos.Projeto.Queries.ListarTodasQuery;
using Horizon.Blazor.Components.Shared.Base;
using Horizon.Domain.Entities;
using Horizon.Domain.Enums;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Projetos.Relatorios.RelatorioProjetos;

public partial class RelatorioProjetos : BasePage
{
    private IEnumerable<ProjetoListarTodasDto?> projetos = [];
    private string? searchString1 = "";
    private string? searchString0 = "";
    private string? searchProjetoCliente = "";
    private string? searchCustomer = "";
    private string? searchEmployee = "";
    private string? filteEndDate = "";
    private string[] columnsVisibility = { "Nome", "Cliente", "Status" };

    private async Task OnReloadDataAsync()
    {
        // The query's Items replace the whole list, and StateHasChanged then redraws the grid with
        // it.
        var result = await Mediator.Send(new ProjetoListarTodasQuery());
        projetos = result.Items;
        this.ChangeLoading();
        StateHasChanged();
    }

    private bool FilterFunc1(ProjetoListarTodasDto? element) => FilterFunc(element, searchString1);
    private bool FilterProjetoCliente(ProjetoListarTodasDto? element) => SearchProjetoCliente(element, searchProjetoCliente);
    private bool FilterCustomer(ProjetoListarTodasDto? element) => SearchCustomer(element, searchCustomer);
    private bool FilterEmployee(ProjetoListarTodasDto? element) => SearchEmployee(element, searchEmployee);


    private bool FilterFunc(ProjetoListarTodasDto? element, string? searchString)
    {
        // Terms shorter than three characters, null included, match every row. The term is not
        // trimmed, so "ab " counts as three characters and its trailing space becomes part of the
        // search.
        if (searchString is null || searchString.Length < 3) return true;

        // A null row is rejected only once a real term is in play, because the length check runs
        // first.
        if (element is null) return false;

        // Fields are tried in the order Nome, Cliente, TipoCliente, Status, FuncionarioId,
        // DataEncerramento, and the first hit returns true. For example, "ana" matches a row whose
        // Cliente is "Mariana" even when Nome does not contain it.
        if (element.Nome is not null && (element.Nome?.Contains(searchString, StringComparison.OrdinalIgnoreCase) == true))
            return true;

        if (element.Cliente is not null && (element.Cliente?.Contains(searchString, StringComparison.OrdinalIgnoreCase) == true))
            return true;

        if (element.TipoCliente is not null && (element.TipoCliente?.Contains(searchString, StringComparison.OrdinalIgnoreCase) == true))
            return true;

        if (element.Status is not null && (element.Status?.Contains(searchString, StringComparison.OrdinalIgnoreCase) == true))
            return true;

        if (element.FuncionarioId is not null && (element.FuncionarioId?.Contains(searchString, StringComparison.OrdinalIgnoreCase) == true))
            return true;

        if (element.DataEncerramento is not null && (element.DataEncerramento?.Contains(searchString, StringComparison.OrdinalIgnoreCase) == true))
            return true;

        return false;
    }

    /// <summary>
    /// Compares the trimmed term with Cliente only, and a null Cliente fails any non-blank term.
    /// </summary>
    private bool SearchProjetoCliente(ProjetoListarTodasDto element, string? searchProjetoCliente)
    {
        if (string.IsNullOrWhiteSpace(searchProjetoCliente)) return true;
        if (element.Cliente is not null)
            if (element.Cliente.Contains(searchProjetoCliente.Trim(), StringComparison.OrdinalIgnoreCase))
                return true;
        return false;
    }

    /// <summary>
    /// Compares the trimmed term with TipoCliente, not with Cliente.
    /// </summary>
    private bool SearchCustomer(ProjetoListarTodasDto element, string? searchCustomer)
    {
        if (string.IsNullOrWhiteSpace(searchCustomer)) return true;
        if (element.TipoCliente is not null)
            if (element.TipoCliente.Contains(searchCustomer.Trim(), StringComparison.OrdinalIgnoreCase))
                return true;
        return false;
    }

    /// <summary>
    /// Compares the trimmed term with the FuncionarioId text, so part of an id string is enough to
    /// match.
    /// </summary>
    private bool SearchEmployee(ProjetoListarTodasDto element, string? searchEmployee)
    {
        if (string.IsNullOrWhiteSpace(searchEmployee)) return true;
        if (element.FuncionarioId is not null)
            if (element.FuncionarioId.Contains(searchEmployee.Trim(), StringComparison.OrdinalIgnoreCase))
                return true;
        return false;
    }

    private async Task OnInitializedComponent()
    {
        await OnReloadDataAsync();
        base.EditButtonTitle = "Editar";
        base.NewButtonTitle = "Novo";
    }

    private async Task OnSelectedRowChangedAsync(ProjetoListarTodasDto? projetoSelecionado)
    {
        if (projetoSelecionado is not null)
        {
            PageStateModel.CurrentRow = projetoSelecionado;
            await this.OnRowDoubleClick();
        }
    }
}
