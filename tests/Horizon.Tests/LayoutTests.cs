/*
 * Renders the help pages and the navigation menu inside a bunit context that carries the program's
 * services. One test collects every route template in the Blazor assembly and checks each help
 * page's site-relative links against them. The other picks a theme in the menu and reads it back
 * through a new ThemeService.
 */
using System.Reflection;
using Bunit;
using Horizon.Blazor.Components.Layout;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace Horizon.Tests;

public class LayoutTests
{
    private static BunitContext NovoContexto()
    {
        var contexto = new BunitContext();
        // Loose mode lets JavaScript calls return defaults instead of failing the render.
        contexto.JSInterop.Mode = JSRuntimeMode.Loose;
        HorizonTestServices.Registrar(contexto.Services);
        return contexto;
    }

    [Fact]
    public void Help_pages_render_and_each_back_link_names_a_route_the_app_holds()
    {
        var tipos = typeof(NavMenu).Assembly.GetTypes();
        var rotas = tipos.SelectMany(t => t.GetCustomAttributes<RouteAttribute>()).Select(r => r.Template)
            .ToHashSet(StringComparer.OrdinalIgnoreCase);
        var ajudas = tipos.Where(t => t.Namespace?.StartsWith("Horizon.Blazor.Components.Pages.Ajuda") == true
            && t.GetCustomAttribute<RouteAttribute>() != null).ToList();
        // Adding or removing a routed page in that namespace changes this count.
        Assert.Equal(26, ajudas.Count);

        foreach (var ajuda in ajudas)
        {
            using var contexto = NovoContexto();
            // A fresh context per page keeps one page's state from carrying into the next.
            var pagina = contexto.Render(b => { b.OpenComponent(0, ajuda); b.CloseComponent(); });
            var links = pagina.FindAll("a[href^='/']").Select(a => a.GetAttribute("href")!).ToList();
            Assert.NotEmpty(links);
            Assert.All(links, href => Assert.True(rotas.Contains(href), $"{ajuda.Name}: {href}"));
        }
    }

    [Fact]
    public void Choosing_a_theme_in_the_menu_stores_it_and_a_new_theme_service_reads_it_back()
    {
        using var contexto = NovoContexto();
        var menu = contexto.Render<NavMenu>();

        menu.Agir(() => menu.FindAll(".mud-nav-link").Single(e => e.TextContent.Trim() == "Tema 3").Click());

        // This service is built apart from the menu, so the theme it reports must come from what
        // the click stored.
        var novo = new ThemeService(contexto.Services.GetRequiredService<IServiceScopeFactory>());
        Assert.Equal(AppThemes.ObterTema(3).PaletteLight.Primary, novo.TemaAtual.PaletteLight.Primary);
        Assert.NotEqual(AppThemes.ObterTema(4).PaletteLight.Primary, novo.TemaAtual.PaletteLight.Primary);
    }
}
