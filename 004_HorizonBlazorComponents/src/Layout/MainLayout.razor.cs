/*
 * Builds the application shell as a hand-written render tree: the MudBlazor theme, popover, dialog
 * and snackbar providers, a full-screen splash overlay, then a layout with an app bar, a
 * toggleable side drawer holding NavMenu, and the routed Body in a container. Two private flags
 * drive the markup: _drawerOpen follows the menu button and the drawer's OpenChanged callback, and
 * _mostrarSplash starts true and is cleared three seconds after initialisation. Initialisation
 * subscribes to ThemeService.OnThemeChanged so that a theme change re-renders the provider with
 * ThemeService.TemaAtual, and Dispose removes that handler.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Layout;

/// <summary>
/// Implements IDisposable so the renderer calls Dispose when the layout leaves the tree, and that
/// is where the theme handler is detached.
/// </summary>
public class MainLayout : LayoutComponentBase, IDisposable
{
    [Inject] private NavigationManager Nav { get; set; } = default!;
    [Inject] private ThemeService ThemeService { get; set; } = default!;
    /// <summary>
    /// Starts open; the menu button flips it, and OpenChanged writes back whatever the drawer
    /// reports, so the field and the drawer stay in agreement.
    /// </summary>
    private bool _drawerOpen = true;
    /// <summary>
    /// True on the first render, so the overlay covers the page from the start; only
    /// OnInitializedAsync clears it.
    /// </summary>
    private bool _mostrarSplash = true;

    /// <summary>
    /// Each builder call carries a constant sequence number that the renderer's diff uses to match
    /// frames between renders, so the numbers must stay fixed per call site and increase within
    /// each fragment.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudThemeProvider>(0);
        // TemaAtual is read each time the tree is built, so the re-render requested by
        // AtualizarTela is what passes a changed theme to the provider; no IsDarkMode is passed,
        // so the theme's light palette is the one shown.
        builder.AddComponentParameter(1, "Theme", ThemeService.TemaAtual);
        builder.CloseComponent();
        builder.OpenComponent<MudPopoverProvider>(3);
        builder.CloseComponent();
        builder.OpenComponent<MudDialogProvider>(5);
        builder.CloseComponent();
        builder.OpenComponent<MudSnackbarProvider>(7);
        builder.CloseComponent();

        // Splash Screen
        builder.OpenComponent<MudOverlay>(9);
        // Bound to the flag, so the overlay shows during the three-second wait and disappears on
        // the render that follows it.
        builder.AddComponentParameter(10, "Visible", _mostrarSplash);
        builder.AddComponentParameter(11, "DarkBackground", true);
        // The high z-index and non-absolute positioning lay the overlay across the whole viewport,
        // above the app bar and drawer, rather than inside a parent element.
        builder.AddComponentParameter(12, "ZIndex", 9999);
        builder.AddComponentParameter(13, "Absolute", false);
        // Nested RenderFragment lambdas, each with its own builder parameter, build the child
        // content; they run when MudOverlay renders, not during this method.
        builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(overlay =>
        {
            overlay.OpenComponent<MudStack>(15);
            overlay.AddComponentParameter(16, "AlignItems", (AlignItems?)AlignItems.Center);
            overlay.AddComponentParameter(17, "Justify", (Justify?)Justify.Center);
            overlay.AddComponentParameter(18, "Spacing", 4);
            overlay.AddComponentParameter(19, "ChildContent", (RenderFragment)(pilha =>
            {
                pilha.OpenComponent<MudImage>(20);
                pilha.AddComponentParameter(21, "Src", "assets/HorizonDesk400x400.png");
                pilha.AddComponentParameter(22, "Alt", "Horizon Desk");
                pilha.AddComponentParameter(23, "Width", (int?)300);
                pilha.AddComponentParameter(24, "Class", "rounded-xl shadow-lg");
                pilha.AddComponentParameter(25, "Style", "animation: fadein 1s;");
                pilha.CloseComponent();

                pilha.OpenComponent<MudProgressCircular>(27);
                pilha.AddComponentParameter(28, "Color", Color.Primary);
                pilha.AddComponentParameter(29, "Indeterminate", true);
                pilha.AddComponentParameter(30, "Size", Size.Medium);
                pilha.CloseComponent();

                pilha.OpenComponent<MudText>(32);
                pilha.AddComponentParameter(33, "Typo", Typo.h6);
                pilha.AddComponentParameter(34, "Style", "color: white; font-weight: 300;");
                pilha.AddComponentParameter(35, "ChildContent", (RenderFragment)(texto =>
                {
                    texto.AddContent(36, "Iniciando Horizon Desk...");
                }));
                pilha.CloseComponent();
            }));
            overlay.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudLayout>(38);
        builder.AddComponentParameter(39, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<MudAppBar>(40);
            layout.AddComponentParameter(41, "Elevation", 1);
            layout.AddComponentParameter(42, "Color", Color.Primary);
            layout.AddComponentParameter(43, "ChildContent", (RenderFragment)(appBar =>
            {
                appBar.OpenComponent<MudIconButton>(44);
                appBar.AddComponentParameter(45, "Icon", Icons.Material.Filled.Menu);
                appBar.AddComponentParameter(46, "Color", Color.Inherit);
                appBar.AddComponentParameter(47, "Edge", Edge.Start);
                // Created with this component as the receiver, so the layout re-renders after
                // DrawerToggle runs and the drawer receives the flipped Open value.
                appBar.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DrawerToggle));
                appBar.CloseComponent();

                appBar.OpenComponent<MudText>(50);
                appBar.AddComponentParameter(51, "Typo", Typo.h6);
                appBar.AddComponentParameter(52, "Class", "ml-3");
                appBar.AddComponentParameter(53, "ChildContent", (RenderFragment)(titulo =>
                {
                    titulo.AddContent(54, "Horizon Desk");
                }));
                appBar.CloseComponent();

                appBar.OpenComponent<MudSpacer>(56);
                appBar.CloseComponent();
            }));
            layout.CloseComponent();

            layout.OpenComponent<MudDrawer>(58);
            layout.AddComponentParameter(59, "Elevation", 2);
            layout.AddComponentParameter(60, "ClipMode", DrawerClipMode.Always);
            layout.AddComponentParameter(61, "Open", _drawerOpen);
            // Stores the state the drawer reports when it opens or closes itself, so the next
            // render does not push the old Open value back to it.
            layout.AddComponentParameter(62, "OpenChanged", EventCallback.Factory.Create<bool>(this, aberto => _drawerOpen = aberto));
            layout.AddComponentParameter(63, "ChildContent", (RenderFragment)(drawer =>
            {
                drawer.OpenComponent<MudDrawerHeader>(64);
                drawer.AddComponentParameter(65, "Class", "text-center");
                drawer.AddComponentParameter(66, "ChildContent", (RenderFragment)(cabecalho =>
                {
                    cabecalho.OpenComponent<MudText>(67);
                    cabecalho.AddComponentParameter(68, "Typo", Typo.h6);
                    cabecalho.AddComponentParameter(69, "Class", "px-4 pt-4 pb-2");
                    cabecalho.AddComponentParameter(70, "Color", Color.Inherit);
                    cabecalho.AddComponentParameter(71, "ChildContent", (RenderFragment)(titulo =>
                    {
                        titulo.AddMarkupContent(72, "<strong b-bbtegn9z8h>Menu</strong>");
                    }));
                    cabecalho.CloseComponent();
                }));
                drawer.CloseComponent();

                drawer.OpenComponent<NavMenu>(74);
                drawer.CloseComponent();
            }));
            layout.CloseComponent();

            layout.OpenComponent<MudMainContent>(76);
            layout.AddComponentParameter(77, "ChildContent", (RenderFragment)(conteudo =>
            {
                conteudo.OpenComponent<MudContainer>(78);
                conteudo.AddComponentParameter(79, "MaxWidth", MaxWidth.Large);
                conteudo.AddComponentParameter(80, "Class", "my-4 pt-4");
                conteudo.AddComponentParameter(81, "ChildContent", (RenderFragment)(container =>
                {
                    // Body is the routed page content that the layout receives.
                    container.AddContent(82, Body);
                }));
                conteudo.CloseComponent();
            }));
            layout.CloseComponent();
        }));
        builder.CloseComponent();

        // blazor-error-ui is the element Blazor's framework script reveals on an unhandled error;
        // the reload link points at the base path.
        builder.AddMarkupContent(84, "<div id=\"blazor-error-ui\" data-nosnippet b-bbtegn9z8h>\n    An unhandled error has occurred.\n    <a href=\".\" class=\"reload\" b-bbtegn9z8h>Reload</a>\n    <span class=\"dismiss\" b-bbtegn9z8h>🗙</span></div>");
    }

    /// <summary>
    /// The first render happens at the await, with the splash visible. When the delay ends, the
    /// flag is cleared and the method returns, which lets ComponentBase render again and hide the
    /// overlay without an explicit StateHasChanged. The handler is attached before the delay, so
    /// theme changes made during the splash still cause a re-render.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        ThemeService.OnThemeChanged += AtualizarTela;

        // Faz com o Splash Screen rode por 3 segundos antes de esconder.
        await Task.Delay(3000);
        _mostrarSplash = false;
    }

    private void AtualizarTela()
    {
        // Queues StateHasChanged on the component's dispatcher through InvokeAsync, so the handler
        // works on whatever thread raises the event.
        InvokeAsync(StateHasChanged);
    }

    private void DrawerToggle()
    {
        // No StateHasChanged is needed here, because the EventCallback that calls this method
        // triggers the re-render.
        _drawerOpen = !_drawerOpen;
    }

    public void Dispose()
    {
        // Without this, the service's event would keep a reference to the disposed layout and keep
        // trying to re-render it on every theme change.
        ThemeService.OnThemeChanged -= AtualizarTela;
    }
}
