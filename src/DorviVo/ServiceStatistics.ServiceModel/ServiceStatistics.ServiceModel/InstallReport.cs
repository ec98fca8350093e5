/*
 * Result shapes for the installation reports. InstallReport describes one installation of one
 * hardware id, with a dated status history. InstallReportResponse groups hardware ids into one
 * string list per installer stage outcome, many as success/failure pairs, and adds failed installs
 * and summary rows. Every list is created empty in a constructor, so a stage with no hardware ids
 * serializes as an empty list rather than null. The types carry no logic of their own.
 */
using System.Collections.Generic;

namespace ServiceStatistics.ServiceModel
{
    /// <summary>
    /// One installation record for a hardware id and installation id, with its version, country,
    /// resolution and an integer exception count.
    /// </summary>
    public class InstallReport
    {
        public InstallReport()
        {
            // Statuses starts empty, so entries can be added without first checking for null.
            Statuses = new List<InstallStatusInfo>();
        }

        public virtual string Version { get; set; }
        public virtual string Country { get; set; }
        public virtual string Hwid { get; set; }
        public virtual string InstallationId { get; set; }
        /// <summary>
        /// Each InstallStatusInfo entry is one dated status code. The list order is whatever order
        /// the entries were added in, since nothing here sorts it.
        /// </summary>
        public virtual List<InstallStatusInfo> Statuses { get; set; }
        public virtual int ExceptionsCount { get; set; }
        public virtual string Resolution { get; set; }
    }

    /// <summary>
    /// Stage-by-stage breakdown: each string list holds hardware ids for one outcome, such as
    /// extractor, downloader, UAC, requirements, .NET setup, communicator, emulator, login screen,
    /// game launch, Google login and sign-up, and OpenGL init.
    /// </summary>
    public class InstallReportResponse
    {
        /// <summary>
        /// Every list is initialised here. A new list property needs the same line, or it will
        /// serialize as null while its neighbours serialize as empty.
        /// </summary>
        public InstallReportResponse()
        {
            ExtractorInitHwids = new List<string>();
            ExtractorExtractedHwids = new List<string>();
            ExtractorNotExtractedHwids = new List<string>();
            LostUserHwids = new List<string>();

            RunDownloaderHwids = new List<string>();
            LaunchDownloaderSuccessHwids = new List<string>();
            LaunchDownloaderFailedHwids = new List<string>();

            UacAcceptedHwids = new List<string>();
            UacRejectedHwids = new List<string>();

            DownloaderInitHwids = new List<string>();
            DownloaderNotInitHwids = new List<string>();

            NotMeetRequirementsHwids = new List<string>();
            MeetRequirementsHwids = new List<string>();

            UserCancellationHwids = new List<string>();
            InsufficientPrivelegiesHwids = new List<string>();
            CantInstallHwids = new List<string>();
            EnterSilentModeHwids = new List<string>();

            DotNetInstallationRequiredHwids = new List<string>();
            DotNetInstallationStartedHwids = new List<string>();
            DotNetInstallationFinishedHwids = new List<string>();
            DotNetInstallationFailedHwids = new List<string>();

            InstallationFinishedHwids = new List<string>();

            LaunchCommunicatorHwids = new List<string>();
            NotLaunchedCommunicatorHwids = new List<string>();

            CommunicatorInitHwids = new List<string>();
            CommunicatorNotInitHwids = new List<string>();

            LaunchEmulatorHwids = new List<string>();
            NotLaunchedEmulatorHwids = new List<string>();

            ShowLoginScreenHwids = new List<string>();
            NotShownLoginScreenHwids = new List<string>();

            LaunchGameHwids = new List<string>();
            NotLaunchedGameHwids = new List<string>();

            GoogleLoginSuccessHwids = new List<string>();
            NotLoginToGoogleHwids = new List<string>();

            GoogleSignupSuccessHwids = new List<string>();
            NotSignupToGoogleHwids = new List<string>();

            FailedInitOpenGlHwids = new List<string>();

            // Unlike the other lists, FailedInstalls holds FailedInstallInfo objects rather than
            // hardware id strings.
            FailedInstalls = new List<FailedInstallInfo>();

            // Summary holds one InstallReportSummary row per named figure.
            Summary = new List<InstallReportSummary>();
        }

        public virtual List<string> ExtractorInitHwids { get; set; }

        public virtual List<string> ExtractorExtractedHwids { get; set; }

        public virtual List<string> ExtractorNotExtractedHwids { get; set; }

        public virtual List<string> LostUserHwids { get; set; }

        public virtual List<string> RunDownloaderHwids { get; set; }

        public virtual List<string> LaunchDownloaderSuccessHwids { get; set; }

        public virtual List<string> LaunchDownloaderFailedHwids { get; set; }

        public virtual List<string> UacAcceptedHwids { get; set; }

        public virtual List<string> UacRejectedHwids { get; set; }

        public virtual List<string> DownloaderInitHwids { get; set; }

        public virtual List<string> DownloaderNotInitHwids { get; set; }

        public virtual List<string> NotMeetRequirementsHwids { get; set; }

        public virtual List<string> MeetRequirementsHwids { get; set; }

        public virtual List<string> UserCancellationHwids { get; set; }

        public virtual List<string> InsufficientPrivelegiesHwids { get; set; }

        public virtual List<string> CantInstallHwids { get; set; }

        public virtual List<string> EnterSilentModeHwids { get; set; }

        public virtual List<string> DotNetInstallationRequiredHwids { get; set; }

        public virtual List<string> DotNetInstallationStartedHwids { get; set; }

        public virtual List<string> DotNetInstallationFinishedHwids { get; set; }

        public virtual List<string> DotNetInstallationFailedHwids { get; set; }

        public virtual List<string> InstallationFinishedHwids { get; set; }

        public virtual List<string> LaunchCommunicatorHwids { get; set; }

        public virtual List<string> NotLaunchedCommunicatorHwids { get; set; }

        public virtual List<string> CommunicatorInitHwids { get; set; }

        public virtual List<string> CommunicatorNotInitHwids { get; set; }

        public virtual List<string> LaunchEmulatorHwids { get; set; }

        public virtual List<string> NotLaunchedEmulatorHwids { get; set; }

        public virtual List<string> ShowLoginScreenHwids { get; set; }

        public virtual List<string> NotShownLoginScreenHwids { get; set; }

        public virtual List<string> LaunchGameHwids { get; set; }

        public virtual List<string> NotLaunchedGameHwids { get; set; }

        public virtual List<string> GoogleLoginSuccessHwids { get; set; }

        public virtual List<string> NotLoginToGoogleHwids { get; set; }

        public virtual List<string> GoogleSignupSuccessHwids { get; set; }

        public virtual List<string> NotSignupToGoogleHwids { get; set; }

        public virtual List<string> FailedInitOpenGlHwids { get; set; }

        public virtual List<FailedInstallInfo> FailedInstalls { get; set; }

        public virtual List<InstallReportSummary> Summary { get; set; }
    }

    /// <summary>
    /// One summary row: a Name, an integer Count, two optional percentages and a Description.
    /// </summary>
    public class InstallReportSummary
    {
        public virtual string Name { get; set; }

        public virtual int Count { get; set; }

        /// <summary>
        /// Percent and PercentToUacAccepted are nullable decimals, so a row can leave a percentage
        /// out as null instead of reporting 0.
        /// </summary>
        public virtual decimal? Percent { get; set; }

        public virtual decimal? PercentToUacAccepted { get; set; }

        public virtual string Description { get; set; }
    }

    /// <summary>
    /// One entry in InstallReport.Statuses: the time the status was recorded, a bare integer Status
    /// code and a text Description of it.
    /// </summary>
    public class InstallStatusInfo
    {
        public virtual System.DateTime Date { get; set; }
        public virtual int Status { get; set; }
        public virtual string Description { get; set; }
    }
}
