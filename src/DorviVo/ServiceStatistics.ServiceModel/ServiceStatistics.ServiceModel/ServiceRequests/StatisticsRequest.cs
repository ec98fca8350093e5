/*
 * Parameterless GET request at /statistics, answered by a list of StatisticsResponse records.
 */
using System.Collections.Generic;
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Retrieve information about installed Apk game")]
    [Route("/statistics", "GET")]
    public class StatisticsRequest : IReturn<List<StatisticsResponse>>
    {
    }
}
