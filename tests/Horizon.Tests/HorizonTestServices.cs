using Horizon.Blazor.Extensions;
using Horizon.Infra.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;

namespace Horizon.Tests;

/// <summary>
/// The services every test uses, built as the program's starts build them, on a new SQLite file
/// that is migrated and seeded as they do it.
/// </summary>
public static class HorizonTestServices
{
    public static ServiceProvider Criar() => Registrar(new ServiceCollection()).BuildServiceProvider();

    /// <summary>
    /// Registers the starts' services in <paramref name="services"/> (a bunit context's, for
    /// screens); the database is migrated and seeded first, on its own provider.
    /// </summary>
    public static IServiceCollection Registrar(IServiceCollection services)
    {
        var arquivo = Path.Combine(Path.GetTempPath(), $"horizon-tests-{Guid.NewGuid():N}.db");
        services.AddMudServices();
        services.Dependencias();
        services.AddDbContextFactory<AppDbContext>(options =>
            options.UseSqlite($"Data Source={arquivo}"), ServiceLifetime.Singleton);
        services.AddScoped(p => p.GetRequiredService<IDbContextFactory<AppDbContext>>().CreateDbContext());

        using (var db = new AppDbContext(new DbContextOptionsBuilder<AppDbContext>().UseSqlite($"Data Source={arquivo}").Options))
        {
            db.Database.Migrate();
            Semear(db);
        }
        return services;
    }

    /// <summary>The seeding calls of 004's Program.cs, in its order.</summary>
    public static void Semear(AppDbContext db)
    {
        DbSeeder.PopularDadosIniciaisTitulares(db);
        DbSeeder.PopularDadosIniciaisCliente(db);
        DbSeeder.PopularDadosIniciaisCredores(db);
        DbSeeder.PopularDadosIniciaisDocumentos(db);
        DbSeeder.PopularDadosIniciaisPlanosFinanceiros(db);
        DbSeeder.PopularDadosIniciaisCentroCusto(db);
        DbSeeder.PopularDadosIniciaisBancos(db);
        DbSeeder.PopularDadosIniciaisUnidadeMedida(db);
        DbSeeder.PopularDadosIniciaisContaCaixa(db);
    }

    public static IDbContextFactory<AppDbContext> Fabrica(this IServiceProvider services) =>
        services.GetRequiredService<IDbContextFactory<AppDbContext>>();
}

internal static class EsperaDasTelas
{
    /// <summary>
    /// Screens load their data asynchronously; with the whole suite running in parallel, bunit's
    /// one-second default wait is too short, so every WaitFor* waits up to ten seconds.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Definir() => Bunit.BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(10);
}
