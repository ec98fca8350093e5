/*
 * GET request at /getdotnetloglist with the hardware id in the path, answered by a sequence of
 * strings. It has the same shape as the MSI log list request.
 */
using System.Collections.Generic;
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Get Dotnet install log list")]
    [Route("/getdotnetloglist/{hwid}", "GET")]
    public class GetNetLogListRequest : IReturn<IEnumerable<string>>
    {
        [ApiMember(Name = "Hwid", Description = "Hardware Id (emulator Id)", DataType = "string", IsRequired = true)]
        public virtual string Hwid { get; set; }
    }
}
