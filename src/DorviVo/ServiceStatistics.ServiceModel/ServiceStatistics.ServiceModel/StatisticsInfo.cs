/*
 * Fields a client reports about one game install: installation ids, hardware id, network
 * addresses, country, install time, referrer, game title, platform, versions, emulator type and
 * package name. InstallAppRequest sends these fields and StatisticsResponse returns them with an
 * Id added, so a field added here appears in both.
 */
using System;
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    public class StatisticsInfo
    {
        /// <summary>
        /// Iid and InstId share the same description but are separate, unlinked properties, so
        /// either can be set without the other.
        /// </summary>
        [ApiMember(Name = "Iid", Description = "Id of installation", DataType = "string", IsRequired = false)]
        public virtual string Iid { get; set; }

        [ApiMember(Name = "InstId", Description = "Id of installation", DataType = "string", IsRequired = false)]
        public virtual string InstId { get; set; }

        /// <summary>
        /// IsRequired only feeds the API metadata. A missing Hwid still arrives as null, so readers
        /// must handle that themselves.
        /// </summary>
        [ApiMember(Name = "Hwid", Description = "Hardware Id (emulator Id)", DataType = "string", IsRequired = true)]
        public virtual string Hwid { get; set; }

        [ApiMember(Name = "MACAddress", Description = "MAC address of user network adapter", DataType = "string",
            IsRequired = false)]
        public virtual string MACAddress { get; set; }

        [ApiMember(Name = "IpAddress", Description = "User's public IP address", DataType = "string", IsRequired = true)]
        public virtual string IpAddress { get; set; }

        [ApiMember(Name = "IpAddressLocal", Description = "User's local IP address", DataType = "string",
            IsRequired = false)]
        public virtual string IpAddressLocal { get; set; }

        [ApiMember(Name = "Country", Description = "User's country name", DataType = "string", IsRequired = false)]
        public virtual string Country { get; set; }

        /// <summary>
        /// InstallDate is a non-nullable DateTime. If the client omits it, it stays
        /// DateTime.MinValue rather than null, even though the metadata documents it as a date-time
        /// string.
        /// </summary>
        [ApiMember(Name = "InstallDate", Description = "Installation date and time", DataType = "string",
            Format = "date-time", IsRequired = true)]
        public virtual DateTime InstallDate { get; set; }

        [ApiMember(Name = "ReferrerUrl", Description = "Referrer Url", DataType = "string", Format = "string",
            IsRequired = true)]
        public virtual string ReferrerUrl { get; set; }

        [ApiMember(Name = "GameTitle", Description = "Game title", DataType = "string", IsRequired = true)]
        public virtual string GameTitle { get; set; }

        /// <summary>
        /// Virtualization is a real bool here, so an absent value reads as false and cannot be told
        /// apart from an explicit false.
        /// </summary>
        [ApiMember(Name = "Virtualization", Description = "Is virtualization using", DataType = "boolean",
            IsRequired = true)]
        public virtual bool Virtualization { get; set; }

        [ApiMember(Name = "Platform", Description = "Hardware platform name", DataType = "string", IsRequired = true)]
        public virtual string Platform { get; set; }

        [ApiMember(Name = "ComVer", Description = "Version of program", DataType = "string", Format = "string",
            IsRequired = false)]
        public virtual string ComVer { get; set; }

        [ApiMember(Name = "EmulatorType", Description = "Emulator Type (vbox)", DataType = "string", Format = "string",
            IsRequired = false)]
        public virtual string EmulatorType { get; set; }

        [ApiMember(Name = "ApkPackageName", Description = "Application package name", DataType = "string",
            IsRequired = true)]
        public virtual string ApkPackageName { get; set; }
    }
}
