/*
 * Request at /installapp carrying every StatisticsInfo field, with no response body.
 */
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Save information about installed Apk game")]
    [Route("/installapp")]
    public class InstallAppRequest : StatisticsInfo, IReturnVoid
    {
    }
}
