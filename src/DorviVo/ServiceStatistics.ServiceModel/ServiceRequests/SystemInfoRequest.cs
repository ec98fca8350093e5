/*
 * GET request for stored system info, either at /systeminfo or with the hardware id in the path.
 * It is paged through the Limit and Offset inherited from LimitedRequest and answered by a list of
 * SysInfoResponse.
 */
using System.Collections.Generic;
using ServiceStack;
using ServiceStatistics.ServiceModel.Interfaces;

namespace ServiceStatistics.ServiceModel
{
    [Api("Retrive user's OS information")]
    [Route("/systeminfo", "GET")]
    [Route("/systeminfo/{hwid}", "GET")]
    public class SystemInfoRequest : LimitedRequest, IReturn<List<SysInfoResponse>>, ILimitedRequest
    {
        [ApiMember(Name = "Hwid", Description = "Hardware Id (emulator Id)", DataType = "string", IsRequired = true)]
        public virtual string Hwid { get; set; }
        
    }
}
