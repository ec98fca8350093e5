/*
 * ServiceStack request DTO sent by POST to /activity with no response body. It records one game
 * session by title, package, Start and Stop times and type, plus the install's ids, network
 * addresses, source URL, platform and version.
 */
using System;
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Save user's activity in a game")]
    [Route("/activity", "POST")]
    public class ActivityAddRequest : IReturnVoid
    {
        public virtual string GameTitle { get; set; }
        public virtual string ApkPackageName { get; set; }
        public virtual DateTime Start { get; set; }
        public virtual DateTime Stop { get; set; }
        public virtual string Type { get; set; }
        public virtual string Hwid { get; set; }
        public virtual string InstId { get; set; }
        public virtual string IpAddress { get; set; }
        public virtual string MACAddress { get; set; }
        public virtual string SourceUrl { get; set; }
        public virtual string Platform { get; set; }
        public virtual string ComVer { get; set; }
        public virtual string EmulatorType { get; set; }
    }
}
