/*
 * Streams an HTTP resource into a caller-supplied stream and reports the outcome as a StatusModel
 * instead of throwing. DownloadAsync first checks for a network with CheckNet. It then sends the
 * request with ResponseHeadersRead, so the body arrives as a stream. A non-success response is
 * read as a StatusModel body. When both a progress sink and a Content-Length exist, the body goes
 * through StreamExtensions.CopyToAsync, whose running byte totals become a 0–1 fraction. Each
 * failing return logs its status through ErrorLogger first.
 */
using LogHandler;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace Horizon.App.Utilities
{
    public static class HttpClientExtensions
    {
        public static async Task<StatusModel> DownloadAsync(this HttpClient client, string requestUri, Stream destination, IProgress<float> progress = null, CancellationToken cancellationToken = default)
        {
            StatusModel status = new StatusModel();
            try
            {
                if (CheckNet() == false)
                {
                    // -1000 marks the no-network case. Callers treat any nonzero ErrorCode as
                    // failure.
                    status.ErrorCode = -1000;
                    status.Error = "No Internet Connection!";
                    ErrorLogger.LogError("DownloadAsync", new System.Collections.Generic.List<StatusModel> {status });
                    return status;
                }
                // Added to DefaultRequestHeaders, so it applies to this request and to every later
                // one made with the same client.
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/octet-stream"));
                // ResponseHeadersRead completes once the headers arrive, so the body is not
                // buffered in memory before it is copied.
                using (var response = await client.GetAsync(requestUri, HttpCompletionOption.ResponseHeadersRead, cancellationToken))
                {
                    if (!response.IsSuccessStatusCode == true)
                    {
                        // The error body is expected to be a StatusModel. If it can't be read as
                        // one, the exception lands in the catch blocks below.
                        status = await response.Content.ReadAsAsync<StatusModel>();
                        ErrorLogger.LogError("DownloadAsync", new System.Collections.Generic.List<StatusModel> { status });
                        return status;
                    }

                    var contentLength = response.Content.Headers.ContentLength;
                    using (Stream download = await response.Content.ReadAsStreamAsync(cancellationToken))
                    {
                        // Without a sink or a known length no fraction can be computed. The body
                        // is copied in one call, and the status is then set to -1000 with the "No
                        // content" message and logged.
                        if (progress == null || !contentLength.HasValue)
                        {
                            await download.CopyToAsync(destination, cancellationToken);
                            status.ErrorCode = -1000;
                            status.Error = "No content recieved.";
                            ErrorLogger.LogError("DownloadAsync", new System.Collections.Generic.List<StatusModel> { status });
                            return status;
                        }
                        // Example: with Content-Length 2,000,000 and 81,920 bytes copied, the
                        // report is 81920 / 2000000 = 0.04096.
                        var progressWrapper = new Progress<long>(totalBytes => progress.Report((float)totalBytes / contentLength.Value));
                        // Copies 81,920 bytes per read. Passing an IProgress<long> selects the
                        // StreamExtensions overload.
                        await download.CopyToAsync(destination, 81920, progressWrapper, cancellationToken);
                        // Reports the full 1 once the copy returns, so the listener always ends at
                        // completion.
                        progress.Report(1);
                        return status;
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                status.ErrorCode = -1;
                status.Error = ex.ToString();
                ErrorLogger.LogError("DownloadAsync", new System.Collections.Generic.List<StatusModel> { status });
                return status;
            }
            catch (TaskCanceledException)
            {
                status.ErrorCode = -1;
                status.Error = "Your download was canceled. Use the contact us feature to report if you have trouble with the application.";
                ErrorLogger.LogError("DownloadAsync", new System.Collections.Generic.List<StatusModel> { status });
                return status;
            }
            catch (Exception ex)
            {
                status.ErrorCode = -1;
                status.Error = ex.ToString();
                ErrorLogger.LogError("DownloadAsync", new System.Collections.Generic.List<StatusModel> { status });
                return status;
            }
        }
        /// <summary>
        /// Only says whether some network interface is up, not whether the server can be reached.
        /// </summary>
        public static bool CheckNet()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
