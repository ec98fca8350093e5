/*
 * Collects client identity and environment data once, then turns each statistics call into a
 * message object and hands that same object to every messaging queue. The constructor builds the
 * queues: an optional Loggly queue first, then a StatisticsQueue that is always added. It sets
 * each queue's Source and starts its worker thread, so calls can be made right after construction.
 * Each queue sends on its own thread, so the public methods return without waiting for delivery.
 * Stop gives the queues time to drain.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Common.Interfaces;
using Common.Objects;
using Common.Utils;
using log4net;

namespace Common.StatisticsMessaging
{
    public class Statistics : IStatistics
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Filled only in the constructor; every Send method walks it in insertion order.
        /// </summary>
        private List<StatisticsMessagingQueue> messagingQueues =
            new List<StatisticsMessagingQueue>();

        /// <summary>
        /// Holds the latest start and stop time in UTC for each activity name; a repeated start or
        /// stop for the same name overwrites the earlier time.
        /// </summary>
        private readonly Dictionary<string, DateTime> activityStartDates = new Dictionary<string, DateTime>();

        private readonly Dictionary<string, DateTime> activityStopDates = new Dictionary<string, DateTime>();

        public string ApkPackageName { get; set; } = string.Empty;

        /// <summary>
        /// Written through the out parameter in the constructor; IpAddress exposes the same value.
        /// </summary>
        public string ipAddress;

        public string IpAddress => ipAddress;

        private string macAddress;

        public string MacAddress => macAddress;

        public string SourceUrl { get; set; }

        public string GoogleAnalyticsId { get; set; }

        public string Hwid { get; }

        public string Version { get; }

        public string Platform { get; }

        public string InstallId { get; }

        public string ExtensionId { get; set; }

        /// <summary>
        /// A fixed value copied into every message.
        /// </summary>
        public string EmulatorType => "vbox";

        public string StatisticsUrl { get; }

        public bool? IsVirtualizationEnabled { get; }

        /// <summary>
        /// The MAC and IP addresses are looked up once here. Virtualization is checked only when
        /// installPath is given, and otherwise stays null. A null or incomplete logglyConfig just
        /// leaves the Loggly queue out, because GetLogglyQueue returns null.
        /// </summary>
        public Statistics(string statisticsUrl, string version, string platform, string component, string hwid,
            string installId, string installPath = null, LogglyConfig logglyConfig = null)
        {
            this.StatisticsUrl = statisticsUrl;
            Version = version;
            Platform = string.IsNullOrEmpty(platform) ? "Unknown" : platform;
            this.InstallId = installId;
            Hwid = hwid;

            Utility.GetMacAndIpAddress(out macAddress, out ipAddress);

            if (installPath != null)
                IsVirtualizationEnabled = Utility.IsVirtualizationEnabled(installPath);

            var logglyQueue = LogglyQueue.GetLogglyQueue(logglyConfig);
            if (logglyQueue != null)
                messagingQueues.Add(logglyQueue);

            messagingQueues.Add(new StatisticsQueue {Url = statisticsUrl});

            // Source is set before each worker starts, so the Loggly queue has it when it builds
            // request tags.
            messagingQueues.ForEach(x =>
            {
                x.Source = component;
                x.Start();
            });
        }

        public void StartTrackActivity(string activityName)
        {
            activityStartDates[activityName] = DateTime.UtcNow;
        }

        public void StopTrackActivity(string activityName)
        {
            activityStopDates[activityName] = DateTime.UtcNow;
        }

        /// <summary>
        /// An unknown name leaves the out value at DateTime.MinValue, because TryGetValue assigns
        /// the default on a miss; for example, a stop with no start gives a start of MinValue.
        /// </summary>
        public void GetActivityTime(string activityName, out DateTime startDate, out DateTime stopDate)
        {
            activityStartDates.TryGetValue(activityName, out startDate);
            activityStopDates.TryGetValue(activityName, out stopDate);
        }

        /// <summary>
        /// ExtensionId and ApkPackageName are read at call time, so values set after construction
        /// are included.
        /// </summary>
        public void InstallApp(string gameTitle)
        {
            var appMessage = new InstallAppMessage
            {
                Hwid = Hwid,
                InstallId = InstallId,
                MacAddress = MacAddress,
                IpAddressLocal = IpAddress,
                SourceUrl = SourceUrl,
                Virtualization = IsVirtualizationEnabled,
                Platform = Platform,
                Version = Version,
                EmulatorType = EmulatorType,
                GameTitle = gameTitle,
                ExtensionId = ExtensionId,
                ApkPackageName = ApkPackageName,
                GoogleAnalyticsId = GoogleAnalyticsId
            };

            messagingQueues.ForEach(x => x.Send(appMessage));
        }

        /// <summary>
        /// A non-null apkPackageName overrides the ApkPackageName property for this one message
        /// only; for example, ActionLog(s) uses the property while ActionLog(s, "pkg") sends "pkg".
        /// </summary>
        public void ActionLog(Status status, string apkPackageName = null)
        {
            var actionMessage = new ActionMessage
            {
                Hwid = Hwid,
                InstallId = InstallId,
                MacAddress = MacAddress,
                IpAddressLocal = IpAddress,
                SourceUrl = SourceUrl,
                Virtualization = IsVirtualizationEnabled,
                Platform = Platform,
                Version = Version,
                EmulatorType = EmulatorType,
                Status = status,
                ApkPackageName = apkPackageName ?? ApkPackageName,
                GoogleAnalyticsId = GoogleAnalyticsId
            };

            messagingQueues.ForEach(x => x.Send(actionMessage));
        }

        /// <summary>
        /// The exception object itself travels in the message; the Loggly queue acknowledges it
        /// without posting anything.
        /// </summary>
        public void SendException(Exception exp)
        {
            var exceptionMessage = new ExceptionMessage
            {
                Hwid = Hwid,
                InstallId = this.InstallId,
                MacAddress = MacAddress,
                IpAddressLocal = IpAddress,
                SourceUrl = SourceUrl,
                Virtualization = IsVirtualizationEnabled,
                Platform = Platform,
                Version = Version,
                EmulatorType = EmulatorType,
                Exception = exp,
                ApkPackageName = ApkPackageName,
                GoogleAnalyticsId = GoogleAnalyticsId
            };
            messagingQueues.ForEach(x => x.Send(exceptionMessage));
        }

        /// <summary>
        /// Only the path is captured here; each queue's worker reads the file later, so the file
        /// must still exist then, and Loggly treats a missing file as done.
        /// </summary>
        public void SendFile(string filePath, UploadFileType fileType)
        {
            var fileMessage = new FileMessage
            {
                FilePath = filePath,
                FileType = fileType,
                Hwid = Hwid,
                InstallId = InstallId,
                MacAddress = MacAddress,
                IpAddressLocal = IpAddress,
                SourceUrl = SourceUrl,
                Virtualization = IsVirtualizationEnabled,
                Platform = Platform,
                Version = Version,
                EmulatorType = EmulatorType,
                GoogleAnalyticsId = GoogleAnalyticsId
            };

            messagingQueues.ForEach(x => x.Send(fileMessage));
        }

        /// <summary>
        /// Unlike the other methods, virtualization here comes from the sysInfo argument rather
        /// than from the constructor's check, and SourceUrl, Platform and GoogleAnalyticsId are not
        /// set. A null sysInfo yields a message with only the identity fields.
        /// </summary>
        public void SendSysInfo(SysInfo sysInfo)
        {
            var sysInfoMessage = new SysInfoMessage()
            {
                Hwid = Hwid,
                MacAddress = MacAddress,
                IpAddressLocal = IpAddress,
                Version = Version,
                InstallId = InstallId,
                Cpu = sysInfo?.CPU,
                CpuUsage = sysInfo?.CPUUsage,
                Os = sysInfo?.OS,
                OsArchitecture = sysInfo?.OSArchitecture,
                Ram = sysInfo?.RAM,
                RamFree = sysInfo?.RAMFree,
                HddFreeSpace = sysInfo?.HDDFreeSpace,
                DotNetVersions = sysInfo?.DotNetVersions,
                Gpu = sysInfo?.GPU,
                VirtualizationData = sysInfo?.VirtualizationData,
                Virtualization = sysInfo?.IsVirtualizationEnabled,
                Bandwidth = sysInfo?.Bandwidth,
                EmulatorType = EmulatorType,
                OpenGLVersion = sysInfo?.OpenGLInfo?.Version,
                OpenGLVendor = sysInfo?.OpenGLInfo?.Vendor,
                OpenGLRendered = sysInfo?.OpenGLInfo?.Renderer,
                OpenGLExtensions = sysInfo?.OpenGLInfo?.Extensions

            };

            messagingQueues.ForEach(x => x.Send(sysInfoMessage));
        }

        /// <summary>
        /// A null apkPackageName falls back to the property; the start and stop dates are sent
        /// exactly as given.
        /// </summary>
        public void SendActivity(string apkPackageName, string gameTitle, DateTime startDate, DateTime stopDate,
            string type)
        {
            var activityMessage = new ActivityMessage
            {
                ApkPackageName = apkPackageName ?? ApkPackageName,
                GameTitle = gameTitle,
                DateStart = startDate,
                DateStop = stopDate,
                Type = type,
                Hwid = Hwid,
                InstallId = InstallId,
                EmulatorType = EmulatorType,
                GoogleAnalyticsId = GoogleAnalyticsId,
                IpAddressLocal = IpAddress,
                MacAddress = MacAddress,
                Virtualization = IsVirtualizationEnabled,
                SourceUrl = SourceUrl,
                Platform = Platform,
                Version = Version
            };


            messagingQueues.ForEach(x => x.Send(activityMessage));
        }

        /// <summary>
        /// Stops the queues one after another, each waiting up to delayMs for its backlog to empty.
        /// With the Loggly queue present and the default 8000 ms, the call can block for about 16
        /// s. Each queue is then signalled to quit, and Stop does not wait for the worker threads
        /// to end.
        /// </summary>
        public void Stop(int delayMs = 8000)
        {
            log.Info($"Stop statistics. Waiting for {delayMs} ms to send data from all queues");
            messagingQueues.ForEach(x => x.Stop(delayMs));
        }
    }
}
