// Stand-in for the maker's entrance server (GuaranteesRepository's fixed http://192.168.1.3:8009),
// which can't be had. It serves HTTP on this machine and answers POST /api/Horizon/GetSerialEntranceInfo:
// it reads {"serial":"..."} and replies {"entranceId":..,"entranceDocId":..,"entranceDate":".."} from
// its own table of serials, or 404 for a serial the table doesn't hold.
using System.Net;
using System.Text.Json;

namespace EntranceServer;

public record SerialEntrance(int entranceId, int entranceDocId, DateTime entranceDate);

public sealed class SerialEntranceServer : IDisposable
{
    private readonly HttpListener listener = new();
    private readonly IReadOnlyDictionary<string, SerialEntrance> serials;

    /// <summary>Starts listening on url, e.g. http://127.0.0.1:8009/.</summary>
    public SerialEntranceServer(string url, IReadOnlyDictionary<string, SerialEntrance> serials)
    {
        this.serials = serials;
        listener.Prefixes.Add(url.TrimEnd('/') + "/");
        listener.Start();
        _ = Task.Run(ServeAsync);
    }

    /// <summary>Reads a table of "serial,entranceId,entranceDocId,entranceDate" lines.</summary>
    public static Dictionary<string, SerialEntrance> ReadTable(string path) =>
        File.ReadLines(path)
            .Where(line => line.Length > 0 && !line.StartsWith('#'))
            .Select(line => line.Split(','))
            .ToDictionary(f => f[0], f => new SerialEntrance(int.Parse(f[1]), int.Parse(f[2]), DateTime.Parse(f[3])));

    private async Task ServeAsync()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }

            using var response = context.Response;
            if (context.Request.HttpMethod != "POST" || context.Request.Url?.AbsolutePath != "/api/Horizon/GetSerialEntranceInfo")
            {
                response.StatusCode = 404;
                continue;
            }

            string? serial;
            try
            {
                using var body = await JsonDocument.ParseAsync(context.Request.InputStream);
                serial = body.RootElement.GetProperty("serial").GetString();
            }
            catch (Exception)
            {
                response.StatusCode = 400;
                continue;
            }

            if (serial == null || !serials.TryGetValue(serial, out var entrance))
            {
                response.StatusCode = 404;
                continue;
            }

            response.ContentType = "application/json";
            await JsonSerializer.SerializeAsync(response.OutputStream, entrance);
        }
    }

    public void Dispose() => listener.Close();
}
