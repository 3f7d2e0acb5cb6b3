using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using AWSApi;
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
            var result = DocShareServer.Call<Tuple<bool, string>>(done =>
                new AWSApiClient("alnovio-files", "pool").UploadFileAsync(path, (ok, key) => done(Tuple.Create(ok, key)), out cancel, "report.bin", progress, writeException));
            return result;
        }

        [Fact]
        public void UploadStoresTheFileUnderTheDatedKey()
        {
            var path = Path.GetTempFileName();
            var bytes = new byte[300000];
            new Random(1).NextBytes(bytes);
            File.WriteAllBytes(path, bytes);
            long transferred = 0;
            Exception written = null;

            var result = Upload(path, (done, total) => transferred = done, ex => written = ex);

            Assert.Null(written);
            Assert.True(result.Item1);
            Assert.Matches(new Regex("^alnovio-files/" + DateTime.Now.ToString("yyyyMMdd") + "[a-z0-9]{8}/report.bin$"), result.Item2);
            Assert.Equal(bytes.Length, transferred);
            using (var client = new System.Net.WebClient())
            {
                Assert.Equal(bytes, client.DownloadData(_server.Url + "/" + result.Item2));
            }
        }

        [Fact]
        public void CancelledUploadReportsFalseOnceAndLeavesNothingInTheBucket()
        {
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[12 * 1024 * 1024]);
            var firstProgress = new ManualResetEventSlim();
            var cancelled = new ManualResetEventSlim();
            var results = new BlockingCollection<Tuple<bool, string>>();
            Action cancel;

            new AWSApiClient("alnovio-files", "pool").UploadFileAsync(path, (ok, key) => results.Add(Tuple.Create(ok, key)), out cancel, "large.bin",
                (done, total) => { firstProgress.Set(); cancelled.Wait(); });
            firstProgress.Wait();
            // The upload thread is given time to block on the transfer, as a user's remove comes
            // a moment after the start; Mono can lose an abort that reaches it before it blocks.
            Thread.Sleep(1000);
            cancel();
            cancelled.Set();

            Tuple<bool, string> result;
            Assert.True(results.TryTake(out result, 30000));
            Assert.False(result.Item1);
            Thread.Sleep(2000);
            Assert.Empty(results);
            var error = Assert.Throws<WebException>(() => new WebClient().DownloadData(_server.Url + "/" + result.Item2));
            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)error.Response).StatusCode);
            File.Delete(path);
        }

        [Fact]
        public void FailedUploadReportsFalseAndTheException()
        {
            Exception written = null;

            var result = Upload(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()), null, ex => written = ex);

            Assert.False(result.Item1);
            Assert.NotNull(written);
        }
    }
}
