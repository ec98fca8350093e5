/*
 * Test helper that runs stubs/Server as a child dotnet process on a loopback port. It passes the
 * process the served folder and the record file as arguments. Construction only chooses the port
 * and folders; Start launches the process and blocks until the port accepts connections. Tests
 * then read the record file, one JSON object per line, by polling through WaitFor, and Dispose
 * kills the process if it is still running.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Tests
{
    // Runs stubs/Server on a free loopback port: it serves Folder and records every POST in RecordFile.
    public sealed class StubServer : IDisposable
    {
        /// <summary>
        /// From a test output folder such as tests/bin/Debug/&lt;framework&gt;/, four levels up
        /// reaches the repository root, where stubs/ lives.
        /// </summary>
        public static readonly string RepoRoot = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));

        private Process process;

        public StubServer(int port = 0)
        {
            // Port 0 means: ask the system for a free one now.
            Port = port == 0 ? FreePort() : port;
            Folder = NewTempFolder();
            // The record file gets its own temp folder, so it is never among the files served from
            // Folder.
            RecordFile = Path.Combine(NewTempFolder(), "records.jsonl");
        }

        public int Port { get; }

        public string Url => $"http://127.0.0.1:{Port}";

        public string Folder { get; }

        public string RecordFile { get; }

        /// <summary>
        /// Binding to port 0 lets the system choose a port, which is read back before the listener
        /// is released.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string NewTempFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dorvivo-tests", Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Calls the probe every 200 ms until it returns non-null, and throws TimeoutException
        /// after the limit, 30 s by default. T is a class, so null means "not yet".
        /// </summary>
        public static T WaitFor<T>(Func<T> probe, string what, int timeoutMs = 30000) where T : class
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < timeoutMs)
            {
                var result = probe();
                if (result != null)
                {
                    return result;
                }

                Thread.Sleep(200);
            }

            throw new TimeoutException("Waited in vain for " + what);
        }

        public StubServer Start()
        {
            // Expects the server already built in its Debug output for net10.0.
            var server = Path.Combine(RepoRoot, "stubs", "Server", "bin", "Debug", "net10.0", "Server.dll");
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{server}\" --urls {Url} \"{Folder}\" \"{RecordFile}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Standard output is redirected and drained into an empty handler, so the child never
            // blocks on a full pipe.
            process.OutputDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            // Blocks until a TCP connection to the port succeeds, or times out after 30 s.
            WaitFor(() => IsUp() ? "up" : null, "stubs/Server at " + Url);
            return this;
        }

        public List<JObject> Records()
        {
            // One record per line; RemoveEmptyEntries drops the blank piece after the final
            // newline.
            return ReadShared(RecordFile).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(JObject.Parse).ToList();
        }

        // The text of a file that another process may still be writing; empty when there is none yet.
        public static string ReadShared(string path)
        {
            if (!File.Exists(path))
            {
                return string.Empty;
            }

            // FileShare.ReadWrite lets the file be read while the server may hold it open for
            // appending.
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }

        // The first record posted to the path that holds the text, waiting for it.
        public JObject WaitForRecord(string path, string text)
        {
            // A record matches when its path is equal and the text appears anywhere in its JSON;
            // the first match is returned.
            return WaitFor(() => Records().FirstOrDefault(r => (string)r["path"] == path && r.ToString().Contains(text)), $"a POST to {path} with '{text}'");
        }

        public void Dispose()
        {
            // A stub that was never started, or whose process has already ended, is left alone.
            if (process != null && !process.HasExited)
            {
                process.Kill();
            }
        }

        private bool IsUp()
        {
            try
            {
                // A successful connect is enough; the connection is closed at once.
                using (new TcpClient("127.0.0.1", Port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
