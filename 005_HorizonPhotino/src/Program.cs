/*
 * Starts a desktop window that hosts Blazor components, backed by a SQLite database kept in a
 * per-user data folder. Main wraps Executar so that any startup failure is appended to erro.log in
 * that same folder before the process exits with code 1. Executar first chooses the data folder
 * and, if no database exists there yet, copies one from the older Snap location. It then registers
 * the services and, inside a scope, backs up the file when migrations are pending, applies them,
 * switches to WAL journaling and runs the seeding calls. Only after that does it configure and
 * show the window.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Horizon.Blazor.Components;
using Horizon.Blazor.Extensions;
using Horizon.Infra.Data;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Photino.Blazor;
using MudBlazor.Services;

namespace Horizon.Photino;

internal class Program
{
    const string NomeApp = "HorizonDesk";
    /// <summary>
    /// Number of newest backups kept; with 7 matching files, the 2 with the oldest last-write times
    /// are deleted.
    /// </summary>
    const int BackupsMantidos = 5;

    [STAThread]
    static void Main(string[] args)
    {
        try
        {
            Executar(args);
        }
        catch (Exception ex)
        {
            // RegistrarErro swallows its own failures, so the exit with code 1 is always reached.
            RegistrarErro(ex);
            Environment.Exit(1);
        }
    }

    static void Executar(string[] args)
    {
        /*
         Seta o diretorio atual para a aplicacao. Isso eh importante
         quando a aplicacao eh empacotada em um AppImage, Snap ou Flatpak,
         pois o diretorio atual pode ser diferente do diretorio da aplicacao.
         */
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        var builder = PhotinoBlazorAppBuilder.CreateDefault(args);

        // RegistrarErro calls ObterPastaDados again, so the error log lands next to the database.
        var pastaDados = ObterPastaDados();
        Directory.CreateDirectory(pastaDados);
        var dbPath = Path.Combine(pastaDados, "HorizonDesk.db");

        // Runs before the migration scope opens the database, because it returns early once a file
        // exists at dbPath.
        MigrarBancoDoSnapAntigo(dbPath);

        /*
        Configura o EF Core para usar SQLite.
         */
        builder.Services.AddDbContextFactory<AppDbContext>((options) =>
            options.UseSqlite($"Data Source={dbPath}"),
            ServiceLifetime.Singleton);
        // A context resolved in a scope is built by the singleton factory and is disposed with
        // that scope.
        builder.Services.AddScoped<AppDbContext>(p => p.GetRequiredService<IDbContextFactory<AppDbContext>>().CreateDbContext());

        builder.Services.AddMudServices();
        builder.Services.Dependencias();
        builder.Services.AddScoped<HttpClient>(sp => new HttpClient());

        builder.RootComponents.Add<Routes>("#app");
        var app = builder.Build();

        using (var scope = app.Services.CreateScope())
        {
            var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
            // Must run before Migrate, because after it there would be no pending migrations left
            // to trigger a backup.
            BackupAntesDeMigrar(db, dbPath, Path.Combine(pastaDados, "backups"));
            db.Database.Migrate();
            // Set after migrations have created or opened the file; SQLite keeps WAL mode stored
            // in the database file.
            db.Database.ExecuteSqlRaw("PRAGMA journal_mode=WAL;");

            db.PopularDadosIniciaisTitulares();
            db.PopularDadosIniciaisCliente();
            db.PopularDadosIniciaisCredores();
            db.PopularDadosIniciaisDocumentos();
            db.PopularDadosIniciaisPlanosFinanceiros();
            db.PopularDadosIniciaisCentroCusto();
            db.PopularDadosIniciaisBancos();
            db.PopularDadosIniciaisUnidadeMedida();
            db.PopularDadosIniciaisContaCaixa();
        }

        /*
        Configura a janela do aplicativo
         */
        app.MainWindow
            .SetLogVerbosity(0)
            .SetTitle("Horizon Desk")
            .SetSize(1280, 720)
            .Center()
            .SetUseOsDefaultSize(false)
            .SetResizable(true);

        /*
        Define o icon conforme o sistema operacional, caso o arquivo exista.
         */
        if (ObterCaminhoIcone() is { } caminhoIcone)
            app.MainWindow.SetIconFile(caminhoIcone);

        app.Run();
    }

    static string ObterPastaDados()
    {
        // Under Snap, the common user folder is used so the data lives outside the per-revision
        // user folder.
        var comum = Environment.GetEnvironmentVariable("SNAP_USER_COMMON");
        if (!string.IsNullOrEmpty(comum))
            return Path.Combine(comum, NomeApp);

        return Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            NomeApp);
    }

    static void MigrarBancoDoSnapAntigo(string dbPath)
    {
        var snapData = Environment.GetEnvironmentVariable("SNAP_USER_DATA");
        // Skips when not running under Snap or when the target already has a database, so existing
        // data is never overwritten.
        if (string.IsNullOrEmpty(snapData) || File.Exists(dbPath))
            return;

        var origem = Path.Combine(snapData, ".local", "share", NomeApp, "HorizonDesk.db");
        if (!File.Exists(origem))
            return;

        CopiarBanco(origem, dbPath);
    }

    static void BackupAntesDeMigrar(AppDbContext db, string dbPath, string pastaBackup)
    {
        var aplicadas = db.Database.GetAppliedMigrations().Any();
        var pendentes = db.Database.GetPendingMigrations().Any();
        // A fresh database (nothing applied yet) or an up-to-date one is not backed up; only an
        // existing database about to be migrated is.
        if (!aplicadas || !pendentes)
            return;

        Directory.CreateDirectory(pastaBackup);
        // The second-resolution timestamp matches the HorizonDesk_*.db pattern that
        // LimparBackupsAntigos searches for.
        var destino = Path.Combine(pastaBackup, $"HorizonDesk_{DateTime.Now:yyyyMMdd_HHmmss}.db");
        CopiarBanco(dbPath, destino);
        LimparBackupsAntigos(pastaBackup);
    }

    static void CopiarBanco(string origemPath, string destinoPath)
    {
        // Pooling=False makes disposal really close the file instead of returning the connection
        // to a pool.
        using var origem = new SqliteConnection($"Data Source={origemPath};Pooling=False");
        using var destino = new SqliteConnection($"Data Source={destinoPath};Pooling=False");
        origem.Open();
        destino.Open();
        // SQLite online backup copies the pages into the destination file, creating it if needed.
        origem.BackupDatabase(destino);
    }

    static void LimparBackupsAntigos(string pastaBackup)
    {
        try
        {
            foreach (var arquivo in new DirectoryInfo(pastaBackup)
                         .GetFiles("HorizonDesk_*.db")
                         .OrderByDescending(f => f.LastWriteTimeUtc)
                         .Skip(BackupsMantidos))
            {
                arquivo.Delete();
            }
        }
        catch
        {
            // Backup antigo nao deve impedir a inicializacao da aplicacao.
        }
    }

    static string? ObterCaminhoIcone()
    {
        var pastaIcones = Path.Combine(AppContext.BaseDirectory, "wwwroot", "assets");
        var icone = Path.Combine(
            pastaIcones,
            OperatingSystem.IsWindows() ? "HorizonDesk.ico" : "HorizonDesk128x128.png");

        if (File.Exists(icone))
            return icone;

        // Covers a missing .ico on Windows; null leaves the window without an icon file.
        var fallback = Path.Combine(pastaIcones, "HorizonDesk128x128.png");
        return File.Exists(fallback) ? fallback : null;
    }

    static void RegistrarErro(Exception ex)
    {
        try
        {
            var pasta = ObterPastaDados();
            Directory.CreateDirectory(pasta);
            var logPath = Path.Combine(pasta, "erro.log");
            // Appends rather than overwrites, with a blank line separating entries.
            File.AppendAllText(logPath, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {ex}{Environment.NewLine}{Environment.NewLine}");
        }
        catch
        {
            // O aplicativo pode nao ter um diretorio gravavel; a excecao ainda encerra a execucao.
        }
    }
}
