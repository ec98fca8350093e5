/*
 * GET request at /country with the shared date and search filters, answered by a set of distinct
 * strings.
 */
using System.Collections.Generic;
using ServiceStack;

namespace ServiceStatistics.ServiceModel.ReferenceBooks
{
    [Api("Get users countries list")]
    [Route("/country", "GET")]

    public class CountryRequest : FilteredRequest, IReturn<HashSet<string>>
    {
    }
}
