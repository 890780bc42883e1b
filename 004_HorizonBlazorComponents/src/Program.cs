using Horizon.Blazor.Components;
using Horizon.Blazor.Extensions;
using Horizon.Infra.Data;
using Microsoft.EntityFrameworkCore;
using MudBlazor.Services;

var builder = WebApplication.CreateBuilder(args);

// Add services to the container.
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddMudServices();
// The sign-in stand-in (stubs/SignIn) is the default scheme: every request is the local "Administrador".
builder.Services.AddAuthentication(UsuarioLocalAuthenticationHandler.Esquema)
    .AddScheme<Microsoft.AspNetCore.Authentication.AuthenticationSchemeOptions, UsuarioLocalAuthenticationHandler>(UsuarioLocalAuthenticationHandler.Esquema, null);

builder.Services.Dependencias();
// AjudeOProjeto injects HttpClient, as the desktop start registers it.
builder.Services.AddScoped<HttpClient>(sp => new HttpClient());

#region SQLITE
        string dbPath = Path.Combine(Directory.GetCurrentDirectory(), "HorizonWeb.db");
        // The factory is a singleton so it can be injected anywhere. The scoped registration below
        // builds each scope's own context from that same factory.
        builder.Services.AddDbContextFactory<AppDbContext>(options =>
            options.UseSqlite($"Data Source={dbPath}"), ServiceLifetime.Singleton);

        builder.Services.AddScoped(p => p.GetRequiredService<IDbContextFactory<AppDbContext>>().CreateDbContext());
#endregion

var app = builder.Build();

// Configure the HTTP request pipeline.
if (!app.Environment.IsDevelopment())
{
    app.UseExceptionHandler("/Error", createScopeForErrors: true);
    // The default HSTS value is 30 days. You may want to change this for production scenarios, see https://aka.ms/aspnetcore-hsts.
    app.UseHsts();
}

// Migrate runs first so the schema is current before any seeder writes reference data.
using (var scope = app.Services.CreateScope())
{
    // 1. Pegamos o nosso contexto normal
    var dbContext = scope.ServiceProvider.GetRequiredService<AppDbContext>();

    // 2. Executamos qualquer pendência de migration em projeto
    dbContext.Database.Migrate();
    DbSeeder.PopularDadosIniciaisTitulares(dbContext);
    DbSeeder.PopularDadosIniciaisCliente(dbContext);
    DbSeeder.PopularDadosIniciaisCredores(dbContext);
    DbSeeder.PopularDadosIniciaisDocumentos(dbContext);
    DbSeeder.PopularDadosIniciaisPlanosFinanceiros(dbContext);
    DbSeeder.PopularDadosIniciaisCentroCusto(dbContext);
    DbSeeder.PopularDadosIniciaisBancos(dbContext);
    DbSeeder.PopularDadosIniciaisUnidadeMedida(dbContext);
    DbSeeder.PopularDadosIniciaisContaCaixa(dbContext);
}

// Error status codes with no body are re-executed through /not-found instead of returning an empty
// response.
app.UseStatusCodePagesWithReExecute("/not-found");
app.UseHttpsRedirection();

app.UseAuthentication();
app.UseAuthorization();

app.UseAntiforgery();

app.MapStaticAssets();
app.MapRazorComponents<App>()
    .AddInteractiveServerRenderMode();

// WAL journal mode is stored in the SQLite file and persists across connections. Readers can
// continue while a write is in progress.
using (var scope = app.Services.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
    await db.Database.ExecuteSqlRawAsync("PRAGMA journal_mode=WAL;");
}

app.Run();
