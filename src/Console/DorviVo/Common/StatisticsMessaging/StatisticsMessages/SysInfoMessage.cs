/*
 * Carries one snapshot of system information for the statistics queue: identity fields, hardware
 * and OS details, virtualization, bandwidth and OpenGL values, mostly as free-form strings.
 * StatisticsQueue.SendSysInfo copies it onto a SysInfoRequest.
 */
using System;

namespace Common.StatisticsMessaging
{
    public class SysInfoMessage : IStatisticsMessage
    {
        public string Hwid { get; set; }
        public string MacAddress { get; set; }
        public string IpAddressLocal { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// Date has no setter and is fixed in UTC when the object is built, so it records when the
        /// message was created, not when it was sent.
        /// </summary>
        public DateTime Date { get; } = DateTime.UtcNow;

        public string InstallId { get; set; }

        public string Cpu { get; set; }
        public string CpuUsage { get; set; }
        public string Os { get; set; }
        public string OsArchitecture { get; set; }
        public string Ram { get; set; }
        public string RamFree { get; set; }
        public string HddFreeSpace { get; set; }
        public string DotNetVersions { get; set; }
        public string Gpu { get; set; }
        public string Haxm { get; set; }
        public string VirtualizationData { get; set; }
        public bool? Virtualization { get; set; }
        public string SourceUrl { get; set; }
        public string Platform { get; set; }
        public string Bandwidth { get; set; }
        public string EmulatorType { get; set; }
        public string OpenGLVersion { get; set; }
        public string OpenGLVendor { get; set; }
        public string OpenGLRendered { get; set; }
        public string OpenGLExtensions { get; set; }
        public string GoogleAnalyticsId { get; set; }
    }
}
