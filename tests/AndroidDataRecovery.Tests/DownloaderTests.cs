using System.Net;
using System.Net.Sockets;
using Peldabex.Util.NetUtils;
using Xunit;

namespace AndroidDataRecovery.Tests
{
    /// <summary>
    /// The update downloader (Peldabex.Util.UpgradeHelper, started by UpgradeViewModel's UpdateCommand),
    /// against an HTTP listener on 127.0.0.1. It saves to %TEMP%\&lt;file name of the URL&gt;.
    /// </summary>
    public class DownloaderTests
    {
        private static HttpListener StartListener(out string baseUrl)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            return listener;
        }

        private static string TempFile(string fileName)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("TEMP") ?? Path.GetTempPath(), fileName);
        }

        [Fact]
        public void BeginDownload_SavesTheFileToTemp_ReportsProgressThenCompletion()
        {
            byte[] content = new byte[300000];
            new Random(9).NextBytes(content);
            string fileName = "setup-" + Guid.NewGuid().ToString("N") + ".exe";
            using HttpListener listener = StartListener(out string baseUrl);
            _ = Task.Run(async () =>
            {
                HttpListenerContext context = await listener.GetContextAsync();
                context.Response.ContentLength64 = content.Length;
                await context.Response.OutputStream.WriteAsync(content);
                context.Response.Close();
            });

            long downloaded = 0, total = 0;
            var completed = new ManualResetEventSlim();
            var helper = new Peldabex.Util.UpgradeHelper(baseUrl + fileName);
            helper.DownloadProgressHandle = (d, t, speed) => { downloaded = d; total = t; };
            helper.DownloadCompletedHandle = (DownloadCompletedEventArgs arg) => completed.Set();
            try
            {
                helper.BeginDownload();

                Assert.True(completed.Wait(TimeSpan.FromSeconds(20)));
                Assert.Equal(content.Length, downloaded);
                Assert.Equal(content.Length, total);
                Assert.Equal(content, File.ReadAllBytes(TempFile(fileName)));
            }
            finally
            {
                File.Delete(TempFile(fileName));
            }
        }

        [Fact]
        public void BeginDownload_ServerAnswersNotFound_NoCompletion()
        {
            // Completion makes the program run the downloaded installer and exit, so a failed
            // request must not report it.
            string fileName = "setup-" + Guid.NewGuid().ToString("N") + ".exe";
            using HttpListener listener = StartListener(out string baseUrl);
            var answered = new ManualResetEventSlim();
            Task.Run(async () =>
            {
                HttpListenerContext context = await listener.GetContextAsync();
                context.Response.StatusCode = 404;
                context.Response.Close();
                answered.Set();
            });

            var completed = new ManualResetEventSlim();
            var helper = new Peldabex.Util.UpgradeHelper(baseUrl + fileName);
            helper.DownloadCompletedHandle = arg => completed.Set();
            try
            {
                helper.BeginDownload();

                Assert.True(answered.Wait(TimeSpan.FromSeconds(20)));
                Assert.False(completed.Wait(TimeSpan.FromSeconds(1)));
            }
            finally
            {
                File.Delete(TempFile(fileName));
            }
        }
    }
}
