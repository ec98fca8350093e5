/*
 * GET request at /getmsiloglist with the hardware id in the path, answered by a sequence of
 * strings. It declares only Hwid and does not inherit LogRequest.
 */
using System.Collections.Generic;
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Get Msi install log list")]
    [Route("/getmsiloglist/{hwid}", "GET")]
    public class GetMsiLogListRequest : IReturn<IEnumerable<string>>
    {
        [ApiMember(Name = "Hwid", Description = "Hardware Id (emulator Id)", DataType = "string", IsRequired = true)]
        public virtual string Hwid { get; set; }
    }
}
