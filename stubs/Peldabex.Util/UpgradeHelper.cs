// Stand-in for the maker's utility library: the downloader of the update installer.
// BeginDownload fetches the URL with an HTTP GET on a background thread into
// %TEMP%\<file name of the URL>, reporting progress as it goes and completion at the end.
// Pause stops the transfer; a later BeginDownload starts the file again from the beginning.
// A failed transfer stops without reporting completion.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Peldabex.Util.NetUtils;

namespace Peldabex.Util
{
    public class UpgradeHelper
    {
        private readonly string url;
        private readonly object sync = new object();
        private Thread worker;
        private CancellationTokenSource cancel;

        public UpgradeHelper(string url)
        {
            this.url = url;
        }

        /// <summary>Called on the download thread once the whole file is saved.</summary>
        public Action<DownloadCompletedEventArgs> DownloadCompletedHandle { get; set; }

        /// <summary>
        /// Called on the download thread after each block: bytes saved, total bytes (-1 when the
        /// server does not say), average speed in bytes per second.
        /// </summary>
        public Action<long, long, long> DownloadProgressHandle { get; set; }

        /// <summary>
        /// Starts the download; does nothing while one is running.
        /// </summary>
        public void BeginDownload()
        {
            lock (sync)
            {
                if (worker != null && worker.IsAlive && !cancel.IsCancellationRequested)
                {
                    return;
                }
                Thread previous = worker;
                CancellationTokenSource token = new CancellationTokenSource();
                cancel = token;
                worker = new Thread(() =>
                {
                    // A paused transfer may still hold the file for a moment.
                    if (previous != null)
                    {
                        previous.Join();
                    }
                    Download(token.Token);
                });
                worker.IsBackground = true;
                worker.Start();
            }
        }

        public void Pause()
        {
            lock (sync)
            {
                if (cancel != null)
                {
                    cancel.Cancel();
                }
            }
        }

        private void Download(CancellationToken token)
        {
            string folder = Environment.GetEnvironmentVariable("TEMP") ?? Path.GetTempPath();
            string localFile = Path.Combine(folder, Path.GetFileName(url));
            long total = -1;
            long done = 0;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                using (token.Register(request.Abort))
                using (WebResponse response = request.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = new FileStream(localFile, FileMode.Create, FileAccess.Write))
                {
                    total = response.ContentLength;
                    Stopwatch watch = Stopwatch.StartNew();
                    byte[] buffer = new byte[81920];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (token.IsCancellationRequested)
                        {
                            return;
                        }
                        output.Write(buffer, 0, read);
                        done += read;
                        long elapsed = watch.ElapsedMilliseconds;
                        Action<long, long, long> progress = DownloadProgressHandle;
                        if (progress != null)
                        {
                            progress(done, total, elapsed > 0 ? done * 1000 / elapsed : done);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Network or file error, or the transfer was aborted by Pause.
                return;
            }
            // A transfer that ended short of the announced size is not complete.
            if (token.IsCancellationRequested || (total >= 0 && done != total))
            {
                return;
            }
            Action<DownloadCompletedEventArgs> completed = DownloadCompletedHandle;
            if (completed != null)
            {
                completed(new DownloadCompletedEventArgs());
            }
        }
    }
}
