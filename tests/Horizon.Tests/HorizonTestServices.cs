using Horizon.Infra.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Horizon.Tests;

/// <summary>
/// The services every test uses, built as the program's starts build them, on a new SQLite file
/// that is migrated and seeded as they do it.
/// </summary>
public static class HorizonTestServices
{
    public static ServiceProvider Criar()
    {
        var arquivo = Path.Combine(Path.GetTempPath(), $"horizon-tests-{Guid.NewGuid():N}.db");
        var services = new ServiceCollection();
        services.AddDbContextFactory<AppDbContext>(options =>
            options.UseSqlite($"Data Source={arquivo}"), ServiceLifetime.Singleton);
        services.AddScoped(p => p.GetRequiredService<IDbContextFactory<AppDbContext>>().CreateDbContext());

        var provider = services.BuildServiceProvider();
        using var scope = provider.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
        db.Database.Migrate();
        Semear(db);
        return provider;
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
