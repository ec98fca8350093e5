/*
 * ServiceStack request DTO sent by POST to /exception with no response body. It pairs an exception
 * text and its source with the time, version, install and hardware ids, network addresses,
 * platform and package.
 */
using System;
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Save exception")]
    [Route("/exception", "POST")]
    public class ExceptionRequest : IReturnVoid
    {
        public virtual string InstId { get; set; }
        public virtual string Hwid { get; set; }
        public virtual string MACAddress { get; set; }
        public virtual string IpAddressLocal { get; set; }
        public virtual DateTime Date { get; set; }
        public virtual string Version { get; set; }
        public virtual string Source { get; set; }
        public virtual string Exception { get; set; }
        public virtual string Platform { get; set; }
        public virtual string EmulatorType { get; set; }
        public virtual string ApkPackageName { get; set; }
    }
}
