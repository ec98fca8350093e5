/*
 * Shared base for the log requests: a Hwid and an optional InstallId string, which route variables
 * such as {hwid} bind to.
 */
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    public class LogRequest
    {
        [ApiMember(Name = "Hwid", Description = "Hardware Id (emulator Id)", DataType = "string", IsRequired = true)]
        public virtual string Hwid { get; set; }

        [ApiMember(Name = "InstallId", Description = "Id of installation", DataType = "string", IsRequired = false)]
        public virtual string InstallId { get; set; }
    }
}
