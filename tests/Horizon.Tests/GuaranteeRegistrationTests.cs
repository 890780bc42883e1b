/*
 * Registers guarantees against a new SQLite file per test and an entrance server serving a serial
 * table on a free loopback port, then reads the stored rows back. The constructor points two
 * environment variables at both before any repository or context is built. Dispose releases pooled
 * connections before deleting the file.
 */
using System.Net;
using System.Net.Sockets;
using EntranceServer;
using HorizonApplication.Data;
using HorizonApplication.Models;
using HorizonApplication.Services;
using Microsoft.Data.Sqlite;

namespace Horizon.Tests;

// Registers guarantees through GuaranteesRepository on a new SQLite file, with the entrance server
// stand-in (stubs/EntranceServer) serving on loopback.
public class GuaranteeRegistrationTests : IDisposable
{
    /// <summary>
    /// A new GUID per test instance gives each test its own database file.
    /// </summary>
    private readonly string databasePath = Path.Combine(Path.GetTempPath(), $"horizon-{Guid.NewGuid():N}.db");
    private readonly string entranceUrl = $"http://127.0.0.1:{FreePort()}";

    public GuaranteeRegistrationTests()
    {
        // These are set before any repository or context exists. xUnit builds a new instance for
        // every test, so each test gets its own values.
        Environment.SetEnvironmentVariable("HORIZON_DB_PATH", databasePath);
        Environment.SetEnvironmentVariable("HORIZON_ENTRANCE_URL", entranceUrl);
    }

    private static int FreePort()
    {
        // Port 0 lets the OS pick a free port. The listener is stopped at once so the entrance
        // server can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    private static CreateGuaranteeDTO Dto(string serial) => new()
    {
        FirstName = "Ana", LastName = "Lima", Email = "ana@example.com", PhoneNumber = "555-0100",
        Serial = serial, RegisterationType = 1
    };

    [Fact]
    public async Task A_valid_serial_is_stored_for_two_years_with_its_entrance_data_and_only_once()
    {
        var table = new Dictionary<string, SerialEntrance> { ["M242A00001"] = new(1001, 5001, new DateTime(2026, 3, 2)) };
        using var server = new SerialEntranceServer(entranceUrl, table);

        var result = await new GuaranteesRepository().RegisterGuaranteeAsync(Dto("M242A00001"));

        Assert.Equal(0, result.errorCode);
        using (var db = new HorizonDBContext())
        {
            var stored = Assert.Single(db.Guarantees.ToList());
            Assert.Equal(result.id, stored.Id);
            Assert.Equal(("M242A00001", 1001, 5001, "Ana", "ana@example.com"),
                (stored.Serial, stored.EntranceId, stored.EntranceDocId, stored.UserFirstName, stored.Email));
            // RegisterDate must fall within the last minute, and ExpireDate must be exactly two
            // years after it.
            Assert.InRange(stored.RegisterDate, DateTimeOffset.Now.AddMinutes(-1), DateTimeOffset.Now);
            Assert.Equal(stored.RegisterDate.AddYears(2), stored.ExpireDate);
            Assert.Equal(stored.ExpireDate, result.expireDate);
        }

        // A second registration of the same serial returns -20 and leaves a single row.
        var again = await new GuaranteesRepository().RegisterGuaranteeAsync(Dto("M242A00001"));

        Assert.Equal(-20, again.errorCode);
        using var after = new HorizonDBContext();
        Assert.Single(after.Guarantees.ToList());
    }

    [Fact]
    public async Task A_badly_formed_serial_or_an_unreachable_entrance_server_stores_nothing()
    {
        // Nothing listens on entranceUrl in this test.
        var repository = new GuaranteesRepository();

        // A lowercase first letter gives -18. The well-formed serial, with nothing listening,
        // gives -16.
        Assert.Equal(-18, (await repository.RegisterGuaranteeAsync(Dto("m242A00001"))).errorCode);
        Assert.Equal(-16, (await repository.RegisterGuaranteeAsync(Dto("M242A00001"))).errorCode);

        using var db = new HorizonDBContext();
        Assert.Empty(db.Guarantees.ToList());
    }

    public void Dispose()
    {
        // Pooled SQLite connections would keep the file open. Clearing them lets File.Delete
        // remove it.
        SqliteConnection.ClearAllPools();
        File.Delete(databasePath);
    }
}
