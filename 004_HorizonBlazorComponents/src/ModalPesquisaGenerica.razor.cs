/*
 * Shows a searchable pick list: the parent supplies the items, functions that read each item's
 * code and description, and the Exibindo flag that controls visibility. Typed text filters the
 * list, and picking an item notifies the parent, then asks it to close.
 */
using System.Collections;
using Microsoft.AspNetCore.Components;
using MudBlazor;
namespace Horizon.Blazor.Components;
public partial class ModalPesquisaGenerica
{
    private readonly DialogOptions _dialogOptions = new()
    {
        MaxWidth       = MaxWidth.Small,
        FullWidth      = true,
        CloseOnEscapeKey = true,
        BackdropClick    = true
    };
    private string termoBusca = "";

    // ?? Controle do estado anterior ───────────────────────────────
    private bool _exibindoAnterior = false;

    [Parameter]
    public bool Exibindo { get; set; }

    [Parameter]
    public IEnumerable Itens { get; set; }

    [Parameter]
    public Func<object, string> GetCodigo { get; set; }

    [Parameter]
    public Func<object, string> GetDescricao { get; set; }

    [Parameter]
    public EventCallback<object> OnSelecionado { get; set; }

    [Parameter]
    public EventCallback OnFechado { get; set; }

    [Parameter]
    public string TituloModal { get; set; } = "Registro";

    protected override void OnParametersSet()
    {
        // ?? Limpa o filtro somente ao ABRIR (transição false ? true)
        if (Exibindo && !_exibindoAnterior)
            termoBusca = "";

        // Remembering the last value lets the filter clear only when the dialog opens, so a parent
        // re-render while it is open keeps what was typed.
        _exibindoAnterior = Exibindo;
    }

    private IEnumerable<object> ItensFiltrados
    {
        get
        {
            if (Itens is null) return Enumerable.Empty<object>();
            var lista = Itens.Cast<object>();
            if (string.IsNullOrWhiteSpace(termoBusca)) return lista;
            // Matching is a case-insensitive substring test on either text, so the term "ab" keeps
            // an item whose code is "XAB1".
            return lista.Where(item =>
                (GetCodigo(item)?.Contains(termoBusca, StringComparison.OrdinalIgnoreCase) ?? false) ||
                (GetDescricao(item)?.Contains(termoBusca, StringComparison.OrdinalIgnoreCase) ?? false));
        }
    }

    private async Task Selecionar(object item)
    {
        // The selection is reported before closing, so the parent gets the item first.
        await OnSelecionado.InvokeAsync(item);
        await Fechar();
    }

    private async Task Fechar()
        => await OnFechado.InvokeAsync();

    private async Task OnVisibleChangedAsync(bool visible)
    {
        // Closing is reported only while the parent still has the dialog shown.
        if (!visible && Exibindo)
            await Fechar();
    }
}
