/*
 * GET request at /source with the shared filters, answered by a map from string keys to integers.
 */
using System.Collections.Generic;
using ServiceStack;

namespace ServiceStatistics.ServiceModel.ReferenceBooks
{
    [Api("Get source URL list")]
    [Route("/source", "GET")]
    public class MarketingSourceRequest : FilteredRequest, IReturn<Dictionary<string, int>>
    {
    }
}
