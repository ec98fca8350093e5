/*
 * IStatisticsMessage holds the identifying fields each message carries. The internal queue
 * interface starts, stops, dispatches and sends typed messages. UploadFileType names the kinds of
 * log that can be uploaded.
 */
using System;

namespace Common.StatisticsMessaging
{
    public interface IStatisticsMessage
    {
        string Hwid { get; set; }
        string InstallId { get; set; }
        string MacAddress { get; set; }
        string IpAddressLocal { get; set; }
        /// <summary>
        /// Date has no setter, unlike every other member here, so callers cannot assign it through
        /// this interface.
        /// </summary>
        DateTime Date { get; }
        string SourceUrl { get; set; }
        bool? Virtualization { get; set; }
        string Platform { get; set; }
        string Version { get; set; }
        string EmulatorType { get; set; }
        string GoogleAnalyticsId { get; set; }
    }

    /// <summary>
    /// Internal, so only its own assembly can implement or use this queue.
    /// </summary>
    internal interface IStatisticsMessagingQueue
    {
        string Name { get; }

        void Start();

        void Stop(int timeout);

        bool Dispatch(IStatisticsMessage message);

        void Send(IStatisticsMessage message);

        bool SendAction(ActionMessage message);

        bool SendInstallApp(InstallAppMessage message);

        bool SendException(ExceptionMessage message);

        bool SendActivity(ActivityMessage message);

        bool SendSysInfo(SysInfoMessage message);
    }

    public enum UploadFileType
    {
        DotNetLog,
        MsiLog,
        ArtifactsLog
    }
}
