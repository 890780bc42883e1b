/*
 * Builds the single HTML page that hosts the app. The head carries stylesheets, resource
 * preloading, an import map and a head outlet. The body then renders Routes in interactive server
 * mode, a ReconnectModal and the script tags. The whole page is emitted in one BuildRenderTree
 * pass, with each element opened and closed in nesting order.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components;

public class App : ComponentBase
{
    /// <summary>
    /// Sequence numbers 0 through 31 mark fixed positions in the render tree so the renderer can
    /// diff successive renders. They must stay unique and in source order. AddComponentRenderMode
    /// takes no sequence number.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.AddMarkupContent(0, "<!DOCTYPE html>\n");
        __builder.OpenElement(1, "html");
        __builder.AddAttribute(2, "lang", "pt-br");
        __builder.OpenElement(3, "head");
        __builder.AddMarkupContent(4, "<meta charset=\"utf-8\">\n    <meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\">\n    <base href=\"/\">\n    ");
        __builder.OpenComponent<Microsoft.AspNetCore.Components.ResourcePreloader>(5);
        __builder.CloseComponent();
        __builder.AddMarkupContent(6, "\n    ");
        __builder.OpenElement(7, "link");
        __builder.AddAttribute(8, "rel", "stylesheet");
        // Assets maps a static file path to the URL the framework serves for it, which can carry a
        // content fingerprint, so these hrefs are resolved rather than written literally.
        __builder.AddAttribute(9, "href", Assets["lib/bootstrap/dist/css/bootstrap.min.css"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(10, "\n    ");
        __builder.OpenElement(11, "link");
        __builder.AddAttribute(12, "rel", "stylesheet");
        __builder.AddAttribute(13, "href", Assets["app.css"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(14, "\n    ");
        __builder.OpenElement(15, "link");
        __builder.AddAttribute(16, "rel", "stylesheet");
        __builder.AddAttribute(17, "href", Assets["Horizon.Blazor.styles.css"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(18, "\n    ");
        __builder.OpenComponent<Microsoft.AspNetCore.Components.ImportMap>(19);
        __builder.CloseComponent();
        __builder.AddMarkupContent(20, "\n    <link rel=\"icon\" type=\"image/png\" href=\"favicon.png\">\n    ");
        __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.HeadOutlet>(21);
        __builder.CloseComponent();
        __builder.AddMarkupContent(22, "\n    <link href=\"https://fonts.googleapis.com/css2?family=Roboto:ital,wght@0,100..900;1,100..900&display=swap\" rel=\"stylesheet\">\n    <link href=\"_content/MudBlazor/MudBlazor.min.css\" rel=\"stylesheet\">");
        __builder.CloseElement();
        __builder.AddMarkupContent(23, "\n\n");
        __builder.OpenElement(24, "body");
        __builder.OpenComponent<Routes>(25);
        // InteractiveServer applies only to Routes and everything under it, which run on the
        // server over a live connection. App itself and the surrounding markup render statically.
        global::Microsoft.AspNetCore.Components.IComponentRenderMode __component_renderMode_0 = global::Microsoft.AspNetCore.Components.Web.RenderMode.InteractiveServer;
        __builder.AddComponentRenderMode(__component_renderMode_0);
        __builder.CloseComponent();
        __builder.AddMarkupContent(26, "\n    ");
        __builder.OpenComponent<Components.Layout.ReconnectModal>(27);
        __builder.CloseComponent();
        __builder.AddMarkupContent(28, "\n    ");
        __builder.OpenElement(29, "script");
        // blazor.web.js is resolved through Assets and loads after the body content. The library
        // scripts that follow are plain tags with fixed paths.
        __builder.AddAttribute(30, "src", Assets["_framework/blazor.web.js"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(31, "\n    <script src=\"_content/MudBlazor/MudBlazor.min.js\"></script>    \n    <script src=\"lib/bootstrap/dist/js/download.js\"></script> \n    <script src=\"lib/chart.js/dist/chart.umd.js\"></script>\n    <script src=\"js/download.js\"></script> \n    <script src=\"js/fluxoCaixaCharts.js\"></script>");
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
