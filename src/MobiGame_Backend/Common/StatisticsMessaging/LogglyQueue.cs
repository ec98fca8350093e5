/*
 * Forwards statistics messages to Loggly over HTTP as tagged JSON events. Two static factories
 * build the queue, one from a LogglyConfig and one from a log4net XML section, and each returns
 * null when settings are missing. The base queue's worker thread calls the Send* overrides. Each
 * override flattens its message into an anonymous object, serializes it with camel-case names and
 * posts it through SendToLoggly. A false result makes the worker retry the same message a second
 * later, so the duplicate-suppression fields keep the log from repeating the same line on every
 * attempt.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Common.Objects;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ServiceStack;

namespace Common.StatisticsMessaging
{
    public class LogglyQueue: StatisticsMessagingQueue
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Text of the last logged send failure; a failure is logged only when its message differs
        /// from this, so a retry loop that keeps hitting the same error logs it once.
        /// </summary>
        private string lastExceptionMessage;
        private readonly string MachineName = System.Environment.MachineName;
        /// <summary>
        /// SendFile gives up when a failed read finds the attempt counter above this, which means
        /// six reads in total.
        /// </summary>
        private const int maxAttemptsToAccessToFile = 5;
        /// <summary>
        /// Seconds, multiplied by 1000 before Task.Delay; five waits of 10 s mean about 50 s pass
        /// before a file read is abandoned.
        /// </summary>
        private const int delayBetweenFileAccessAttempts = 10;

        public LogglyQueue()
        {
        }

        public override string Name => "LogglyQueue";

        public string Token { get; set; }

        /// <summary>
        /// Uses a camel-case resolver; the anonymous payload properties are already camel case, so
        /// their names pass through unchanged.
        /// </summary>
        private static readonly JsonSerializerSettings camelCase = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Logs an error and returns null when the config, its URL or its token is null. The URL is
        /// joined directly to "inputs", so any separator must already end LogglyUrl.
        /// </summary>
        public static LogglyQueue GetLogglyQueue(LogglyConfig logglyConfig)
        {
            if (logglyConfig?.LogglyUrl == null || logglyConfig.Token == null)
            {
                log.Error("Loggly Configuration params not set");
                return null;
            }

            return new LogglyQueue
            {
                Url = logglyConfig.LogglyUrl + "inputs",
                Token = logglyConfig.Token
            };
        }

        /// <summary>
        /// Takes the root URL and token from the value attributes of the rootUrl and inputKey
        /// elements under the log4net child whose name attribute is LogglyAppender. A missing
        /// section, an empty value or any exception during parsing yields null instead of throwing.
        /// </summary>
        public static LogglyQueue GetLogglyQueue(XmlElement log4NetXml)
        {

            try
            {
                string rootUrl = string.Empty, inputKey = string.Empty;

                if (log4NetXml == null)
                {
                    log.Error(
                        "The 'log4net' section is not found in configuration.");
                    return null;
                }

                // The loop has no break: if several LogglyAppender nodes exist, the last one's
                // values win, and a later node that lacks an element resets that value to null.
                foreach (XmlNode node in log4NetXml)
                {
                    if (node.Attributes?["name"]?.Value != "LogglyAppender") continue;

                    rootUrl = node.SelectSingleNode("rootUrl")?.Attributes?["value"]?.Value;
                    inputKey = node.SelectSingleNode("inputKey")?.Attributes?["value"]?.Value;
                }

                if (string.IsNullOrEmpty(rootUrl) || string.IsNullOrEmpty(inputKey))
                {
                    log.Error(
                        "Some of 'rootUrl' or 'inputKey' elements in log4net configuration are null or not found.");
                    return null;
                }

                return new LogglyQueue
                {
                    Url = rootUrl + "inputs",
                    Token = inputKey
                };
            }
            catch (Exception ex)
            {
                log.Error("Error during parsing log4net configuration.", ex);
                return null;
            }
        }

        /// <summary>
        /// Posts one JSON body and returns true only for HTTP 200; any other status or any
        /// exception returns false, which the base worker treats as a reason to retry. The path is
        /// Url/Token/tag/ followed by Source with its first letter lowered, the fixed tag mobigame
        /// and the given tag; for example, Source "Launcher" with tag "status" gives the tags
        /// "launcher,mobigame,status".
        /// </summary>
        private bool SendToLoggly(string message, string tag, string errorMessage)
        {
            try
            {
                var byteArray = Encoding.UTF8.GetBytes(message);
                var request = (HttpWebRequest) WebRequest.Create(Url + "/" + Token + "/tag/" +
                                                                 char.ToLowerInvariant(Source[0]) +
                                                                 Source.Substring(1) + ",mobigame," + tag);
                request.Method = "POST";
                request.KeepAlive = true;
                request.ContentType = "application/json";
                // ContentLength is the UTF-8 byte count rather than the string length, so
                // non-ASCII text is sized correctly.
                request.ContentLength = byteArray.Length;

                using (var requestStream = request.GetRequestStream())
                {
                    requestStream.Write(byteArray, 0, byteArray.Length);
                }

                using (var response = (HttpWebResponse) request.GetResponse())
                {
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception ex)
            {
                if (lastExceptionMessage != ex.Message)
                {
                    log.Error(errorMessage, ex);
                    lastExceptionMessage = ex.Message;
                }

                return false;
            }
        }

        /// <summary>
        /// Holds the last info line written by SendAction or SendInstallApp; the same text is not
        /// logged twice in a row, so retries of one message do not repeat it.
        /// </summary>
        private string lastSendMessage;

        /// <summary>
        /// A null message is logged and reported as failed. Otherwise the status enum is sent as
        /// its integer value, both in the log line and in the payload.
        /// </summary>
        public override bool SendAction(ActionMessage message)
        {
            if (message == null)
            {
                log.Warn("SendAction: message is null");
                return false;
            }

            var infoText = $"Sending status '{(int) message.Status}' to {Url}.";
            if (lastSendMessage != infoText)
            {
                log.Info(infoText);
            }

            lastSendMessage = infoText;

            dynamic actionLog = new
            {
                machine = MachineName,
                installId = message.InstallId,
                hwid = message.Hwid,
                ipAddressLocal = message.IpAddressLocal,
                macAddress = message.MacAddress,
                virtualization = message.Virtualization,
                platform = message.Platform,
                sourceUrl = message.SourceUrl,
                version = message.Version,
                status = (int) message.Status,
                emulatorType = message.EmulatorType,
                apkPackageName = message.ApkPackageName,
                date = message.Date,
                googleAnalyticsId = message.GoogleAnalyticsId
            };

            string text = JsonConvert.SerializeObject(actionLog, camelCase);
            return SendToLoggly(text, "status",
                $"Can't send ActionLog status: '{(int) message.Status}' to Loggly [{Url}]");
        }

        /// <summary>
        /// Builds the installApp event; an empty or missing SourceUrl is replaced with a fixed
        /// default URL before sending.
        /// </summary>
        public override bool SendInstallApp(InstallAppMessage message)
        {
            var info = $"Sending InstallApp '{message?.GameTitle}' to {Url}.";
            if (lastSendMessage != info)
            {
                log.Info(info);
            }

            lastSendMessage = info;

            dynamic appStat = new
            {
                machine = MachineName,
                extensionId = message?.ExtensionId,
                installId = message?.InstallId,
                hwid = message?.Hwid,
                macAddress = message?.MacAddress,
                gameTitle = message?.GameTitle,
                ipAddressLocal = message?.IpAddressLocal,
                sourceUrl = string.IsNullOrEmpty(message?.SourceUrl) ? "http://stats.example/api/enext" : message?.SourceUrl,
                virtualization = message?.Virtualization,
                platform = message?.Platform,
                version = message?.Version,
                emulatorType = message?.EmulatorType,
                apkPackageName = message?.ApkPackageName,
                date = message.Date,
                googleAnalyticsId = message.GoogleAnalyticsId
            };

            string text = JsonConvert.SerializeObject(appStat, camelCase);
            return SendToLoggly(text, "installApp",
                $"Can't send InstallApp '{message.GameTitle}' to Loggly [{Url}]");
        }

        /// <summary>
        /// Sends the hardware and OpenGL fields of a SysInfoMessage under the sysInfo tag; every
        /// call is logged at info level, with no duplicate suppression.
        /// </summary>
        public override bool SendSysInfo(SysInfoMessage message)
        {
            log.Info("Send SysInfo to loggly " + Url);

            dynamic sysInfo = new
            {
                machine = MachineName,
                hwid = message?.Hwid,
                macAddress = message?.MacAddress,
                ipAddressLocal = message?.IpAddressLocal,
                version = message?.Version,
                cpu = message?.Cpu,
                cpuUsage = message?.CpuUsage,
                os = message?.Os,
                osArchitecture = message?.OsArchitecture,
                ram = message?.Ram,
                ramFree = message?.RamFree,
                hddFreeSpace = message?.HddFreeSpace,
                dotNetVersions = message?.DotNetVersions,
                gpu = message?.Gpu,
                installId = message?.InstallId,
                haxm = message?.Haxm,
                virtualizationData = message?.VirtualizationData,
                bandwidth = message?.Bandwidth,
                emulatorType = message?.EmulatorType,
                openGLVersion = message?.OpenGLVersion,
                openGLVendor = message?.OpenGLVendor,
                openGLRendered = message?.OpenGLRendered,
                openGLExtensions = message?.OpenGLExtensions,
                date = message.Date
            };

            string text = JsonConvert.SerializeObject(sysInfo, camelCase);
            return SendToLoggly(text, "sysInfo",
                $"Can't send SysInfo hwid='{message.Hwid}' to Loggly [{Url}]");
        }

        /// <summary>
        /// Reports success without posting anything, so the worker dequeues exception messages and
        /// Loggly never receives them.
        /// </summary>
        public override bool SendException(ExceptionMessage message)
        {
            return true;
        }

        /// <summary>
        /// Sends tracked activity timing (type, start date and stop date) under the activity tag.
        /// </summary>
        public override bool SendActivity(ActivityMessage message)
        {
            log.Info("Send SysInfo to loggly " + Url);

            dynamic activity = new
            {
                machine = MachineName,
                hwid = message?.Hwid,
                installId = message?.InstallId,
                emulatorType = message?.EmulatorType,
                version = message?.Version,
                platform = message?.Platform,
                macAddress = message?.MacAddress,
                ipAddressLocal = message?.IpAddressLocal,
                apkPackageName = message?.ApkPackageName,
                gameTitle = message?.GameTitle,
                sourceUrl = message?.SourceUrl,
                type = message?.Type,
                date = message?.Date,
                dateStart = message?.DateStart,
                dateStop = message?.DateStop
            };

            string text = JsonConvert.SerializeObject(activity, camelCase);
            return SendToLoggly(text, "activity",
                $"Can't send activity hwid='{message.Hwid}' to Loggly [{Url}]");
        }

        /// <summary>
        /// A missing file returns true, so the message is dropped rather than retried. An
        /// IOException while reading is retried as the constants set out. Returning false after
        /// that hands the message back to the worker, which then retries the whole upload.
        /// </summary>
        public override bool SendFile(FileMessage message)
        {
            if (!File.Exists(message.FilePath))
            {
                log.Warn($"File not found: {message.FilePath}.");
                return true;
            }

            string fileContent;
            int attempt = 1;

            while (true)
            {
                try
                {
                    fileContent = File.ReadAllText(message.FilePath);
                    break;
                }
                catch (IOException ioe)
                {
                    if (attempt > maxAttemptsToAccessToFile)
                    {
                        log.Error($"Could not access file {message.FilePath}", ioe);
                        return false;
                    }
                    // Blocks this worker thread for 10 s, and no other message on this queue is
                    // sent in the meantime.
                    Task.Delay(delayBetweenFileAccessAttempts * 1000).Wait();
                    attempt++;
                }
            }

            // The body is a one-line header with the HWID and install id, then a newline, then the
            // raw file text, sent under the file tag.
            return SendToLoggly($"HWID: {message?.Hwid}; InstallID: {message?.InstallId}{Environment.NewLine}{fileContent}", "file",
                "Error during sending file to server.");
        }
    }
}
