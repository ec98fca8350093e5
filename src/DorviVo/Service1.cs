/*
 * Keeps BelvoTo updated as a Windows service. A repeating check downloads the version manifest and
 * compares three versions: the running one, the one of the MSI cached in the temp folder, and the
 * server's. It then downloads, resumes or discards the cached MSI. Once a complete MSI is recorded
 * in version.json, it launches a temp copy of MsiRunner with the MSI path and user and statistics
 * details. It waits instead while MsiRunner runs, or while the player runs before its wait times
 * out. Install attempts back off using a count and minutes kept in updateconfig.dat, and another
 * timer sends an online heartbeat.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Timers;
using Common;
using Common.Objects;
using Common.StatisticsMessaging;
using Common.Utils;
using log4net;
using Microsoft.Win32;
using ServiceStack;
using ServiceStack.Text;

namespace DorviVo
{
    public class Service1 : ServiceBase
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Rooted at the ProfileUser app setting, so the hwid, install id and updateconfig.dat are
        /// read from that user's AppData\Local\BelvoTo folder.
        /// </summary>
        public static readonly string localAppDataPath = Path.Combine(System.Configuration.ConfigurationManager.AppSettings["ProfileUser"], @"AppData\Local\BelvoTo");
        /// <summary>
        /// Passed only to Statistics here; the MSI launch step builds its own Program Files path
        /// from the PROGRAMFILES environment variable.
        /// </summary>
        public static readonly string installPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles), "BelvoTo");

        public const string ProductName = "BelvoTo";
        public const string Platform = "Windows";
        private string downloadJsonUrl = string.Empty;
        private string versionRegistryPath = string.Empty;

        /// <summary>
        /// Working folder for the downloaded MSI, version.json and the copied MsiRunner files; its
        /// top-level files are wiped whenever the cached download is discarded.
        /// </summary>
        private readonly string tempFolder = Path.Combine(Path.GetTempPath(), ProductName);

        /// <summary>
        /// version.json in tempFolder holds the manifest of the MSI cached there, so its Version
        /// tells the next check what has already been downloaded.
        /// </summary>
        private string localVersionFile = string.Empty;
        private Statistics statistics;

        /// <summary>
        /// checkUpdateTimer drives all update work and updaterOnlineTimer sends a heartbeat; the
        /// two wait timers are created stopped and started only while a pending install is blocked.
        /// </summary>
        private Timer checkUpdateTimer;
        private Timer waitPlayerCloseTimer;
        private Timer updaterOnlineTimer;
        private Timer waitMsiCloseTimer;

        /// <summary>
        /// Set by DownloadNewVersion after a transfer finishes and cleared after the install
        /// attempt; when true, the install ignores the backoff and resets its counters.
        /// </summary>
        private bool forceUpdate;
        /// <summary>
        /// True when the MSI in tempFolder is complete and should be installed; set by
        /// DownloadNewVersion, cleared when the cache is discarded.
        /// </summary>
        private bool needUpdate;
        /// <summary>
        /// Set by the player wait timer; in the shown code it is never reset, so later checks may
        /// install even while the player runs.
        /// </summary>
        private bool isPlayerClosingTimeout;

        /// <summary>
        /// Minutes MsiRunner may keep running while an install is pending before all MsiRunner
        /// processes are killed.
        /// </summary>
        private int sendMsiRunnerCloseTimeMin;

        private Version currentVersion;

        /// <summary>
        /// Backoff clock kept in memory only: lastUpdateTry starts at service start, so after a
        /// restart the persisted Minutes count from then.
        /// </summary>
        private DateTime nextUpdateTry = DateTime.Now;
        private DateTime lastUpdateTry = DateTime.Now;

        /// <summary>
        /// Persisted backoff state; null when updateconfig.dat exists but can't be parsed.
        /// </summary>
        private UpdateConfig updateConfig;
        private string updateConfigFile = string.Empty;

        private IContainer components = null;

        public Service1()
        {
            ServiceStack.Text.JsConfig<Version>.DeSerializeFn = s => Version.TryParse(s, out var v) ? v : new Version("1.0.0.0");
            ServiceStack.Text.JsConfig<Version>.SerializeFn = s => s.ToString();

            ServiceStack.Text.JsConfig<CommunicatorExtension>.EmitCamelCaseNames = true;

            InitializeComponent();

            log4net.Config.XmlConfigurator.Configure();
            log.Info("Service configured");
        }

        protected override void OnStart(string[] args)
        {
            // Any exception here is only logged, and fields and timers assigned after the failing
            // step stay unset.
            try
            {
                log.Info("Service starting.");

                // The out argument of Version.TryParse overwrites this value and sets it to null
                // on failure, so the fallback below is what applies when the setting is missing or
                // invalid.
                currentVersion = new Version("1.0.0.0");

                if (!Version.TryParse(System.Configuration.ConfigurationManager.AppSettings["Version"], out currentVersion))
                {
                    log.Error("Can't read Version from config file. Use v. 0.0.1.0");
                    currentVersion = new Version("0.0.1.0");
                }

                var currentVersionString = currentVersion.ToString();
                log.Info($"--------------- Updater started v. {currentVersionString} ---------------");

                var hwid = Utility.GetHwid(localAppDataPath);
                var installId = Utility.GetInstallId(localAppDataPath);

                // log4net global properties are attached to every logging event, so layouts can
                // tag each line with these ids, the version and the platform.
                GlobalContext.Properties["emulatorId"] = hwid;
                GlobalContext.Properties["installationId"] = installId;
                GlobalContext.Properties["version"] = currentVersionString;
                GlobalContext.Properties["platform"] = Platform;

                var statUrl = System.Configuration.ConfigurationManager.AppSettings["StatisticsUrl"];
                // Statistics later supplies the URL, hwid, MAC, IP and install id passed to
                // MsiRunner.
                statistics = new Statistics(statUrl, currentVersionString, Platform, "Updater", hwid, installId, installPath);
                log.InfoFormat("HWID: {0}", statistics?.Hwid);

                localVersionFile = Path.Combine(tempFolder, "version.json");
                updateConfigFile = Path.Combine(localAppDataPath, "updateconfig.dat");

                // Read once here; UpdateToNewVersion changes this object and rewrites the file on
                // each install attempt.
                updateConfig = ReadUpdateConfig(updateConfigFile);

                downloadJsonUrl = System.Configuration.ConfigurationManager.AppSettings["DownloadJSONURL"];

                // Each setting falls back to a default when missing or not a number: 900 seconds
                // between checks, 180 minutes for the player, 15 minutes between heartbeats and 20
                // minutes for MsiRunner.
                if (!double.TryParse(System.Configuration.ConfigurationManager.AppSettings["ScheduleTimeSec"], out var checkingForUpdateTime))
                {
                    checkingForUpdateTime = 900;
                    log.Error($"Can't read 'ScheduleTimeSec' value from config file. Use default value: {checkingForUpdateTime} seconds.");
                }

                if (!double.TryParse(System.Configuration.ConfigurationManager.AppSettings["WaitPlayerCloseTimeMin"], out var waitPlayerMinutes))
                {
                    waitPlayerMinutes = 180;
                    log.Error($"Can't read 'WaitPlayerCloseTimeMin' value from config file. Use default value: {waitPlayerMinutes} minutes.");
                }

                if (!double.TryParse(System.Configuration.ConfigurationManager.AppSettings["SendUpdaterOnlineTimeMin"], out var sendUpdaterOnlineTimeMin))
                {
                    sendUpdaterOnlineTimeMin = 15;
                    log.Error($"Can't read 'SendUpdaterOnlineTimeMin' value from config file. Use default value: {sendUpdaterOnlineTimeMin} minutes.");
                }

                if (!int.TryParse(System.Configuration.ConfigurationManager.AppSettings["SendMSIRunnerCloseTimeMin"], out sendMsiRunnerCloseTimeMin))
                {
                    sendMsiRunnerCloseTimeMin = 20;
                    log.Error($"Can't read 'SendMSIRunnerCloseTimeMin' value from config file. Use default value: {sendMsiRunnerCloseTimeMin} minutes.");
                }

                // Timer intervals are in milliseconds, so the default 900 seconds becomes 900,000
                // ms.
                checkUpdateTimer = new Timer(checkingForUpdateTime * 1000);
                checkUpdateTimer.Elapsed += CheckUpdateTimer_Elapsed;
                checkUpdateTimer.Start();

                // Left stopped until StartTimeoutPlayerClose needs it; the default 180 minutes
                // becomes 10,800,000 ms.
                waitPlayerCloseTimer = new Timer(waitPlayerMinutes * 60000);
                waitPlayerCloseTimer.Elapsed += WaitPlayerCloseTimer_Elapsed;

                updaterOnlineTimer = new Timer(sendUpdaterOnlineTimeMin * 60000);
                updaterOnlineTimer.Elapsed += UpdaterOnlineTimer_Elapsed;
                updaterOnlineTimer.Start();

                // Left stopped until a pending install finds MsiRunner already running.
                waitMsiCloseTimer = new Timer(sendMsiRunnerCloseTimeMin * 60000);
                waitMsiCloseTimer.Elapsed += WaitMsiRunnerCloseTimer_Elapsed;
            }
            catch (Exception ex)
            {
                log.Error("Error during starting service.", ex);
            }
        }

        private void UpdaterOnlineTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Reports the UpdaterRunning status once per interval; does nothing if statistics was
            // never created.
            statistics?.ActionLog(Status.UpdaterRunning);
        }

        private void WaitMsiRunnerCloseTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first makes this a one-shot timeout; a new one starts only when a later
            // check finds MsiRunner running again.
            waitMsiCloseTimer.Stop();
            log.Info("Timeout to waiting of MsiRunner closing was reached.");
            KillAllMsiRunnerProcess();
        }

        private void WaitPlayerCloseTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer keeps running after this, so the flag is simply set again at each
            // interval.
            isPlayerClosingTimeout = true;
            log.Info("Timeout to waiting of Player closing was reached.");
        }

        private void CheckUpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping for the whole check keeps checks from overlapping even if a download
            // outlasts the interval, and the next interval counts from the end of this one; the
            // restart at the bottom runs even after an exception.
            checkUpdateTimer.Stop();

            try
            {
                // The predicate requires both MSI URLs and a Version; the null check below ends
                // the tick without action when no usable manifest comes back.
                var updateData = new JsonProvider(downloadJsonUrl).TryDownload().TryParse<UpdateData>(r => !string.IsNullOrEmpty(r.DownloadUrl)
                                                                                                           && !string.IsNullOrEmpty(r.DownloadUrlx86)
                                                                                                           && r.Version != null);
                if (updateData != null)
                {
                    log.Info($"Checking for updates. Current version: {currentVersion}");

                    // Version of the MSI already cached in tempFolder, or null when version.json
                    // is absent or unreadable.
                    var localVersion = GetLocalVersion(localVersionFile);
                  
                    if (updateData.Version != null)
                    {
                        var serverVersion = updateData.Version;
                        // 32-bit Windows gets the x86 MSI.
                        var url = Environment.Is64BitOperatingSystem ? updateData.DownloadUrl : updateData.DownloadUrlx86;
                        // The random q value makes each request URL distinct, so HTTP caches don't
                        // return an older copy; the file name below comes from url, without the
                        // query.
                        var sourceUri = $"{url}?q={new Random().Next()}";

                        if (string.IsNullOrEmpty(url))
                        {
                            throw new Exception("MSI's url is empty. Update data url: " + downloadJsonUrl);
                        }

                        var uri = new Uri(url);
                        // The last path segment becomes the local file name; a URL whose path ends
                        // in /files/Setup.msi gives Setup.msi.
                        var msiName = uri.Segments[uri.Segments.Length - 1];

                        var destinationPath = Path.Combine(tempFolder, msiName);

                        log.Info($"Server version: {updateData.Version}");
                        log.Debug("json " + updateData.ToJson());

                        // With running version 1.0: no cache, or a cache at or below 1.0, is
                        // discarded, and a fresh download follows only if the server is newer.
                        // Cache 1.1 with server 1.1 resumes the partial file. Cache 1.1 with
                        // server 1.2 is discarded and downloaded fresh. Cache 1.3 with server 1.2
                        // is discarded without downloading.
                        if (localVersion == null || currentVersion >= localVersion)
                        {
                            DeleteFilesInDirectory(tempFolder, true);
                            // needUpdate is cleared only here and in the localVersion >
                            // serverVersion branch; in the other download branches it keeps its
                            // earlier value unless the download sets it.
                            needUpdate = false;

                            if (currentVersion < serverVersion)
                            {
                                log.Debug("currentVersion < serverVersion");
                                TryDownloadNewVersion(sourceUri, destinationPath, false);
                            }
                        }
                        else if (currentVersion < localVersion)
                        {
                            log.Debug("currentVersion < tempVersion");
                            if (localVersion == serverVersion)
                            {
                                log.Debug("tempVersion == serverVersion");
                                // resume = true continues from the length of the file already on
                                // disk.
                                TryDownloadNewVersion(sourceUri, destinationPath, true);
                            }
                            else if (localVersion < serverVersion)
                            {
                                log.Debug("tempVersion < serverVersion");
                                // This also removes version.json, so the cache record is gone
                                // before the fresh download starts.
                                DeleteFilesInDirectory(tempFolder, true);
                                TryDownloadNewVersion(sourceUri, destinationPath, false);
                            }
                            else if (localVersion > serverVersion)
                            {
                                log.Debug("tempVersion > serverVersion");
                                needUpdate = false;
                                DeleteFilesInDirectory(tempFolder, true);
                            }
                        }

                        log.Debug($"Need update = {needUpdate}");
                        if (needUpdate)
                        {
                            // Records the manifest of the completed MSI, so the next check takes
                            // the resume branch and finds the file already at full size.
                            UpdateFileTempVersion(localVersionFile, updateData.ToJson());

                            // A running MsiRunner blocks the install, and its timeout later kills
                            // it. Otherwise the install goes ahead when the player isn't running
                            // or its wait has timed out. If neither holds, the player wait is
                            // started.
                            if (IsMsiRunnerRunning())
                            {
                                log.Debug("MsiRunner is running, wait for MsiRunner exit");
                                if (!waitMsiCloseTimer.Enabled)
                                {
                                    StartTimeoutMsiRunnerClose();
                                }
                            }
                            else if (!Utility.IsPlayerRunning() || isPlayerClosingTimeout)
                            {
                                log.Debug("Updating to new version");
                                UpdateToNewVersion(destinationPath, forceUpdate, updateConfig);
                                // Cleared whether or not anything was launched, so only the first
                                // attempt after a finished download bypasses the backoff.
                                forceUpdate = false;
                            } 
                            else
                            {
                                log.Debug($"Player is running = {Utility.IsPlayerRunning()} , timeout={isPlayerClosingTimeout}");
                                // Starts the player wait once; later checks don't restart it while
                                // it stays enabled.
                                StartTimeoutPlayerClose();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Exception during update checking." + Environment.NewLine + "Version url: '" + downloadJsonUrl + "'", ex);
            }

            checkUpdateTimer.Start();
        }

        protected override void OnStop()
        {
            log.Info("Service stopping");

            // Stopping a timer doesn't interrupt a handler already running, such as an ongoing
            // download.
            checkUpdateTimer.Stop();
            checkUpdateTimer = null;

            waitPlayerCloseTimer.Stop();
            waitPlayerCloseTimer = null;

            updaterOnlineTimer.Stop();
            updaterOnlineTimer = null;

            waitMsiCloseTimer.Stop();
            waitMsiCloseTimer = null;
        }

        /// <summary>
        /// Returns the Version from a cached version.json; an unreadable file is deleted so later
        /// checks treat the cache as unrecorded.
        /// </summary>
        private Version GetLocalVersion(string file)
        {
            UpdateData updateData = null;

            try
            {
                updateData = File.Exists(file) ? JsonSerializer.DeserializeFromString<UpdateData>(File.ReadAllText(file)) : null;
            }
            catch (Exception ex)
            {
                log.Error($"Error during parsing '{file}'.", ex);
                try
                {
                    File.Delete(file);
                }
                catch (Exception e)
                {
                    log.Error($"Can't delete file '{file}'.", e);
                }
            }

            return updateData?.Version;
        }

        private void TryDownloadNewVersion(string sourceUrl, string destinationPath, bool resume)
        {
            // A failed space check counts as enough space, so only a measured shortfall blocks the
            // download.
            if (!IsFreeSpaceMeetRequirements(sourceUrl))
            {
                log.Warn("Not enough free space, skip updating.");
                return;
            }

            DownloadNewVersion(sourceUrl, destinationPath, resume);
        }

        private bool IsFreeSpaceMeetRequirements(string msiUrl)
        {
            string systemDrive;
            long availableFreeSpace;
            long msiSize;
            long requiredFreeSpace;

            try
            {
                systemDrive = Environment.GetEnvironmentVariable("SystemDrive");
            }
            catch (Exception e)
            {
                log.Warn("Fail to get information about the system drive.", e);
                return true;
            }

            try
            {
                // A null SystemDrive gives DriveInfo an empty name, which throws and lands in the
                // catch below.
                availableFreeSpace = new DriveInfo(systemDrive ?? string.Empty).AvailableFreeSpace;
                msiSize = GetFileSize(msiUrl);
            }
            catch (Exception e)
            {
                log.Warn("Failed to check of available free space.", e);
                return true;
            }

            // Requires the MSI size plus 2.1 times it, about 3.1 times in total: a
            // 100,000,000-byte MSI needs roughly 310,000,000 bytes free, strictly more than that
            // to pass.
            requiredFreeSpace = msiSize + (long)(msiSize * 2.1f);
            log.Info($"Available free space on drive '{systemDrive}': {availableFreeSpace} bytes. Required free space: {requiredFreeSpace} bytes.");
            return availableFreeSpace > requiredFreeSpace;
        }

        /// <summary>
        /// Downloads the version JSON with a cache-busting query and parses it as UpdateData; any
        /// failure, including an empty body, is logged with the received text and yields null.
        /// </summary>
        private UpdateData GetServerVersion(string versionUrl)
        {
            var json = string.Empty;
            UpdateData updateData = null;

            try
            {
                using (WebClient client = new WebClient())
                {
                    var url = $"{versionUrl}?q={new Random().Next()}";
                    json = client.DownloadString(url);

                    if (string.IsNullOrEmpty(json))
                    {
                        throw new Exception("Version json data is null. '" + url + "'.");
                    }

                    updateData = JsonSerializer.DeserializeFromString<UpdateData>(json);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error during getting server version's data from '" + versionUrl + "'." + Environment.NewLine + "Version json: " + json, ex);
            }

            return updateData;
        }

        private void StartTimeoutPlayerClose()
        {
            // Started only while the player is running and the timer isn't already counting, so
            // the timeout measures from the first blocked attempt.
            if (Utility.IsPlayerRunning() && !waitPlayerCloseTimer.Enabled)
            {
                waitPlayerCloseTimer.Start();
                log.Info("Timeout to waiting of Player closing was started.");
            }
        }

        private void StartTimeoutMsiRunnerClose()
        {
            // The only caller checks Enabled first, so the timeout runs from the first check that
            // found MsiRunner blocking.
            waitMsiCloseTimer.Start();
            log.Info("Timeout to waiting of MsiRunner closing was started.");
        }

        private void UpdateFileTempVersion(string filePath, string text)
        {
            try
            {
                // File.Create replaces any earlier version.json; WriteThrough asks the OS to write
                // through its cache to disk.
                using (FileStream fileStream = File.Create(filePath, 4096, FileOptions.WriteThrough))
                {
                    fileStream.Write(text);
                }
            }
            catch (Exception e)
            {
                log.Error($"Can't write version data to '{filePath}'", e);
            }
        }

        private void DownloadNewVersion(string sourceUrl, string destinationPath, bool resume)
        {
            log.Info("Starting of downloading new version of product.");

            int bufferSize = 1048576; // 1Mb
            long fromPos = 0;

            try
            {
                Directory.CreateDirectory(tempFolder);
                log.Debug("Downloading to: '" + tempFolder + "'");

                // With resume, the partial file's length becomes the start offset; without it, any
                // earlier file is removed so the download starts from zero.
                if (File.Exists(destinationPath))
                {
                    if (resume)
                    {
                        fromPos = new FileInfo(destinationPath).Length;
                    }
                    else
                    {
                        File.Delete(destinationPath);
                    }
                }

                long fileLength = GetFileSize(sourceUrl);

                // A cached file already at the server's Content-Length counts as complete:
                // needUpdate is set but forceUpdate is not, so the install stays under backoff.
                if (fromPos == fileLength)
                {
                    log.Debug("Downloading file same size as on server.");
                    needUpdate = true;
                    return;
                }

                // Append continues the partial file; FileShare.ReadWrite lets other processes open
                // it during the transfer.
                using (FileStream outputStream = new FileStream(destinationPath, fromPos > 0 ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(sourceUrl);
                    // Requests bytes from fromPos to the end; with 300 of 1000 bytes on disk it
                    // asks for byte 300 onward, and counting starts at 300.
                    req.AddRange((int)fromPos);

                    long bytesCount = fromPos;
                    using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
                    {
                        using (Stream networkStream = response.GetResponseStream())
                        {
                            int bytesRead;
                            byte[] buffer = new byte[bufferSize];

                            DateTime time = DateTime.Now;

                            while ((bytesRead = networkStream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                bytesCount += bytesRead;
                                outputStream.Write(buffer, 0, bytesRead);
                                // Progress is logged at most once a minute; 250 of 1000 bytes logs
                                // 25%.
                                if ((DateTime.Now - time).TotalSeconds > 60)
                                {
                                    string procent = fileLength > 0 ? System.Math.Truncate(bytesCount / (double)(fileLength) * 100).ToString() : "?";
                                    time = DateTime.Now;
                                    log.Debug($"Downloading: {procent}% {bytesCount} bytes");
                                }
                            }
                            log.Debug($"Download finished. {bytesCount} bytes downloaded");
                        }
                    }
                }

                // Reached only after the stream ends without an exception; the catches below leave
                // both flags as they were.
                needUpdate = true;
                forceUpdate = true;
            }
            catch (WebException ex)
            {
                log.Warn(ex);
            }
            catch (IOException ex)
            {
                log.Warn(ex);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void UpdateToNewVersion(string msiPath, bool forceUpdate, UpdateConfig config)
        {
            // Needs a path to an existing MSI; a null config is replaced by a zeroed one for this
            // call, without reassigning the updateConfig field.
            if (string.IsNullOrEmpty(msiPath))
            {
                log.Error("Can't start update because path to MSI file is NULL!");
                return;
            }

            if (!File.Exists(msiPath))
            {
                log.Error($"MSI file doesn't exists '{msiPath}'.");
                return;
            }

            if (config == null)
            {
                log.Error("Configuration data of updater is NULL. Creating new one.");
                config = new UpdateConfig()
                         {
                             Count = 0,
                             Minutes = 0,
                         };
            }

            // A forced install, right after a fresh download, resets the backoff; otherwise the
            // next allowed time is the last attempt plus the stored Minutes.
            if (forceUpdate)
            {
                config.Count = 0;
                config.Minutes = 0;
            }
            else
            {
                nextUpdateTry = lastUpdateTry.AddMinutes(config.Minutes);
                log.Debug($"Next update should be {nextUpdateTry}. Was added {config.Minutes} from previous update time");
            }

            // With the last attempt at 10:00 and Minutes 8, any check before 10:08 returns here.
            if (DateTime.Now < nextUpdateTry && !forceUpdate)
            {
                log.Debug($"Current time {DateTime.Now} less than {nextUpdateTry}, skipping update");
                return;
            }

            try
            {
                log.Info($"Start updating.");
                // The attempt is counted and saved before launching, so a failed launch still
                // advances the backoff: Count 1 gives Minutes 2, Count 2 gives 8.
                lastUpdateTry = DateTime.Now;
                config.Count++;
                config.Minutes = NextTimeForUpdateTry(config.Count);
                WriteUpdateConfig(updateConfigFile, config);

                // The Program Files folder comes from the service process's PROGRAMFILES
                // environment variable.
                var programFilesDir = Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES"), ProductName);
                // MsiRunner and the libraries it loads; all must exist in the install folder, or
                // nothing is copied or launched.
                var programFiles = new[]
                                   {
                                       "MsiRunner.exe",
                                       "MsiRunner.exe.config",
                                       "log4net.dll",
                                       "ServiceStack.Client.dll",
                                       "ServiceStack.Interfaces.dll",
                                       "ServiceStack.Text.dll",
                                       "Newtonsoft.Json.dll",
                                       "log4net-loggly.dll",
                                   };

                var msiRunnerPath = Path.Combine(tempFolder, "MsiRunner.exe");
                if (programFiles.All(x => File.Exists(Path.Combine(programFilesDir, x))))
                {
                    foreach (var file in programFiles)
                    {
                        // Copies overwrite earlier ones, and MsiRunner is then started from
                        // tempFolder rather than from the install folder.
                        File.Copy(Path.Combine(programFilesDir, file), Path.Combine(tempFolder, file), true);
                    }

                    // playstore.json in the user's BelvoTo folder must exist and parse; otherwise
                    // the exception is caught below and nothing is launched.
                    var playStoreData = JsonSerializer.DeserializeFromString<PlayStoreData>(File.ReadAllText(
                       Path.Combine(ConfigurationManager.AppSettings["ProfileUser"], @"AppData\Local\BelvoTo\playstore.json")));

                    // Eleven positional arguments in a fixed order: MSI path, install log path,
                    // ProfileUser, DesktopUser, statistics URL, hwid, MAC, IP, install id, UserSid
                    // and the Playstore source URL. Each is escaped and quoted, and a null becomes
                    // an empty quoted string.
                    var msiRunnerParams = string.Join(" ", new[]
                                          {
                                              msiPath, Path.Combine(ConfigurationManager.AppSettings["ProfileUser"], @"AppData\Local\BelvoTo\logs\UpdaterServiceInstall.log"), ConfigurationManager.AppSettings["ProfileUser"],
                                              ConfigurationManager.AppSettings["DesktopUser"], statistics?.StatisticsUrl,
                                              statistics?.Hwid, statistics?.MacAddress, statistics?.IpAddress,
                                              statistics?.InstallId, ConfigurationManager.AppSettings["UserSid"], playStoreData.SourceUrl,
                                          }.Select(x => $"\"{EscapeArgument(x)}\""));

                    log.Info("Starting MsiRunner with arguments:");
                    log.Info(msiRunnerPath + " " + msiRunnerParams);

                    using (Process proc = new Process())
                    {
                        proc.StartInfo.FileName = msiRunnerPath;
                        proc.StartInfo.Arguments = msiRunnerParams;
                        proc.StartInfo.CreateNoWindow = true;
                        proc.StartInfo.UseShellExecute = false;
                        proc.StartInfo.RedirectStandardOutput = false;
                        proc.StartInfo.RedirectStandardError = false;

                        if (Environment.OSVersion.Version.Major >= 6)
                        {
                            proc.StartInfo.Verb = "runas";
                        }

                        // The service doesn't wait for the process; later checks see it through
                        // IsMsiRunnerRunning, and disposing proc only releases its handle.
                        proc.Start();
                    }

                    log.Info("MsiRunner is run.");
                }
                else
                {
                    var fileNotFoundError = "Some of these files not found: " + string.Join(", ", programFiles.Select(x => Path.Combine(programFilesDir, x))) +
                                            ". MsiRunner won't be run.";
                    log.Error(fileNotFoundError);
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to start updating of new version.", ex);
            }
        }

        // The value inside a quoted argument of a command line: each quote, and the backslashes before it or before the closing quote, escaped.
        private static string EscapeArgument(string value)
        {
            // A backslash and quote, as in a\"b, becomes a\\\"b; a trailing backslash, as in
            // C:\dir\, is doubled to C:\dir\\ so the closing quote the caller adds stays a quote.
            return Regex.Replace(Regex.Replace(value ?? string.Empty, @"(\\*)""", @"$1$1\"""), @"(\\+)\z", "$1$1");
        }

        /// <summary>
        /// Returns the Content-Length from a HEAD request; a missing header or a network error
        /// throws, and both callers catch it.
        /// </summary>
        private long GetFileSize(string urlPath)
        {
            var webRequest = WebRequest.Create(urlPath);
            webRequest.Method = "HEAD";

            using (var webResponse = webRequest.GetResponse())
            {
                return long.Parse(webResponse.Headers.Get("Content-Length"));
            }
        }

        private bool IsMsiRunnerRunning()
        {
            return GetMsiRunnerProcess().Length != 0;
        }

        private Process[] GetMsiRunnerProcess()
        {
            // Matches by process name only, so any process named MsiRunner counts, wherever it
            // runs from.
            return Process.GetProcessesByName("MsiRunner");
        }

        private void KillAllMsiRunnerProcess()
        {
            // Each process is killed separately; a failure is logged and the rest are still tried.
            foreach (var p in GetMsiRunnerProcess())
            {
                try
                {
                    p.Kill();
                    log.Info($"Process: '{p.ProcessName}': {p.Id} killed successfully.");
                }
                catch (Exception e)
                {
                    log.Error("Exception during closing process.", e);
                }
            }
        }


        private void DeleteFilesInDirectory(string directory, bool closeProcesses)
        {
            // MsiRunner is killed first so its running copy in the folder isn't locked during
            // deletion.
            if (closeProcesses)
            {
                KillAllMsiRunnerProcess();
            }

            if (Directory.Exists(directory))
            {
                log.Debug($"Deleting files from: '{directory}'");
                // Only top-level files are removed; subfolders stay, and a locked file is logged
                // and left in place.
                foreach (FileInfo file in new DirectoryInfo(directory).GetFiles())
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (IOException e)
                    {
                        log.Warn($"File '{file.FullName}' is locked by another process.", e);
                    }
                    catch (Exception e)
                    {
                        log.Warn(e);
                    }
                }
            }
        }

        [Obsolete]
        private string GetVersionFromRegistry()
        {
            // Reads DisplayVersion from the HKLM subkey in versionRegistryPath; a missing key or
            // value gives an empty string.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(versionRegistryPath);

            if (rk != null)
            {
                string value = (string)rk.GetValue("DisplayVersion");

                if (value == null)
                {
                    value = string.Empty;
                }

                rk.Close();

                return value;
            }

            return string.Empty;
        }

        //Check running processes for the current directory
        private void CloseProcessesByName(string[] processesName)
        {
            string currentDir = Environment.CurrentDirectory;

            foreach (var processName in processesName)
            {
                // get the list of all processes by that name
                Process[] allProcesses = Process.GetProcessesByName(processName);

                // now put all the processes of this name into a loop
                foreach (Process process in allProcesses)
                {
                    // find the process that has its main module running in the current directory
                    var fileName = process.MainModule.FileName;
                    // Case-insensitive prefix match of the executable path against the current
                    // directory.
                    if (fileName.StartsWith(currentDir, StringComparison.InvariantCultureIgnoreCase))
                    {
                        process.Kill();
                        process.Close();
                        log.DebugFormat("Close process: '{0}'", fileName);
                    }
                }
            }
        }

        /// <summary>
        /// A missing file yields a zeroed config that is also written out; a file that can't be
        /// parsed yields null and is left on disk unchanged.
        /// </summary>
        private UpdateConfig ReadUpdateConfig(string filePath)
        {
            UpdateConfig config = null;

            if (File.Exists(filePath))
            {
                try
                {
                    config = JsonSerializer.DeserializeFromString<UpdateConfig>(File.ReadAllText(filePath));
                }
                catch (Exception e)
                {
                    log.Error("Can't read configuration file for updater.", e);
                }
            }
            else
            {
                config = new UpdateConfig()
                         {
                             Count = 0,
                             Minutes = 0,
                         };

                WriteUpdateConfig(filePath, config);
            }

            return config;
        }

        private void WriteUpdateConfig(string filePath, UpdateConfig config)
        {
            try
            {
                // Failures are only logged, leaving the in-memory config ahead of the file.
                File.WriteAllText(filePath, JsonSerializer.SerializeToString(config));
            }
            catch (Exception e)
            {
                log.Error("Can't write configuration file for updater.", e);
            }
        }

        private double NextTimeForUpdateTry(int count)
        {
            // Backoff minutes grow as count times 2 to the count: 1 gives 2, 2 gives 8, 3 gives
            // 24, 4 gives 64, 5 gives 160, 6 gives 384, and 7 gives 896, capped at 720.
            var nextTry = count * Math.Pow(2, count);

            if (nextTry > 720) //12 hours
            {
                nextTry = 720;
            }

            return nextTry;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "DorviVo";
        }

        #endregion
    }

    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main()
        {
            // Hands the service to the Service Control Manager; Run blocks until the service
            // stops.
            ServiceBase.Run(new ServiceBase[] { new Service1() });
        }
    }
}
