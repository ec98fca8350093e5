/*
 * GET request for an MSI log by hardware id, optionally with an install id path segment. It
 * declares no typed response body.
 */
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Route("/msilog/{hwid}", "GET")]
    [Route("/getmsilog/{hwid}/{installId}", "GET")]
    [Api("Get failed Msi install log")]
    public class GetMsiLogRequest : LogRequest, IReturnVoid, ILogRequest
    {
    }
}
