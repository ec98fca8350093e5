/*
 * Reply to PingRequest holding a single Message string.
 */
namespace ServiceStatistics.ServiceModel
{
    public class PingResponse
    {
        public virtual string Message { get; set; }
    }
}
