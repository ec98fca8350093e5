/*
 * Request at /sysinfo whose body is every SystemInfo field; it returns nothing.
 */
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Save user's OS information")]
    [Route("/sysinfo")]
    public class SysInfoRequest : SystemInfo, IReturnVoid
    {
    }

}
