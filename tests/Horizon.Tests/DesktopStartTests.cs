using System.Diagnostics;
using Horizon.Infra.Data;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Horizon.Tests;

// Runs the built desktop start (005) as a process with its data folder in a new temporary folder.
// Everything before the window runs; where the window can't open (no display, or a Photino.Native
// that needs a newer glibc), app.Run fails into erro.log with exit code 1. Where it opens, the process
// is stopped once the time for the steps before the window has passed.
public class DesktopStartTests : IDisposable
{
    private readonly string snapUserCommon = Directory.CreateTempSubdirectory("horizon-desk-").FullName;
    private string PastaDados => Path.Combine(snapUserCommon, "HorizonDesk");
    private string Banco => Path.Combine(PastaDados, "HorizonDesk.db");
    private string PastaBackups => Path.Combine(PastaDados, "backups");

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        Directory.Delete(snapUserCommon, true);
    }

    private static string ProgramaDesktop()
    {
        // tests/Horizon.Tests/bin/<Configuration>/<tfm>/: the project reference builds 005 first, in the same configuration.
        var saida = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        var raiz = saida;
        while (!File.Exists(Path.Combine(raiz.FullName, "Horizon.sln")))
            raiz = raiz.Parent!;
        return Path.Combine(raiz.FullName, "005_HorizonPhotino", "bin", saida.Parent!.Name, saida.Name, "Horizon.Photino.dll");
    }

    private void Executar()
    {
        var inicio = new ProcessStartInfo("dotnet");
        inicio.ArgumentList.Add(ProgramaDesktop());
        inicio.Environment["SNAP_USER_COMMON"] = snapUserCommon;
        inicio.Environment.Remove("SNAP_USER_DATA");
        using var processo = Process.Start(inicio)!;
        if (processo.WaitForExit(TimeSpan.FromSeconds(60)))
        {
            // The window couldn't open: the failure is logged and the exit code is 1.
            Assert.Equal(1, processo.ExitCode);
            Assert.True(File.Exists(Path.Combine(PastaDados, "erro.log")));
        }
        else
        {
            processo.Kill(true);
            processo.WaitForExit();
        }
    }

    private AppDbContext Contexto() =>
        new(new DbContextOptionsBuilder<AppDbContext>().UseSqlite($"Data Source={Banco}").Options);

    private Dictionary<string, long> LinhasPorTabela()
    {
        using var conexao = new SqliteConnection($"Data Source={Banco};Pooling=False");
        conexao.Open();
        Assert.Equal("wal", new SqliteCommand("PRAGMA journal_mode", conexao).ExecuteScalar());
        var tabelas = new List<string>();
        using (var comando = new SqliteCommand("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'", conexao))
        using (var leitor = comando.ExecuteReader())
            while (leitor.Read())
                tabelas.Add(leitor.GetString(0));
        return tabelas.ToDictionary(t => t, t => (long)new SqliteCommand($"SELECT COUNT(*) FROM \"{t}\"", conexao).ExecuteScalar()!);
    }

    [Fact]
    public void A_first_run_creates_migrates_and_seeds_the_database_and_a_second_leaves_it_as_it_is()
    {
        Executar();

        using (var db = Contexto())
        {
            Assert.Empty(db.Database.GetPendingMigrations());
            Assert.True(db.Titularidades.Any());
            Assert.True(db.Clientes.Any());
            Assert.True(db.Credores.Any());
            Assert.True(db.Documentos.Any());
            Assert.True(db.PlanosFinanceiros.Any());
            Assert.True(db.CentroCustos.Any());
            Assert.True(db.Bancos.Any());
            Assert.True(db.ContasCaixas.Any());
        }
        // A new database has nothing worth saving.
        Assert.False(Directory.Exists(PastaBackups));
        var linhas = LinhasPorTabela();

        Executar();

        Assert.Equal(linhas, LinhasPorTabela());
        Assert.False(Directory.Exists(PastaBackups));
    }

    [Fact]
    public void A_database_with_migrations_pending_is_backed_up_before_migrating_and_the_five_newest_backups_stay()
    {
        Executar();
        var primeira = "";
        using (var db = Contexto())
        {
            primeira = db.Database.GetMigrations().First();
            // Back to the state of a database made before the later migrations.
            db.GetService<IMigrator>().Migrate(primeira);
        }
        SqliteConnection.ClearAllPools();
        Directory.CreateDirectory(PastaBackups);
        var antigos = Enumerable.Range(1, 7).Select(i => Path.Combine(PastaBackups, $"HorizonDesk_2025010{i}_120000.db")).ToList();
        foreach (var (arquivo, i) in antigos.Select((a, i) => (a, i)))
        {
            File.WriteAllText(arquivo, "");
            File.SetLastWriteTimeUtc(arquivo, DateTime.UtcNow.AddDays(i - 10));
        }

        Executar();

        using (var db = Contexto())
            Assert.Empty(db.Database.GetPendingMigrations());
        var restantes = Directory.GetFiles(PastaBackups);
        Assert.Equal(5, restantes.Length);
        // The copy made now and the four newest of the seven older ones.
        Assert.Equal(antigos.Skip(3).Order(), restantes.Intersect(antigos).Order());
        var copia = restantes.Except(antigos).Single();
        using var backup = new AppDbContext(new DbContextOptionsBuilder<AppDbContext>().UseSqlite($"Data Source={copia};Pooling=False").Options);
        Assert.Equal([primeira], backup.Database.GetAppliedMigrations());
        Assert.True(backup.Titularidades.Any());
    }
}
