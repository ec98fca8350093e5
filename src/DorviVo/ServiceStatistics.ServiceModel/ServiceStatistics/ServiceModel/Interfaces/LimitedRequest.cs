/*
 * Concrete holder of Limit and Offset. An unset Limit reads as 0, and an unset Offset reads as
 * null.
 */
using ServiceStack;

namespace ServiceStatistics.ServiceModel.Interfaces
{
    public class LimitedRequest
    {
        public virtual int Limit { get; set; }

        public virtual int? Offset { get; set; }
    }
}
