/*
 * Plain settable container for machine details, kept mostly as preformatted strings. The
 * virtualization flag is a nullable bool so it can hold yes, no or not determined, and OpenGL
 * details sit in their own object.
 */
namespace Common.Utils
{
    public class SysInfo
    {
        public string CPU { get; set; }
        public string CPUUsage { get; set; }
        public string OS { get; set; }
        public string OSArchitecture { get; set; }
        public string RAM { get; set; }
        public string RAMFree { get; set; }
        public string HDDFreeSpace { get; set; }
        public string DotNetVersions { get; set; }
        public string GPU { get; set; }
        public string VirtualizationData { get; set; }
        public string Bandwidth { get; set; }
        public bool? IsVirtualizationEnabled { get; set; }
        public OpenGLInfo OpenGLInfo { get; set; }
    }
}
