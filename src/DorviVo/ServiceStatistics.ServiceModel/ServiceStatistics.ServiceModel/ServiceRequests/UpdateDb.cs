/*
 * Request at /updatedb with no fields and no verb restriction, returning nothing.
 */
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Update database request")]
    [Route("/updatedb")]
    public class UpdateDb : IReturnVoid
    {
    }
}
