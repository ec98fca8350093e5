/*
 * Contract for usage statistics. Its properties identify the machine, install and emulator. Its
 * methods report app installs, actions, exceptions, uploaded files, system info and timed
 * activities, then stop reporting.
 */
using Common.Utils;
using System;

namespace Common.Interfaces
{
    public interface IStatistics
    {
        #region Properties

        string IpAddress { get; }

        string MacAddress { get; }

        string SourceUrl { get; set; }

        string GoogleAnalyticsId { get; set; }

        string Hwid { get; }

        string Version { get; }

        string Platform { get; }

        string InstallId { get; }

        string ExtensionId { get; set; }

        string EmulatorType { get; }

        string StatisticsUrl { get; }

        string ApkPackageName { get; set; }

        /// <summary>
        /// A nullable bool, so it can hold a third, unknown state besides true and false.
        /// </summary>
        bool? IsVirtualizationEnabled { get; }

        #endregion Properties

        void InstallApp(string gameTitle);

        void ActionLog(Status status, string apkPackageName = null);

        void SendException(Exception exp);

        void SendFile(string filePath, Common.StatisticsMessaging.UploadFileType fileType);

        void SendSysInfo(Common.Utils.SysInfo sysInfo);

        void SendActivity(string apkPackageName, string gameTitle, DateTime startDate, DateTime stopDate, string type);

        void StartTrackActivity(string activityName);

        void StopTrackActivity(string activityName);

        /// <summary>
        /// Returns a named activity's start and stop dates through out parameters, so the caller
        /// gets both from one call.
        /// </summary>
        void GetActivityTime(string activityName, out DateTime startDate, out DateTime stopDate);

        /// <summary>
        /// If the caller passes no delay, it defaults to 8000 milliseconds.
        /// </summary>
        void Stop(int delayMs = 8000);
    }
}
