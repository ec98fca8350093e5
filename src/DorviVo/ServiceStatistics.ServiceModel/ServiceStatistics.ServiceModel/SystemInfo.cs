/*
 * Hardware and software snapshot of one user machine: ids, network addresses, a timestamp, CPU,
 * memory, disk, .NET, GPU, OpenGL details and emulator type. SysInfoRequest sends these fields and
 * SysInfoResponse returns them with an Id added, so changes here alter both. Every field except
 * Date is a string, including sizes and usage figures, so the type fixes no unit or numeric format
 * for them.
 */
using System;
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    public class SystemInfo
    {
        /// <summary>
        /// InstId is optional while Hwid is marked required. A snapshot can therefore be tied to a
        /// machine without being tied to an installation.
        /// </summary>
        [ApiMember(Name = "InstId", Description = "Id of installation", DataType = "string", IsRequired = false)]
        public virtual string InstId { get; set; }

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

        /// <summary>
        /// Date is a non-nullable DateTime, so an omitted value reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        [ApiMember(Name = "Date", Description = "Date and time", DataType = "string",
            Format = "date-time", IsRequired = true)]
        public virtual DateTime Date { get; set; }

        [ApiMember(Name = "Country", Description = "User's country name", DataType = "string", IsRequired = false)]
        public virtual string Country { get; set; }

        [ApiMember(Name = "Version", Description = "Version of hardware platform", DataType = "string",
            IsRequired = true)]
        public virtual string Version { get; set; }

        [ApiMember(Name = "CPU", Description = "Name of CPU", DataType = "string", IsRequired = true)]
        public virtual string CPU { get; set; }

        /// <summary>
        /// CPUUsage, RAM, RAMFree and HDDFreeSpace are plain strings. Comparing, summing or sorting
        /// them numerically requires parsing them first, and a string sort would put "10" before
        /// "9".
        /// </summary>
        [ApiMember(Name = "CPUUsage", Description = "CPU Usage", DataType = "string", IsRequired = true)]
        public virtual string CPUUsage { get; set; }

        [ApiMember(Name = "OS", Description = "OS name", DataType = "string", IsRequired = true)]
        public virtual string OS { get; set; }

        [ApiMember(Name = "OSArchitecture", Description = "OS Architecture", DataType = "string", IsRequired = true)]
        public virtual string OSArchitecture { get; set; }

        [ApiMember(Name = "RAM", Description = "RAM volume", DataType = "string", IsRequired = true)]
        public virtual string RAM { get; set; }

        [ApiMember(Name = "RAMFree", Description = "Free RAM volume", DataType = "string", IsRequired = true)]
        public virtual string RAMFree { get; set; }

        [ApiMember(Name = "HDDFreeSpace", Description = "HDD Free Space", DataType = "string", IsRequired = true)]
        public virtual string HDDFreeSpace { get; set; }

        /// <summary>
        /// DotNetVersions is a single string, so several installed versions must share one value in
        /// whatever form the client joins them.
        /// </summary>
        [ApiMember(Name = "DotNetVersions", Description = "Installed DotNet versions", DataType = "string",
            IsRequired = true)]
        public virtual string DotNetVersions { get; set; }

        [ApiMember(Name = "GPU", Description = "GPU name", DataType = "string", IsRequired = true)]
        public virtual string GPU { get; set; }

        [ApiMember(Name = "Haxm", Description = "Haxm", DataType = "string", IsRequired = true)]
        public virtual string Haxm { get; set; }

        [ApiMember(Name = "Virtualization", Description = "Is virtualization using", DataType = "boolean",
            IsRequired = true)]
        public virtual string Virtualization { get; set; }

        [ApiMember(Name = "Bandwidth", Description = "Bandwidth", DataType = "boolean", IsRequired = true)]
        public virtual string Bandwidth { get; set; }

        /// <summary>
        /// EmulatorType is marked required here, while StatisticsInfo marks its EmulatorType
        /// optional.
        /// </summary>
        [ApiMember(Name = "EmulatorType", Description = "Type of emulator", DataType = "string", IsRequired = true)]
        public virtual string EmulatorType { get; set; }

        [ApiMember(Name = "OpenGLVersion", Description = "OpenGL version", DataType = "string", IsRequired = true)]
        public virtual string OpenGLVersion { get; set; }

        [ApiMember(Name = "OpenGLVendor", Description = "OpenGL vendor", DataType = "string", IsRequired = true)]
        public virtual string OpenGLVendor { get; set; }

        [ApiMember(Name = "OpenGLRenderer", Description = "OpenGL renderer", DataType = "string", IsRequired = true)]
        public virtual string OpenGLRenderer { get; set; }

        /// <summary>
        /// OpenGLExtensions is one string, so the whole extension list travels as a single value.
        /// </summary>
        [ApiMember(Name = "OpenGLExtensions", Description = "OpenGL extensions", DataType = "string", IsRequired = true)]
        public virtual string OpenGLExtensions { get; set; }
    }
}
