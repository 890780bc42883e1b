using Microsoft.AspNetCore.Components;
using Horizon.Blazor.Components.Layout;
using Horizon.Blazor.Components.Pages;
namespace Horizon.Blazor.Components;
public partial class Routes
{
}
