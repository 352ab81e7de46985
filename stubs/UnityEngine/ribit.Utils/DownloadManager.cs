// Stand-in for the download plug-in: a real download over HTTP into the given file, with progress and an error flag.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace ribit.Utils
{
    public enum DownloadMode
    {
        Normal,
        Resumable
    }
}

/// <summary>
/// Downloads on a worker thread; progress runs from 0 to 100.
/// </summary>
public class DownloadManager
{
    private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };

    private long _received;
    private long _total = -1;
    private DateTime _started;
    private volatile bool _done;

    public bool IsDownloadError { get; private set; }

    public bool IsDownloadComplete => _done;

    /// <summary>
    /// Writes the file under the destination folder; with overwrite, an existing file is replaced.
    /// </summary>
    public void DownloadFileAsync(string url, string destination, ribit.Utils.DownloadMode mode, string fileName, bool overwrite)
    {
        _started = DateTime.UtcNow;
        Task.Run(async () =>
        {
            try
            {
                Directory.CreateDirectory(destination);
                var path = Path.Combine(destination, fileName);
                using (var response = await Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();
                    _total = response.Content.Headers.ContentLength ?? -1;
                    using (var source = await response.Content.ReadAsStreamAsync())
                    using (var target = new FileStream(path, overwrite ? FileMode.Create : FileMode.CreateNew))
                    {
                        var buffer = new byte[81920];
                        int read;
                        while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            await target.WriteAsync(buffer, 0, read);
                            _received += read;
                        }
                    }
                }
                _done = true;
            }
            catch (Exception)
            {
                IsDownloadError = true;
            }
        });
    }

    public float GetCurrentProgress()
    {
        if (_done)
            return 100;
        return _total > 0 ? Math.Min(99.9f, 100f * _received / _total) : 0;
    }

    public string GetDownloadSpeedStringFormated()
    {
        var seconds = Math.Max((DateTime.UtcNow - _started).TotalSeconds, 1e-3);
        return $"{_received / seconds / 1024:F1} KB/s";
    }
}
