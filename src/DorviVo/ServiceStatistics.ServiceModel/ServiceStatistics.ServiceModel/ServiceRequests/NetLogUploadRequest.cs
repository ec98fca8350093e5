/*
 * POST request at /dotnetInstall, with the hardware id and install id taken from the request
 * rather than the path.
 */
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Upload failed Dotnet install log")]
    [Route("/dotnetInstall", "POST")]
    public class NetLogUploadRequest : LogRequest, IReturnVoid, ILogRequest
    {
    }
}
