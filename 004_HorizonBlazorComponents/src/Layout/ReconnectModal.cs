using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Horizon.Blazor.Components.Layout;

/// <summary>
/// Shown by Blazor while the server connection is lost: blazor.web.js finds the element by its id
/// and sets the components-reconnect-* classes that app.css reads.
/// </summary>
public class ReconnectModal : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div id=\"components-reconnect-modal\" data-nosnippet>\n    <p class=\"reconnect-show\">Conexão perdida. Reconectando...</p>\n    <p class=\"reconnect-failed\">Não foi possível reconectar. <a href=\"\">Recarregar</a></p></div>");
    }
}
