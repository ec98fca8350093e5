/*
 * Request at /ping, whose route has no verb restriction, carrying a required Message and answered
 * by PingResponse.
 */
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Ping")]
    [Route("/ping")]
    public class PingRequest : IReturn<PingResponse>
    {
        [ApiMember(Name = "Message", Description = "Message", DataType = "string", IsRequired = true)]
        public virtual string Message { get; set; }
    }
}
