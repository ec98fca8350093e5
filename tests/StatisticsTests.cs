/*
 * Tests that Statistics delivers each kind of message to its route on a stub server, with the
 * install id in the body. xUnit builds a new test-class instance per test but shares one Server
 * fixture across the class. Each instance's own hwid therefore tells its records apart from those
 * of other tests in the same record file. Further tests check Loggly tag routes, that Stop waits
 * for the queue to drain, and that a message queued while no server listens still arrives after
 * the server starts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Common.Interfaces;
using Common.Objects;
using Common.StatisticsMessaging;
using Common.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class StatisticsTests : IClassFixture<StatisticsTests.Server>
    {
        /// <summary>
        /// One stub server is started for the whole class and killed when the fixture is disposed.
        /// </summary>
        public class Server : IDisposable
        {
            public StubServer Stub { get; } = new StubServer().Start();

            public void Dispose() => Stub.Dispose();
        }

        private readonly StubServer server;
        /// <summary>
        /// A fresh Guid per test instance. Every lookup searches the records for it, so another
        /// test's posts never match.
        /// </summary>
        private readonly string hwid = Guid.NewGuid().ToString();

        public StatisticsTests(Server fixture)
        {
            server = fixture.Stub;
        }

        [Fact]
        public void ActionLogSendsTheStatus()
        {
            // The status goes out as its number, 7 for CompleteApkDownload.
            NewStatistics().ActionLog(Status.CompleteApkDownload, "com.games.race");

            var body = Body("/api/action");
            Assert.Equal(7, (int)body["Status"]);
            Assert.Equal("com.games.race", (string)body["ApkPackageName"]);
        }

        [Fact]
        public void InstallAppSendsTheGameTitle()
        {
            NewStatistics().InstallApp("Space Race");

            Assert.Equal("Space Race", (string)Body("/api/installapp")["GameTitle"]);
        }

        [Fact]
        public void SendExceptionSendsItsText()
        {
            NewStatistics().SendException(new InvalidOperationException("Disk is full"));

            // The exception text holds the type name and the message joined as
            // "InvalidOperationException: Disk is full".
            Assert.Contains("InvalidOperationException: Disk is full", (string)Body("/api/exception")["Exception"]);
        }

        [Fact]
        public void SendSysInfoSendsItsValues()
        {
            NewStatistics().SendSysInfo(new SysInfo { CPU = "Test CPU 3000", OpenGLInfo = new OpenGLInfo { Renderer = "Test GL" } });

            var body = Body("/api/sysinfo");
            Assert.Equal("Test CPU 3000", (string)body["CPU"]);
            // The nested OpenGLInfo.Renderer arrives flattened as the OpenGLRenderer field.
            Assert.Equal("Test GL", (string)body["OpenGLRenderer"]);
        }

        [Fact]
        public void SendActivitySendsTheTrackedDatesAndType()
        {
            var statistics = NewStatistics();
            statistics.StartTrackActivity("game");
            statistics.StopTrackActivity("game");
            // Start and stop are read back from the tracker after stop. The non-default start
            // checked below shows that tracking recorded a time.
            statistics.GetActivityTime("game", out var start, out var stop);

            statistics.SendActivity("com.games.race", "Space Race", start, stop, "game");

            var body = Body("/api/activity");
            Assert.Equal("game", (string)body["Type"]);
            Assert.NotEqual(default(DateTime), start);
            // The parsed date may come back in local time, so it is converted to UTC and compared
            // within 1 ms.
            Assert.Equal(start, ((DateTime)body["Start"]).ToUniversalTime(), TimeSpan.FromMilliseconds(1));
            Assert.Equal(stop, ((DateTime)body["Stop"]).ToUniversalTime(), TimeSpan.FromMilliseconds(1));
        }

        [Fact]
        public void SendFileUploadsEachLogToItsRoute()
        {
            var statistics = NewStatistics();

            statistics.SendFile(LogFile("msi log"), UploadFileType.MsiLog);
            statistics.SendFile(LogFile("dotnet log"), UploadFileType.DotNetLog);
            statistics.SendFile(LogFile("artifacts log"), UploadFileType.ArtifactsLog);

            // An MsiLog goes to /api/upload/ with the hwid appended; the other two kinds go to
            // fixed paths. Each one is a multipart form with Hwid and InstallId fields and the
            // file under the field "upload".
            foreach (var (path, text) in new[] { ("/api/upload/" + hwid, "msi log"), ("/api/dotnetInstall", "dotnet log"), ("/api/artifactslog", "artifacts log") })
            {
                var record = server.WaitForRecord(path, hwid);
                Assert.Equal(hwid, (string)record["fields"]["Hwid"]);
                Assert.Equal("install-1", (string)record["fields"]["InstallId"]);
                Assert.Equal("upload", (string)record["files"][0]["field"]);
                Assert.Equal(text, (string)record["files"][0]["text"]);
            }
        }

        [Fact]
        public void LogglyGetsEachMessageAtItsTag()
        {
            // Pointing the Loggly URL at the stub server's /loggly/ path makes Loggly posts land
            // in the same record file.
            var statistics = NewStatistics(new LogglyConfig { LogglyUrl = server.Url + "/loggly/", Token = "token-1" });

            statistics.ActionLog(Status.Start);
            statistics.InstallApp("Space Race");
            statistics.SendSysInfo(new SysInfo { CPU = "Test CPU 3000" });
            statistics.SendActivity(null, "Space Race", DateTime.UtcNow, DateTime.UtcNow, "game");
            statistics.SendFile(LogFile("loggly file"), UploadFileType.DotNetLog);

            // Each message kind is appended to this prefix of URL, "inputs", token and "tag":
            // status, installApp, sysInfo, activity and file.
            var tag = "/loggly/inputs/token-1/tag/tests,mobigame,";
            // Loggly bodies use camelCase keys, unlike the API bodies, and Status.Start arrives as
            // 1.
            Assert.Equal(1, (int)JObject.Parse((string)server.WaitForRecord(tag + "status", hwid)["body"])["status"]);
            Assert.Equal("Space Race", (string)JObject.Parse((string)server.WaitForRecord(tag + "installApp", hwid)["body"])["gameTitle"]);
            Assert.Equal("Test CPU 3000", (string)JObject.Parse((string)server.WaitForRecord(tag + "sysInfo", hwid)["body"])["cpu"]);
            Assert.Equal("game", (string)JObject.Parse((string)server.WaitForRecord(tag + "activity", hwid)["body"])["type"]);
            // EndsWith, because the file's text comes at the end of a longer body.
            Assert.EndsWith("loggly file", (string)server.WaitForRecord(tag + "file", hwid)["body"]);
        }

        [Fact]
        public void StopReturnsOnceTheQueueHasSentItsMessages()
        {
            var statistics = NewStatistics();
            statistics.ActionLog(Status.Completed);

            var watch = Stopwatch.StartNew();
            // Stop gets a 20 s limit. Returning sooner while the action is already recorded shows
            // it returns once the queue is empty, not when the limit runs out.
            statistics.Stop(20000);

            Assert.True(watch.ElapsedMilliseconds < 20000);
            // Records() is read at once, without waiting, since Stop should already have delivered
            // the message.
            Assert.Contains(server.Records(), r => (string)r["path"] == "/api/action" && r.ToString().Contains(hwid));
        }

        [Fact]
        public void AMessageSentWhileTheServiceIsDownArrivesOnceItIsUp()
        {
            // Constructing the stub only picks a port and folders; nothing listens on Url until
            // Start.
            using (var later = new StubServer())
            {
                IStatistics statistics = new Statistics(later.Url + "/api", "1.2.0.0", "Windows", "Tests", hwid, "install-1");
                statistics.ActionLog(Status.Completed);
                // The 2.5 s pause lets sending begin while the service is down, before it is
                // started.
                System.Threading.Thread.Sleep(2500);

                later.Start();

                // The record arriving after Start shows the message was kept and sent again.
                later.WaitForRecord("/api/action", hwid);
            }
        }

        private IStatistics NewStatistics(LogglyConfig logglyConfig = null)
        {
            // Every instance reports under this test's hwid and the install id "install-1", which
            // the assertions look for.
            return new Statistics(server.Url + "/api", "1.2.0.0", "Windows", "Tests", hwid, "install-1", null, logglyConfig);
        }

        private JObject Body(string path)
        {
            // Waits for a record at the path carrying this test's hwid and parses its raw body. It
            // also checks InstId, so every API test checks the install id.
            var body = JObject.Parse((string)server.WaitForRecord(path, hwid)["body"]);
            Assert.Equal("install-1", (string)body["InstId"]);
            return body;
        }

        private static string LogFile(string text)
        {
            // Each log sits in its own folder, so the shared name install.log never clashes.
            var path = Path.Combine(StubServer.NewTempFolder(), "install.log");
            File.WriteAllText(path, text);
            return path;
        }
    }
}
