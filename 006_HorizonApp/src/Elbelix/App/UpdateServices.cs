/*
 * Talks to a remote update API keyed by the running application's version. One call asks whether
 * an update exists and returns the server's status. Another downloads an archive and unpacks it
 * into the application folder. Each call creates its own HttpClient, and exceptions become error
 * code -1, which is sent to ErrorLogger. A version file at Paths.VersionPath records the installed
 * version: SetCurrentAppVersion writes the compiled-in version there, and GetCurrentAppVersion
 * reads it back trimmed.
 */
using System.Net.Http.Headers;
using System.Net.Http;
using LogHandler;
using HorizonApplication;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Windows;
using System.Threading.Tasks;
using HorizonUpdater;
using Horizon.App.Services;

namespace Horizon.App;

public static class UpdateServices
{
    public static async Task<StatusModel> CheckUpdate()
    {
        StatusModel status = new StatusModel();
        try
        {
            using (HttpClient client = new HttpClient())
            {
                // The version is appended to the path so the server answers for this build, and
                // the same URI is passed to GetAsync below.
                client.BaseAddress = new Uri("https://api.updates.example/api/Updates/CheckUpdate/" + Statics.Version.AppVersion);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/octet-stream"));
                var path = AppDomain.CurrentDomain.BaseDirectory;
                HttpResponseMessage response = await client.GetAsync(client.BaseAddress);
                if (!response.IsSuccessStatusCode)
                {
                    // A failed response is still expected to carry a StatusModel in its body; it
                    // is logged and then returned just like a success.
                    status = await response.Content.ReadAsAsync<StatusModel>();
                    ErrorLogger.LogError("CheckUpdate", new List<StatusModel> { status });
                }
                else
                {
                    status = await response.Content.ReadAsAsync<StatusModel>();
                }
                return status;
            }

        }
        catch (Exception ex)
        {
            status.ErrorCode = -1;
            status.Error = ex.Message;
            // This returns whatever LogError gives back, whereas DownloadUpdate logs and then
            // returns its own status.
            return ErrorLogger.LogError("CheckUpdate", new List<StatusModel> { status });
        }
    }

    public static async Task<StatusModel> DownloadUpdate()
    {
        StatusModel status = new StatusModel();
        try
        {
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri("https://api.updates.example/api/Updates/GetUpdateFiles/" + Statics.Version.AppVersion);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/octet-stream"));
                var path = AppDomain.CurrentDomain.BaseDirectory;
                HttpResponseMessage response = await client.GetAsync(client.BaseAddress);
                if (!response.IsSuccessStatusCode)
                {
                    status = await response.Content.ReadAsAsync<StatusModel>();
                    ErrorLogger.LogError("DownloadUpdate", new List<StatusModel> { status });
                    return status;
                }

                // Headers are flattened to their first values; a FileName header, if present,
                // names the archive, and otherwise "update.zip" is used.
                var h = response.Headers.ToDictionary(h => h.Key, h => h.Value.FirstOrDefault()).GetValueOrDefault("FileName");
                string fileName = h ?? "update.zip";
                string zipOutPutPath = Path.Combine(path, fileName);

                // The zip is read straight from the response stream, and its entries go into the
                // application base directory through FileUtils.ExtractToDirectory.
                FileUtils.ExtractToDirectory((new ZipArchive(await response.Content.ReadAsStreamAsync())), path, true);
                // File.Delete does nothing when no file exists at the path, so this line does not
                // fail when nothing was written there.
                File.Delete(zipOutPutPath);

                // On success the caller gets the freshly constructed StatusModel without a
                // server-provided status.
                return status;
            }
        }
        catch (Exception ex)
        {
            status.ErrorCode = -1;
            status.Error = ex.Message;
            ErrorLogger.LogError("DownloadUpdate", new List<StatusModel> { status });
            return status;
        }
    }

    public static string GetCurrentAppVersion()
    {
        // This default is kept when the version file is absent or when reading it throws.
        var result = "100";
        try
        {
            if (File.Exists(Paths.VersionPath))
            {
                // Trim drops surrounding whitespace, so a trailing newline in the file does not
                // become part of the version.
                result = File.ReadAllText(Paths.VersionPath).Trim();
            }
            return result;
        }
        catch (Exception ex)
        {
            ErrorLogger.LogError("GetCurrentAppVersion", new List<StatusModel> { new StatusModel { ErrorCode = -1, Error = ex.Message } });
            return result;
        }
    }

    public static void SetCurrentAppVersion()
    {
        try
        {
            // This overwrites any earlier contents; a failure is only logged, so the caller gets
            // no signal.
            File.WriteAllText(Paths.VersionPath, Statics.Version.AppVersion);
        }
        catch (Exception ex)
        {
            ErrorLogger.LogError("SetCurrentAppVersion", new List<StatusModel> { new StatusModel { ErrorCode = -1, Error = ex.Message } });
        }
    }

}
