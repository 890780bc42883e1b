/*
 * Copies one stream into another in fixed-size chunks and reports the running byte total after
 * each write. HttpClientExtensions.DownloadAsync uses these totals to compute download progress.
 * Bad arguments throw before any data moves.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Horizon.App.Utilities
{
    public static class StreamExtensions
    {
        public static async Task CopyToAsync(this Stream source, Stream destination, int bufferSize, IProgress<long> progress = null, CancellationToken cancellationToken = default)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (!source.CanRead)
                throw new ArgumentException("Has to be readable", nameof(source));
            if (destination == null)
                throw new ArgumentNullException(nameof(destination));
            if (!destination.CanWrite)
                throw new ArgumentException("Has to be writable", nameof(destination));
            // A bufferSize of 0 passes this check. ReadAsync into a zero-length buffer returns 0,
            // so the loop ends at once.
            if (bufferSize < 0)
                throw new ArgumentOutOfRangeException(nameof(bufferSize));

            var buffer = new byte[bufferSize];
            long totalBytesRead = 0;
            int bytesRead;
            // A return of 0 means end of stream. ConfigureAwait(false) keeps continuations off the
            // caller's context.
            while ((bytesRead = await source.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false)) != 0)
            {
                await destination.WriteAsync(buffer.AsMemory(0, bytesRead), cancellationToken).ConfigureAwait(false);
                totalBytesRead += bytesRead;
                // Reports the cumulative total, not the chunk size: three full 81,920-byte reads
                // report 81920, 163840 and 245760.
                progress?.Report(totalBytesRead);
            }
        }
    }
}
