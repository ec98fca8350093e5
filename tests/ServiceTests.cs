using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Runs DorviVo.exe under mono-service as the README does, from a temporary BelvoTo folder and profile, against stubs/Server.
    public class ServiceTests
    {
        // A quoted value in the profile's SourceUrl must reach MsiRunner as one argument.
        private const string SourceUrl = "http://source.example/belvoto?campaign=\"winter sale\"";

        [Fact]
        public void ServiceSendsHeartbeatDownloadsTheUpdateAndStartsMsiRunner()
        {
            using (var service = new RunningService(UpdateJson("1.1.0.0")))
            {
                // Waits for a trailing newline because the MsiRunner stub appends one whole line.
                // Reading earlier could catch half a line.
                var installLog = StubServer.WaitFor(() => File.Exists(service.InstallLog) && File.ReadAllText(service.InstallLog).EndsWith("\n")
                    ? File.ReadAllText(service.InstallLog)
                    : null, "MsiRunner's log");
                var hwid = File.ReadAllText(service.HwidFile);
                // The heartbeat is told apart from other POSTs by the hwid in its body.
                var heartbeat = service.Server.WaitForRecord("/api/action", hwid);

                // Stopped before the log is read, so that the stop message has been written.
                service.Terminate();

                Assert.Contains("Service stopping", service.Log());
                Assert.Equal(60, (int)JObject.Parse((string)heartbeat["body"])["Status"]);
                var msi = Path.Combine(service.TempFolder, "BelvoTo", "BelvoTo.msi");
                // All 300000 bytes must match, so a truncated or partly ranged download fails
                // here.
                Assert.Equal(File.ReadAllBytes(Path.Combine(service.Server.Folder, "BelvoTo.msi")), File.ReadAllBytes(msi));
                Assert.Contains("\"Version\":\"1.1.0.0\"", File.ReadAllText(Path.Combine(service.TempFolder, "BelvoTo", "version.json")));
                // Each value is matched inside quotes. The stub joins its arguments with
                // quote-space-quote, so this proves each one arrived as a single argument,
                // including a SourceUrl with quotes and a space.
                Assert.Contains($"\"{msi}\"", installLog);
                Assert.Contains($"\"{SourceUrl}\"", installLog);
                Assert.Contains($"\"{hwid}\"", installLog);
            }
        }

        [Fact]
        public void VersionJsonWithoutX86UrlDownloadsNothing()
        {
            // No DownloadUrlx86: the service logs the JSON as not valid and downloads nothing.
            using (var service = new RunningService("{\"DownloadUrl\":\"{url}/BelvoTo.msi\",\"Version\":\"1.1.0.0\"}"))
            {
                service.WaitForLog("is not valid");
                Assert.False(File.Exists(Path.Combine(service.TempFolder, "BelvoTo", "BelvoTo.msi")));
            }
        }

        [Fact]
        public void ServerVersionThatIsNotNewerDownloadsNothing()
        {
            using (var service = new RunningService(UpdateJson("1.0.0.0")))
            {
                // The server offers 1.0.0.0. The log must report no update needed, and no MSI may
                // appear.
                service.WaitForLog("Need update = False");
                Assert.False(File.Exists(Path.Combine(service.TempFolder, "BelvoTo", "BelvoTo.msi")));
            }
        }

        [Fact]
        public void MissingInstalledFileStartsNoMsiRunner()
        {
            // A build without log4net-loggly.dll still downloads the MSI, but MsiRunner is not
            // started, so no install log is written.
            using (var service = new RunningService(UpdateJson("1.1.0.0"), "log4net-loggly.dll"))
            {
                service.WaitForLog("MsiRunner won't be run.");
                Assert.True(File.Exists(Path.Combine(service.TempFolder, "BelvoTo", "BelvoTo.msi")));
                Assert.False(File.Exists(service.InstallLog));
            }
        }

        [Fact]
        public void BackedOffUpdateStartsMsiRunnerOnceTheBackOffHasPassed()
        {
            // Count 1 with Minutes 0.05 is a 3-second back-off. The service first logs that it
            // skips the update, then starts MsiRunner once the back-off has passed, well inside
            // WaitFor's 30 s.
            using (var service = new RunningService(UpdateJson("1.1.0.0"), updateConfig: "{\"Count\":1,\"Minutes\":0.05}"))
            {
                StubServer.WaitFor(() => File.Exists(service.InstallLog) ? "started" : null, "MsiRunner's log");
                Assert.Contains("skipping update", service.Log());
            }
        }

        private static string UpdateJson(string version)
        {
            // Both URLs name the same MSI. {url} is replaced with the stub server's URL in
            // RunningService.
            return "{\"DownloadUrl\":\"{url}/BelvoTo.msi\",\"DownloadUrlx86\":\"{url}/BelvoTo.msi\",\"Version\":\"" + version + "\"}";
        }

        /// <summary>
        /// Starts the service in its constructor. Dispose stops it with SIGTERM and then kills the
        /// stub server.
        /// </summary>
        private sealed class RunningService : IDisposable
        {
            private readonly string belvoTo;
            private readonly Process process;

            // updateConfig: the back-off left by an earlier update, whose MSI and version.json are already downloaded.
            public RunningService(string versionJson, string missingFile = null, string updateConfig = null)
            {
                Server = new StubServer().Start();
                File.WriteAllText(Path.Combine(Server.Folder, "version.json"), versionJson.Replace("{url}", Server.Url));
                // The byte pattern repeats 0..255, so a truncated or shifted copy differs from the
                // served file.
                File.WriteAllBytes(Path.Combine(Server.Folder, "BelvoTo.msi"), Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray());

                var programFiles = StubServer.NewTempFolder();
                belvoTo = Directory.CreateDirectory(Path.Combine(programFiles, "BelvoTo")).FullName;
                // Copies the built service, leaving out missingFile when one is named.
                foreach (var file in Directory.GetFiles(Path.Combine(StubServer.RepoRoot, "build", "BelvoTo")).Where(f => Path.GetFileName(f) != missingFile))
                {
                    File.Copy(file, Path.Combine(belvoTo, Path.GetFileName(file)));
                }

                var profile = StubServer.NewTempFolder();
                File.WriteAllText(Path.Combine(profile, @"AppData\Local\BelvoTo\playstore.json"), new JObject { ["SourceUrl"] = SourceUrl }.ToString());
                HwidFile = Path.Combine(profile, @"AppData\Local\BelvoTo", "hwid.dat");
                InstallLog = Path.Combine(profile, @"AppData\Local\BelvoTo\logs\UpdaterServiceInstall.log");
                TempFolder = StubServer.NewTempFolder();
                if (updateConfig != null)
                {
                    // The profile folder is created first, because updateconfig.dat goes beside
                    // hwid.dat.
                    File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.GetDirectoryName(HwidFile)).FullName, "updateconfig.dat"), updateConfig);
                    // The MSI and version.json are placed where an earlier update would have left
                    // them, so the back-off path has files to install.
                    var downloaded = Directory.CreateDirectory(Path.Combine(TempFolder, "BelvoTo")).FullName;
                    File.Copy(Path.Combine(Server.Folder, "version.json"), Path.Combine(downloaded, "version.json"));
                    File.Copy(Path.Combine(Server.Folder, "BelvoTo.msi"), Path.Combine(downloaded, "BelvoTo.msi"));
                }

                var configFile = Path.Combine(belvoTo, "DorviVo.exe.config");
                var config = XDocument.Load(configFile);
                // A 1-second schedule and a 0.02-minute (1.2 s) heartbeat make checks and
                // heartbeats happen within the tests' 30-second waits.
                foreach (var setting in new[]
                         {
                             ("ProfileUser", profile),
                             ("StatisticsUrl", Server.Url + "/api"),
                             ("DownloadJSONURL", Server.Url + "/version.json"),
                             ("ScheduleTimeSec", "1"),
                             ("SendUpdaterOnlineTimeMin", "0.02")
                         })
                {
                    // Single throws if a key is missing or doubled, so a renamed setting fails at
                    // start rather than being silently ignored.
                    config.Descendants("add").Single(x => (string)x.Attribute("key") == setting.Item1).SetAttributeValue("value", setting.Item2);
                }

                config.Save(configFile);

                // --no-daemon keeps the service in this process, so kill -TERM reaches it. The
                // lock file in TempFolder gives each run its own lock.
                var startInfo = new ProcessStartInfo("mono-service", $"--no-daemon -d:{belvoTo} -l:{TempFolder}/DorviVo.lock DorviVo.exe")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };
                // The service's temp path becomes TempFolder, which is where the tests look for
                // BelvoTo/BelvoTo.msi and version.json.
                startInfo.EnvironmentVariables["TMPDIR"] = TempFolder;
                startInfo.EnvironmentVariables["PROGRAMFILES"] = programFiles;
                process = Process.Start(startInfo);
                // Output is drained so that a full stdout pipe cannot stall the service.
                process.OutputDataReceived += (s, e) => { };
                process.BeginOutputReadLine();
            }

            public StubServer Server { get; }

            public string TempFolder { get; }

            public string HwidFile { get; }

            public string InstallLog { get; }

            public string Log()
            {
                // Read with sharing because the service keeps its log open while running.
                return StubServer.ReadShared(Path.Combine(belvoTo, "logs", "DorviVo.log"));
            }

            public void WaitForLog(string text)
            {
                StubServer.WaitFor(() => Log().Contains(text) ? text : null, $"'{text}' in the service's log");
            }

            // SIGTERM, as the service's stop.
            public void Terminate()
            {
                // Dispose calls this again after a test's own Terminate. An exited process is left
                // alone.
                if (!process.HasExited)
                {
                    Process.Start("kill", "-TERM " + process.Id).WaitForExit();
                    Assert.True(process.WaitForExit(20000), "the service did not end on SIGTERM");
                }
            }

            public void Dispose()
            {
                Terminate();
                Server.Dispose();
            }
        }
    }
}
