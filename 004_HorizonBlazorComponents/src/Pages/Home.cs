/*
 * Renders the root page by building its render tree in code: a PageTitle for the browser tab, then
 * a MudText heading and a plain MudText line beneath it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages;

[Route("/")]
public class Home : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The integer arguments are Blazor sequence numbers. They stay fixed for each call site
        // and rise in source order, so Blazor's diff can match frames between renders.
        builder.OpenComponent<PageTitle>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(2, "Horizon Desk")));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(3);
        builder.AddComponentParameter(4, "Typo", Typo.h4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(texto => texto.AddContent(7, "Bem-vindo ao Horizon Desk")));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(8);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(texto => texto.AddContent(10, "Escolha uma tela no menu.")));
        builder.CloseComponent();
    }
}
