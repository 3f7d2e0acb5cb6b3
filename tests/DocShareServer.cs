/*
 * Runs the stub server as a child dotnet process and gives tests small HTTP helpers around it. The
 * constructor picks a free loopback port and starts the server there. It then points the clients'
 * environment variables at that URL and blocks until the server answers. Post, Get and AddAccount
 * send requests to that URL. Call turns a callback-style client call into a blocking one, and
 * Dispose stops the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Shared.Extensions;
using Xunit;

namespace Alnovio.Tests
{
    /// <summary>
    /// Starts the replacement server (stubs/DocShare) on a free loopback port and points the
    /// clients at it through their settings.
    /// </summary>
    public class DocShareServer : IDisposable
    {
        private readonly Process _process;
        public string Url { get; private set; }

        public DocShareServer()
        {
            // Binding to port 0 lets the operating system choose a free port; the number is read
            // before Stop so the server can then bind the same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = "http://127.0.0.1:{0}".Apply(((IPEndPoint)listener.LocalEndpoint).Port);
            listener.Stop();

            // tests/bin/<configuration>/net48 -> stubs/DocShare/bin/<configuration>/net10.0
            var output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            // Trimming the trailing separator makes the DirectoryInfo stand for net48 itself, so
            // four Parent steps reach the folder above tests, and output.Parent.Name reuses the
            // current configuration so both builds match.
            var server = Path.Combine(output.Parent.Parent.Parent.Parent.FullName, "stubs", "DocShare", "bin", output.Parent.Name, "net10.0", "DocShare.dll");
            _process = Process.Start(new ProcessStartInfo("dotnet", "\"{0}\" --urls {1}".Apply(server, Url)) { UseShellExecute = false, RedirectStandardOutput = true });
            // Output is redirected and drained asynchronously by an empty handler; redirected
            // output that is never read can fill the pipe and stall the server.
            _process.OutputDataReceived += (s, e) => { };
            _process.BeginOutputReadLine();

            // These are set for the whole test process, so every later test sees them; a test that
            // changes one has to restore it to Url.
            Environment.SetEnvironmentVariable("NORTAVEX_API_URL", Url);
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL", Url);
            Environment.SetEnvironmentVariable("AWS_REQUEST_CHECKSUM_CALCULATION", "WHEN_REQUIRED");

            // Polls until the server answers: the first 100 failures are caught with 200 ms
            // pauses, about 20 seconds in all, and the 101st failure propagates and fails the
            // fixture.
            for (var tries = 0; ; tries++)
            {
                try
                {
                    new WebClient().DownloadString(Url + "/v2/app/outlook");
                    return;
                }
                catch (WebException) when (tries < 100)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public string Post(string path, string json = "")
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // UploadString sends a POST; the default empty json still sends the JSON content
                // type with an empty body.
                return client.UploadString(Url + path, json);
            }
        }

        public string Get(string path)
        {
            using (var client = new WebClient())
            {
                return client.DownloadString(Url + path);
            }
        }

        /// <summary>
        /// Adds an account of the test's own; a fresh address keeps tests apart.
        /// </summary>
        public string AddAccount(string password, int tierCode = 0, bool hadTrial = false, string presets = "[]")
        {
            var email = "u{0}@example.com".Apply(Guid.NewGuid().ToString("N"));
            // Password and presets are inserted without escaping, so presets must be JSON array
            // text and the password must contain nothing that JSON needs escaped.
            Post("/test/accounts", "{{\"Email\":\"{0}\",\"Password\":\"{1}\",\"FirstName\":\"Test\",\"LastName\":\"User\",\"AccountTierCode\":{2},\"HadTrial\":{3},\"Presets\":{4}}}"
                .Apply(email, password, tierCode, hadTrial ? "true" : "false", presets));
            return email;
        }

        /// <summary>
        /// Waits for the one callback of an asynchronous client call.
        /// </summary>
        public static T Call<T>(Action<Action<T>> call)
        {
            var result = default(T);
            using (var done = new ManualResetEventSlim())
            {
                call(value => { result = value; done.Set(); });
                // Fails the test if the callback has not run within 60 seconds; result is read
                // only after the wait, so a callback on another thread has finished writing it.
                Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "no callback");
            }
            return result;
        }

        public void Dispose()
        {
            if (!_process.HasExited)
            {
                _process.Kill();
            }
            _process.Dispose();
        }
    }

    /// <summary>
    /// xUnit creates one DocShareServer for all classes in this collection and disposes it after
    /// them, so the server and the environment settings are shared across those tests.
    /// </summary>
    [CollectionDefinition("DocShare")]
    public class DocShareCollection : ICollectionFixture<DocShareServer>
    {
    }
}
