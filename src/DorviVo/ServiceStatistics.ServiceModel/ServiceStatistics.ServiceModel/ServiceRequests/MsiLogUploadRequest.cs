/*
 * POST request for an MSI log, with the hardware id either in the /upload path or in the body at
 * /msilog.
 */
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Upload failed Msi install log")]
    [Route("/upload/{hwid}", "POST")]
    [Route("/msilog", "POST")]
    public class MsiLogUploadRequest : LogRequest, IReturnVoid, ILogRequest
    {
    }
}
