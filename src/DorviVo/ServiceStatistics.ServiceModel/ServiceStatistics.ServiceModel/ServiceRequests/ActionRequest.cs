/*
 * ServiceStack request DTO sent by POST to /action with no response body. It carries the install
 * and hardware ids, local IP and MAC, install date and an integer status. It also holds the
 * nullable virtualization flag and the platform, version, source and package details.
 */
using System;
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Save action status")]
    [Route("/action", "POST")]
    public class ActionRequest : IReturnVoid
    {
        public virtual string InstId { get; set; }
        public virtual string Hwid { get; set; }
        public virtual DateTime InstallDate { get; set; }
        public virtual string IpAddressLocal { get; set; }
        public virtual string MACAddress { get; set; }
        public virtual int Status { get; set; }
        public virtual bool? Virtualization { get; set; }
        public virtual string Platform { get; set; }
        public virtual string SourceUrl { get; set; }
        public virtual string Version { get; set; }
        public virtual string EmulatorType { get; set; }
        public virtual string ApkPackageName { get; set; }
        public virtual string GoogleAnalyticsId { get; set; }
    }
}
