/*
 * Drives AWSApiClient.UploadFileAsync against the DocShareServer fixture of the DocShare
 * collection, or against a bare TCP listener, and checks the reported key, the stored bytes,
 * progress, cancellation and failure reports. Upload packs the completion callback's ok flag and
 * key into one tuple through DocShareServer.Call and returns what Call returns.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using AWSApi;
using Shared.Extensions;
using Xunit;

namespace Alnovio.Tests
{
    [Collection("DocShare")]
    public class AWSApiClientTests
    {
        private readonly DocShareServer _server;

        public AWSApiClientTests(DocShareServer server)
        {
            _server = server;
        }

        private Tuple<bool, string> Upload(string path, Action<long, long> progress, Action<Exception> writeException)
        {
            Action cancel;
            // Every test here uses the same bucket and pool names, and the file is stored as
            // report.bin whatever its local path.
            var result = DocShareServer.Call<Tuple<bool, string>>(done =>
                new AWSApiClient("alnovio-files", "pool").UploadFileAsync(path, (ok, key) => done(Tuple.Create(ok, key)), out cancel, "report.bin", progress, writeException));
            return result;
        }

        [Fact]
        public void UploadStoresTheFileUnderTheDatedKey()
        {
            var path = Path.GetTempFileName();
            var bytes = new byte[300000];
            // The fixed seed gives the same 300000 bytes on each run, so the download can be
            // compared byte for byte.
            new Random(1).NextBytes(bytes);
            File.WriteAllBytes(path, bytes);
            long transferred = 0;
            Exception written = null;

            var result = Upload(path, (done, total) => transferred = done, ex => written = ex);

            Assert.Null(written);
            Assert.True(result.Item1);
            // The key is the bucket name, then today's date as yyyyMMdd followed by eight
            // lower-case letters or digits, then the given file name.
            Assert.Matches(new Regex("^alnovio-files/" + DateTime.Now.ToString("yyyyMMdd") + "[a-z0-9]{8}/report.bin$"), result.Item2);
            // Progress is raised on its own thread and may come in after the completion.
            Assert.True(SpinWait.SpinUntil(() => transferred == bytes.Length, 10000));
            using (var client = new System.Net.WebClient())
            {
                // Reads the stored object back over HTTP from the fixture's Url joined with the
                // key.
                Assert.Equal(bytes, client.DownloadData(_server.Url + "/" + result.Item2));
            }
        }

        [Fact]
        public void CancelledUploadReportsFalseOnceAndStopsTheTransfer()
        {
            // This endpoint reads the whole request and never answers, so the upload thread is
            // blocked on the reply when the cancel comes (Mono can lose an abort that reaches a
            // running thread). The request ends only when the cancel stops the transfer.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The current endpoint is kept so the finally block can restore it for the other
            // tests.
            var endpoint = Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL");
            // Port 0 was asked for, so the system picked a free port; the SDK is pointed at it.
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL", "http://127.0.0.1:{0}".Apply(((IPEndPoint)listener.LocalEndpoint).Port));
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[1024 * 1024]);
            var sent = new ManualResetEventSlim();
            // Every completion is collected, so a second report would still be in the collection
            // at the last check.
            var results = new BlockingCollection<Tuple<bool, string>>();
            Action cancel;
            try
            {
                new AWSApiClient("alnovio-files", "pool").UploadFileAsync(path, (ok, key) => results.Add(Tuple.Create(ok, key)), out cancel, "large.bin",
                    (done, total) => { if (done == total) sent.Set(); });
                // Drains the connection until the client closes it; this task ending shows that
                // the cancel ended the request.
                var requestEnded = Task.Run(() =>
                {
                    using (var connection = listener.AcceptTcpClient())
                    {
                        var buffer = new byte[65536];
                        while (connection.GetStream().Read(buffer, 0, buffer.Length) > 0) { }
                    }
                });
                Assert.True(sent.Wait(30000));
                // A short pause so the upload thread is waiting on the reply when cancel is
                // called.
                Thread.Sleep(500);
                cancel();

                Tuple<bool, string> result;
                Assert.True(results.TryTake(out result, 30000));
                Assert.False(result.Item1);
                Assert.True(requestEnded.Wait(30000));
                // Gives a late second completion time to arrive; the collection must still be
                // empty after it.
                Thread.Sleep(2000);
                Assert.Empty(results);
            }
            finally
            {
                Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL", endpoint);
                listener.Stop();
                File.Delete(path);
            }
        }

        [Fact]
        public void FailedUploadReportsFalseAndTheException()
        {
            Exception written = null;

            // A GUID name in the temp folder names no file, so the upload cannot read it; progress
            // is null here.
            var result = Upload(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()), null, ex => written = ex);

            Assert.False(result.Item1);
            Assert.NotNull(written);
        }
    }
}
