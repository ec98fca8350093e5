/*
 * xUnit tests for the Common helpers. They cover parsing an installer file name into app data,
 * filling URL templates from that data, reading Loggly settings from a log4net XML element, a
 * write-read-delete round trip through FileSystemManager, and keeping the hwid and install id
 * stable per folder. Each test that touches the disk works in its own fresh folder from
 * StubServer.NewTempFolder, so tests cannot see each other's files.
 */
using System.IO;
using System.Xml;
using Common.Managers;
using Common.Objects;
using Common.StatisticsMessaging;
using Common.Utils;
using Xunit;

namespace Tests
{
    public class CommonTests
    {
        [Theory]
        [InlineData("Downloads/Space Race_com.games.race_partner_123456.exe", "123456")]
        [InlineData("Space Race_com.games.race_partner.exe", "")]
        [InlineData("Space Race_com.games.race_partner (2).exe", "")]
        public void ParseCommonAppDataReadsTheInstallerName(string fileName, string googleAnalyticsId)
        {
            // The name may carry a folder. Title, app id and source come from the
            // underscore-separated parts, and a trailing numeric part becomes the analytics id.
            // When that part is missing, or the name ends in a copy suffix such as " (2)", the id
            // is empty rather than null.
            var appData = CommonAppDataManager.ParseCommonAppData(fileName);

            Assert.Equal("Space Race", appData.GameTitle);
            Assert.Equal("com.games.race", appData.AppId);
            Assert.Equal("partner", appData.Source);
            Assert.Equal(googleAnalyticsId, appData.GoogleAnalyticsId);
        }

        [Fact]
        public void ParseCommonAppDataRefusesANameOutsideTheTemplate()
        {
            // A name without the underscore-separated parts yields null instead of an exception.
            Assert.Null(CommonAppDataManager.ParseCommonAppData("BelvoToSetup.exe"));
        }

        [Fact]
        public void TemplateUrlsAreFilledFromTheAppData()
        {
            var appData = new CommonAppData { AppId = "com.games.race", Source = "partner" };

            // Both the {appid} and {AppId} spellings get filled, and {Source} takes the source,
            // e.g. "partner".
            Assert.Equal("http://store.example/app/com.games.race?src=partner", appData.ParseTemplateUrl("http://store.example/app/{appid}?src={Source}"));
            // The width and height arguments fill {ImgWidth} and {ImgHeight}, here 64 and 32.
            Assert.Equal("http://img.example/com.games.race/64x32.png", appData.ParseTemplateImageUrl("http://img.example/{AppId}/{ImgWidth}x{ImgHeight}.png", 64, 32));
        }

        [Fact]
        public void LogglyQueueIsReadFromTheLogglyAppender()
        {
            // Only an appender named LogglyAppender counts: "inputs" is appended to its rootUrl
            // and its inputKey becomes Token. Any other appender gives null.
            var queue = LogglyQueue.GetLogglyQueue(Log4NetSection(
                "<appender name='LogglyAppender'><rootUrl value='http://logs.example/' /><inputKey value='key-1' /></appender>"));

            Assert.Equal("http://logs.example/inputs", queue.Url);
            Assert.Equal("key-1", queue.Token);
            Assert.Null(LogglyQueue.GetLogglyQueue(Log4NetSection("<appender name='FileAppender'><file value='x.log' /></appender>")));
        }

        [Fact]
        public void FileSystemManagerWritesReadsAndDeletesAFile()
        {
            var manager = new FileSystemManager();
            var path = Path.Combine(StubServer.NewTempFolder(), "data.txt");

            manager.FileWriteAllText(path, "belvoto");

            Assert.True(manager.FileExists(path));
            Assert.Equal("belvoto", manager.FileReadAllText(path));
            // "belvoto" is seven ASCII characters, so the file length is 7 bytes.
            Assert.Equal(7, manager.FileInfoLength(path));
            manager.FileDelete(path);
            Assert.False(manager.FileExists(path));
        }

        [Fact]
        public void HwidAndInstallIdAreKeptAcrossCalls()
        {
            var localAppData = Path.Combine(StubServer.NewTempFolder(), "BelvoTo");

            // The folder is new, so these first calls produce the values, and the later calls must
            // read the same ones back. The hwid and install id must also differ from each other.
            var hwid = Utility.GetHwid(localAppData);
            var installId = Utility.GetInstallId(localAppData);

            Assert.NotEqual(hwid, installId);
            Assert.Equal(hwid, Utility.GetHwid(localAppData));
            Assert.Equal(installId, Utility.GetInstallId(localAppData));
        }

        private static XmlElement Log4NetSection(string appenders)
        {
            var document = new XmlDocument();
            // Wraps the appenders in a log4net root element so GetLogglyQueue gets the shape of a
            // config section.
            document.LoadXml("<log4net>" + appenders + "</log4net>");
            return document.DocumentElement;
        }
    }
}
