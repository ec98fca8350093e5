/*
 * Empty DTO routed to POST /artifactslog; all its fields come from LogRequest.
 */
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Upload artifacts log")]
    [Route("/artifactslog", "POST")]
    public class ArtifactsLogUploadRequest : LogRequest, IReturnVoid, ILogRequest
    {
    }
}
