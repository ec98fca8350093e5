/*
 * GET request at /version with the shared filters, answered by a map from string keys to integers.
 */
using System.Collections.Generic;
using ServiceStack;

namespace ServiceStatistics.ServiceModel.ReferenceBooks
{
    [Api("Get hardware platform versions' list")]
    [Route("/version", "GET")]
    public class VersionRequest : FilteredRequest, IReturn<Dictionary<string, int>>
    {
    }

}
