/*
 * Builds MudBlazor components by hand into a RenderTreeBuilder, so the transfer and movement pages
 * can lay out their screens in C# instead of markup. Each Add method wraps its component in a
 * region opened at the caller's sequence number. Inside that region the numbers start again from
 * 0, so a caller spends only one number per helper call. Optional parameters left null are not
 * emitted, which lets the component keep its own default. Every parameter keeps a fixed sequence
 * number, so leaving one out never shifts the others.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.CaixasBanco;

/// <summary>
/// The render-tree pieces that MovimentacaoFinanceiraPage and TransferenciaContaPage both build
/// (text, paper, grid item, buttons, help link, card, table header and cell).
/// </summary>
internal static class RenderizacaoCaixasBanco
{
    /// <summary>
    /// A null text adds empty content, so the fragment renders nothing and does not fail.
    /// </summary>
    internal static RenderFragment Texto(string? texto) => b => b.AddContent(0, texto);

    /// <summary>
    /// Wraps the text in a strong element; card titles and the amount column use it.
    /// </summary>
    internal static RenderFragment Negrito(string? texto) => b =>
    {
        b.OpenElement(0, "strong");
        b.AddContent(1, texto);
        b.CloseElement();
    };

    internal static void AddMudText(RenderTreeBuilder b, int seq, RenderFragment conteudo, Typo? typo = null, Color? cor = null, string? classe = null)
    {
        // The region gives this component its own sequence space. Without it, the inner numbers 0
        // to 4 could collide with the caller's sibling numbers and confuse diffing.
        b.OpenRegion(seq);
        b.OpenComponent<MudText>(0);
        // Each optional parameter is added only when supplied, so MudText falls back to its own
        // Typo, Color and Class.
        if (typo.HasValue) b.AddComponentParameter(1, "Typo", typo.Value);
        if (cor.HasValue) b.AddComponentParameter(2, "Color", cor.Value);
        if (classe != null) b.AddComponentParameter(3, "Class", classe);
        b.AddAttribute(4, "ChildContent", conteudo);
        b.CloseComponent();
        b.CloseRegion();
    }

    internal static void AddPaper(RenderTreeBuilder b, int seq, string classe, int elevacao, RenderFragment conteudo)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudPaper>(0);
        b.AddComponentParameter(1, "Class", classe);
        b.AddComponentParameter(2, "Elevation", elevacao);
        b.AddAttribute(3, "ChildContent", conteudo);
        b.CloseComponent();
        b.CloseRegion();
    }

    internal static void AddItem(RenderTreeBuilder b, int seq, RenderFragment conteudo, int? md = null, string? classe = null)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudItem>(0);
        // Every item takes the full row on extra-small screens. When md is given, it sets the
        // item's share of the 12-column grid on medium screens; for example, md 3 fits four items
        // per row.
        b.AddComponentParameter(1, "xs", 12);
        if (md.HasValue) b.AddComponentParameter(2, "md", md.Value);
        if (classe != null) b.AddComponentParameter(3, "Class", classe);
        b.AddAttribute(4, "ChildContent", conteudo);
        b.CloseComponent();
        b.CloseRegion();
    }

    internal static void AddBotao(RenderTreeBuilder b, int seq, string texto, Color cor, Variant variante, EventCallback<MouseEventArgs>? aoClicar = null, Size tamanho = Size.Medium, string? classe = null, ButtonType tipo = ButtonType.Button, string? iconeInicial = null)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudButton>(0);
        b.AddComponentParameter(1, "ButtonType", tipo);
        b.AddComponentParameter(2, "Color", cor);
        b.AddComponentParameter(3, "Variant", variante);
        b.AddComponentParameter(4, "Size", tamanho);
        // With no callback the button gets no OnClick. That is what a submit button needs, since
        // the form's submit does the work instead of a click handler.
        if (aoClicar.HasValue) b.AddComponentParameter(5, "OnClick", aoClicar.Value);
        if (iconeInicial != null) b.AddComponentParameter(6, "StartIcon", iconeInicial);
        if (classe != null) b.AddComponentParameter(7, "Class", classe);
        // The caption is always plain text built through Texto.
        b.AddAttribute(8, "ChildContent", Texto(texto));
        b.CloseComponent();
        b.CloseRegion();
    }

    /// <summary>
    /// Link to this screen's help page, which links back here.
    /// </summary>
    internal static void AddAjuda(RenderTreeBuilder b, int seq, string rota)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudButton>(0);
        b.AddComponentParameter(1, "Variant", Variant.Text);
        b.AddComponentParameter(2, "Color", Color.Info);
        // Navigation goes through Href, so the button behaves as a link and needs no click
        // handler.
        b.AddComponentParameter(3, "Href", rota);
        b.AddComponentParameter(4, "StartIcon", Icons.Material.Filled.HelpOutline);
        b.AddAttribute(5, "ChildContent", Texto("Ajuda"));
        b.CloseComponent();
        b.CloseRegion();
    }

    internal static void AddBotaoExcluir(RenderTreeBuilder b, int seq, EventCallback<MouseEventArgs> aoClicar, Size tamanho = Size.Medium)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudIconButton>(0);
        b.AddComponentParameter(1, "Icon", Icons.Material.Filled.Delete);
        b.AddComponentParameter(2, "Color", Color.Error);
        b.AddComponentParameter(3, "Size", tamanho);
        b.AddComponentParameter(4, "OnClick", aoClicar);
        b.CloseComponent();
        b.CloseRegion();
    }

    internal static void AddCartao(RenderTreeBuilder b, int seq, string classe, string titulo, RenderFragment conteudo, Color? corTitulo = null, string? estilo = null, RenderFragment? acoes = null)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudCard>(0);
        b.AddComponentParameter(1, "Class", classe);
        b.AddComponentParameter(2, "Elevation", 1);
        if (estilo != null) b.AddComponentParameter(3, "Style", estilo);
        // The card body is one fragment holding a header and a content section. Their sequence
        // numbers 0 to 4 live inside this fragment and do not clash with the outer ones.
        b.AddAttribute(4, "ChildContent", (RenderFragment)(c =>
        {
            c.OpenComponent<MudCardHeader>(0);
            // The title is bold subtitle1 text, coloured only when corTitulo is given.
            c.AddAttribute(1, "CardHeaderContent", (RenderFragment)(h => AddMudText(h, 0, Negrito(titulo), Typo.subtitle1, corTitulo)));
            // Header actions are set only when supplied; otherwise the header has no action area.
            if (acoes != null) c.AddAttribute(2, "CardHeaderActions", acoes);
            c.CloseComponent();

            c.OpenComponent<MudCardContent>(3);
            c.AddAttribute(4, "ChildContent", conteudo);
            c.CloseComponent();
        }));
        b.CloseComponent();
        b.CloseRegion();
    }

    internal static void AddCabecalho(RenderTreeBuilder b, int seq, string texto, string? estilo = null)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudTh>(0);
        if (estilo != null) b.AddComponentParameter(1, "Style", estilo);
        b.AddAttribute(2, "ChildContent", Texto(texto));
        b.CloseComponent();
        b.CloseRegion();
    }

    internal static void AddCelula(RenderTreeBuilder b, int seq, string? rotulo, RenderFragment conteudo, string? estilo = null)
    {
        b.OpenRegion(seq);
        b.OpenComponent<MudTd>(0);
        // DataLabel is the text MudTable shows beside the value when it stacks rows on narrow
        // screens. The action column passes null and gets no label.
        if (rotulo != null) b.AddComponentParameter(1, "DataLabel", rotulo);
        if (estilo != null) b.AddComponentParameter(2, "Style", estilo);
        b.AddAttribute(3, "ChildContent", conteudo);
        b.CloseComponent();
        b.CloseRegion();
    }
}
