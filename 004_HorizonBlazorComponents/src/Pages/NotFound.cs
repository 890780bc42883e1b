/*
 * Renders the /not-found page in code: a tab title, a MudText heading with the same text, and a
 * MudLink back to the root route that Home serves.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages;

[Route("/not-found")]
public class NotFound : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(2, "Página não encontrada")));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(3);
        builder.AddComponentParameter(4, "Typo", Typo.h4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(texto => texto.AddContent(7, "Página não encontrada")));
        builder.CloseComponent();

        // Href makes this an ordinary link, so going back is a navigation to "/" rather than a
        // click handler; the sequence numbers continue on from the heading's.
        builder.OpenComponent<MudLink>(8);
        builder.AddComponentParameter(9, "Href", "/");
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(texto => texto.AddContent(11, "Voltar ao início")));
        builder.CloseComponent();
    }
}
