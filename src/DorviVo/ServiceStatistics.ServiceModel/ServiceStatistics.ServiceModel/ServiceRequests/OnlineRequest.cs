/*
 * POST request at /online with a hardware id, a public IP address and an optional country name,
 * returning nothing. Hwid and IpAddress are marked required only in the API metadata; the
 * properties themselves accept null.
 */
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Save online request")]
    [Route("/online", "POST")]
    public class OnlineRequest : IReturnVoid
    {
        [ApiMember(Name = "Hwid", Description = "Hardware Id (emulator Id)", DataType = "string", IsRequired = true)]
        public virtual string Hwid { get; set; }

        [ApiMember(Name = "IpAddress", Description = "User's public IP address", DataType = "string", IsRequired = true)]
        public virtual string IpAddress { get; set; }

        [ApiMember(Name = "Country", Description = "User's country name", DataType = "string", IsRequired = false)]
        public virtual string Country { get; set; }
    }
}
