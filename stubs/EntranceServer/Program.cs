// Runs the entrance server stand-in: dotnet run --project stubs/EntranceServer [-- http://127.0.0.1:8009/]
// Its table of serials is serials.csv.
using EntranceServer;

var url = args.Length > 0 ? args[0] : "http://127.0.0.1:8009/";
var table = SerialEntranceServer.ReadTable(Path.Combine(AppContext.BaseDirectory, "serials.csv"));
using var server = new SerialEntranceServer(url, table);
Console.WriteLine($"Entrance server stand-in on {url} with {table.Count} serials. Ctrl+C stops it.");
await Task.Delay(Timeout.Infinite);
