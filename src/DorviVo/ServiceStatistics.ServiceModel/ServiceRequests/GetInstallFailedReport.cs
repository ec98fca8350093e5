/*
 * ServiceStack GET request at /reports/install/failed with no parameters, answered by a list of
 * InstallReport.
 */
using System.Collections.Generic;
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Get list of failed installation reports")]
    [Route("/reports/install/failed", "GET")]
    public class InstallFailedReportRequest : IReturn<List<InstallReport>>
    {
    }

}
