using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TelreRen.Tests.Support
{
    /// <summary>Starts stubs/SyncServer on a free loopback port for the server jobs' tests, and adds learners through its admin routes.</summary>
    public sealed class SyncServerFixture : IDisposable
    {
        private readonly Process process;
        private readonly HttpClient http = new HttpClient();

        public string BaseUrl { get; }
        public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "syncserver-" + Guid.NewGuid().ToString("N"));

        public SyncServerFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            var testBin = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            var framework = Path.GetFileName(testBin);
            var configuration = Path.GetFileName(Path.GetDirectoryName(testBin));
            var root = testBin;
            while (!File.Exists(Path.Combine(root, "TelreRen.sln"))) root = Path.GetDirectoryName(root);
            var dll = Path.Combine(root, "stubs", "SyncServer", "bin", configuration, framework, "SyncServer.dll");
            Directory.CreateDirectory(DataFolder);
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --port {port} --data \"{DataFolder}\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
                WorkingDirectory = Path.GetDirectoryName(dll)
            });
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            for (var i = 0; i < 100; i++)
            {
                try { Admin("fahrschule", "{\"code\":\"PING00\",\"name\":\"-\"}"); return; }
                catch (HttpRequestException) { Thread.Sleep(200); }
            }
            throw new InvalidOperationException("SyncServer did not start: " + dll);
        }

        /// <summary>POSTs JSON to one of the server's admin routes (learner, fahrschule) and returns the reply.</summary>
        public string Admin(string route, string json)
        {
            var resp = http.PostAsync(BaseUrl + "admin/" + route, new StringContent(json, Encoding.UTF8, "application/json")).GetAwaiter().GetResult();
            resp.EnsureSuccessStatusCode();
            return resp.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            try { if (!process.HasExited) process.Kill(true); } catch (InvalidOperationException) { }
            http.Dispose();
        }
    }
}
