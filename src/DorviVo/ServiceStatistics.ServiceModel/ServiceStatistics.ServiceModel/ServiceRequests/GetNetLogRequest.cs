/*
 * GET request by hardware id, where the trailing * on installId lets that variable take the rest
 * of the path.
 */
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Route("/getdotnetinstall/{hwid}/{installId*}", "GET")]
    [Api("Get failed Dotnet install log")]
    public class GetNetLogRequest : LogRequest, IReturnVoid, ILogRequest
    {
    }
}
