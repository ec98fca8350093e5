/*
 * Posts statistics events to the service at Url through a ServiceStack JsonServiceClient, creating
 * and disposing one client per call. Each Send method copies its message onto a request DTO and
 * posts it. On failure it logs a warning and returns false instead of throwing, so callers only
 * ever see a bool. SendFile works differently: it starts a foreground thread that retries the
 * upload on network errors for up to five minutes and returns true at once, before the upload has
 * run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using log4net;
using ServiceStatistics.ServiceModel;
using ServiceStack;

namespace Common.StatisticsMessaging
{
    public class StatisticsQueue : StatisticsMessagingQueue
    {
        public override string Name => "StatisticsQueue";

        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Posts an ActionRequest. The status UpdaterRunning is not logged before sending, and if
        /// its post throws it still counts as success, so that status never reaches the log.
        /// </summary>
        public override bool SendAction(ActionMessage message)
        {
            // When message is null, message?.Status is null, which is not UpdaterRunning, so a
            // null message is still logged.
            if (message?.Status != Status.UpdaterRunning)
            {
                log.Info($"Sending status '{(int?) message?.Status}' to {Url}.");
            }
            try
            {
                using (var client = new JsonServiceClient(Url))
                {
                    // Turning off Expect100Continue makes the POST send its body at once instead
                    // of first waiting for the server's "100 Continue" reply.
                    client.RequestFilter += req => req.ServicePoint.Expect100Continue = false;

                    // The initializer reads message.Date without ?., so a null message throws
                    // here. The call then ends in the catch block, logs a warning and returns
                    // false.
                    client.Post(new ActionRequest
                    {
                        InstId = message?.InstallId,
                        Hwid = message?.Hwid,
                        InstallDate = message.Date,
                        IpAddressLocal = message?.IpAddressLocal,
                        MACAddress = message?.MacAddress,
                        Status = (int) message?.Status,
                        Virtualization = message?.Virtualization,
                        Platform = message?.Platform,
                        SourceUrl = message?.SourceUrl,
                        Version = message?.Version,
                        EmulatorType = message?.EmulatorType,
                        ApkPackageName = message?.ApkPackageName,
                        GoogleAnalyticsId = message?.GoogleAnalyticsId
                    });
                }

                return true;
            }
            catch (Exception ex)
            {
                if (message?.Status == Status.UpdaterRunning)
                    return true;
                log.Warn($"Can't send ActionLog status: '{(int?) message?.Status}' to statistics [{Url}]. {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Posts an InstallAppRequest. Iid is always sent as an empty string, and Virtualization
        /// becomes false when the message or its value is null.
        /// </summary>
        public override bool SendInstallApp(InstallAppMessage message)
        {
            try
            {
                using (var client = new JsonServiceClient(Url))
                {
                    client.RequestFilter += req => req.ServicePoint.Expect100Continue = false;

                    // ReferrerUrl falls back to a fixed statistics address when SourceUrl is null
                    // or empty, so the request always carries a referrer.
                    client.Post(new InstallAppRequest
                    {
                        Iid = string.Empty,
                        InstId = message?.InstallId,
                        Hwid = message?.Hwid,
                        MACAddress = message?.MacAddress,
                        GameTitle = message?.GameTitle,
                        InstallDate = message.Date,
                        IpAddressLocal = message?.IpAddressLocal,
                        ReferrerUrl = string.IsNullOrEmpty(message?.SourceUrl)
                            ? "http://statistics.example/api/enext"
                            : message?.SourceUrl,
                        Virtualization = message?.Virtualization ?? false,
                        Platform = message?.Platform,
                        ComVer = message?.Version,
                        EmulatorType = message?.EmulatorType,
                        ApkPackageName = message?.ApkPackageName
                    });
                }
                return true;
            }
            catch (Exception ex)
            {
                log.Warn("Can't send InstallApp '" + message?.GameTitle + "' to statistics [" + Url + "] " +
                         ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Unlike the other senders, this one reads message with no null checks, so a null message
        /// throws inside the try and the method returns false. Its return true comes after the try
        /// block and is reached only when the post succeeded.
        /// </summary>
        public override bool SendActivity(ActivityMessage message)
        {
            try
            {
                using (var client = new JsonServiceClient(Url))
                {
                    client.RequestFilter += req => req.ServicePoint.Expect100Continue = false;

                    client.Post(new ActivityAddRequest
                    {
                        GameTitle = message.GameTitle,
                        ApkPackageName = message.ApkPackageName,
                        Start = message.DateStart,
                        Stop = message.DateStop,
                        Type = message.Type,
                        Hwid = message.Hwid,
                        InstId = message.InstallId,
                        IpAddress = message.IpAddressLocal,
                        MACAddress = message.MacAddress,
                        SourceUrl = message.SourceUrl,
                        Platform = message.Platform,
                        ComVer = message.Version,
                        EmulatorType = message.EmulatorType
                    });
                }
            }
            catch (Exception ex)
            {
                log.Warn("Error during sending data to: '" + Url + "'. " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The log line before sending includes the exception's text. Source comes from the queue,
        /// not from the message. message?.Exception.ToString() throws when Exception is null, which
        /// leads to the catch block and a false return.
        /// </summary>
        public override bool SendException(ExceptionMessage message)
        {
            log.Info($"Sending exception '{message?.Exception}' to {Url}.");
            try
            {
                using (var client = new JsonServiceClient(Url))
                {
                    client.RequestFilter += req => req.ServicePoint.Expect100Continue = false;

                    client.Post(new ExceptionRequest
                    {
                        InstId = message?.InstallId,
                        Hwid = message?.Hwid,
                        MACAddress = message?.MacAddress,
                        IpAddressLocal = message?.IpAddressLocal,
                        Date = message.Date,
                        Version = message?.Version,
                        Source = Source,
                        Exception = message?.Exception.ToString(),
                        Platform = message?.Platform,
                        EmulatorType = message?.EmulatorType,
                        ApkPackageName = message?.ApkPackageName
                    });
                }

                return true;
            }
            catch (Exception ex)
            {
                log.Warn("Can't send exception to statistics [" + Url + "]. Exception: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Runs the upload on a new thread and returns true right away, so the result does not say
        /// whether the upload worked. Because IsBackground is false, the thread keeps the process
        /// alive until its retries end.
        /// </summary>
        public override bool SendFile(FileMessage message)
        {
            var thread = new Thread(() =>
            {
                var needSend = true;
                var st = Stopwatch.StartNew();
                // A WebException counts as transient: the loop waits 1 s and retries while less
                // than 300000 ms (5 minutes) have passed since the first attempt. The check comes
                // after the sleep. A failure at 298.5 s sleeps until 299.5 s and tries again,
                // while a failure at 299 s reaches 300 s and stops. Any other exception stops
                // retrying at once.
                while (needSend)
                {
                    try
                    {
                        SendFileInternal(message);
                        
                        needSend = false;
                    }
                    catch (WebException ex)
                    {
                        log.Warn($"Can't send file '{message?.FilePath}' to server. status={ex.Status} message={ex.Message}");
                        Thread.Sleep(1000);
                        needSend = st.ElapsedMilliseconds < 300000;
                    }
                    catch (Exception ex)
                    {
                        log.Error("Critical error during sending file '" + message?.FilePath + "' to server.", ex);
                        needSend = false;
                    }
                }
                st.Stop();
            })
            {IsBackground = false};
            thread.Start();

            return true;
        }

        /// <summary>
        /// Picks the request DTO by FileType and posts the file together with it under the name
        /// "upload". A FileType outside the three handled values posts nothing and still returns
        /// true. Exceptions are not caught here, which lets SendFile's loop decide whether to
        /// retry.
        /// </summary>
        public bool SendFileInternal(FileMessage message)
        {
            using (var client = new JsonServiceClient(Url))
            {
                if (message.FileType == UploadFileType.MsiLog)
                {
                    client.PostFileWithRequest<MsiLogUploadRequest>(new FileInfo(message.FilePath), new MsiLogUploadRequest
                    {
                        Hwid = message.Hwid,
                        InstallId = message.InstallId
                    }, "upload");
                }
                else if (message.FileType == UploadFileType.DotNetLog)
                {
                    client.PostFileWithRequest<NetLogUploadRequest>(new FileInfo(message.FilePath), new NetLogUploadRequest
                    {
                        Hwid = message.Hwid,
                        InstallId = message.InstallId
                    }, "upload");
                }
                else if (message.FileType == UploadFileType.ArtifactsLog)
                {
                    client.PostFileWithRequest<ArtifactsLogUploadRequest>(new FileInfo(message.FilePath), new ArtifactsLogUploadRequest
                    {
                        Hwid = message.Hwid,
                        InstallId = message.InstallId
                    }, "upload");
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the hardware and environment fields onto a SysInfoRequest. The string
        /// VirtualizationData is sent as Virtualization, and the message's bool? Virtualization,
        /// SourceUrl, Platform and GoogleAnalyticsId are not sent. A null message throws on
        /// message.Hwid inside the try and returns false.
        /// </summary>
        public override bool SendSysInfo(SysInfoMessage message)
        {
            try
            {
                using (var client = new JsonServiceClient(Url))
                {
                    client.RequestFilter += req => req.ServicePoint.Expect100Continue = false;

                    client.Post(new SysInfoRequest
                    {
                        Hwid = message.Hwid,
                        MACAddress = message.MacAddress,
                        IpAddressLocal = message.IpAddressLocal,
                        Version = message.Version,
                        Date = message.Date,
                        CPU = message.Cpu,
                        CPUUsage = message.CpuUsage,
                        OS = message.Os,
                        OSArchitecture = message.OsArchitecture,
                        RAM = message.Ram,
                        RAMFree = message.RamFree,
                        HDDFreeSpace = message.HddFreeSpace,
                        DotNetVersions = message.DotNetVersions,
                        GPU = message.Gpu,
                        InstId = message.InstallId,
                        Haxm = message.Haxm,
                        Virtualization = message.VirtualizationData,
                        Bandwidth = message.Bandwidth,
                        EmulatorType = message.EmulatorType,
                        OpenGLVersion = message.OpenGLVersion,
                        OpenGLVendor = message.OpenGLVendor,
                        OpenGLRenderer = message.OpenGLRendered,
                        OpenGLExtensions = message.OpenGLExtensions
                    });
                }
                return true;
            }
            catch (Exception ex)
            {
                log.Warn("Can't send SysInfo hwid='" + message?.Hwid + "' to statistics [" + Url + "]. Exception: " +
                         ex.Message);
                return false;
            }
        }
    }
}
