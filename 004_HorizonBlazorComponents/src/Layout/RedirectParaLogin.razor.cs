using Microsoft.AspNetCore.Components;

namespace Horizon.Blazor.Components.Layout;

public class RedirectParaLogin : ComponentBase
{
    [Inject] private NavigationManager Nav { get; set; } = default!;

    /// <summary>
    /// forceLoad makes the browser do a full page load instead of in-app routing.
    /// </summary>
    protected override void OnInitialized()
    {
        // Para o Blazor completamente do ar e chuta pro login
        Nav.NavigateTo("/login", forceLoad: true);
    }
}
