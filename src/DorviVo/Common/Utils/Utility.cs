/*
 * Collects identifiers and host facts for a client install. Two persistent GUIDs are kept in files
 * under a caller-given folder and share GetOrCreateId, which creates an id on the first call and
 * reads it back on later calls. The class also reports whether a process named Communicator is
 * running and the MAC and IPv4 address of the first active non-loopback adapter. It also reports
 * whether the CPU flags list hardware virtualization.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using log4net;

namespace Common.Utils
{
    public static class Utility
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string PlayerProcessName = "Communicator";
        private const string CpuInfoFile = "/proc/cpuinfo";

        public static string GetHwid(string localAppDataPath)
        {
            return GetOrCreateId(Path.Combine(localAppDataPath, "hwid.dat"));
        }

        public static string GetInstallId(string localAppDataPath)
        {
            return GetOrCreateId(Path.Combine(localAppDataPath, "installid.dat"));
        }

        public static bool IsPlayerRunning()
        {
            // Process names are matched without the executable extension, and any number of
            // matching processes gives true.
            return Process.GetProcessesByName(PlayerProcessName).Length != 0;
        }

        public static void GetMacAndIpAddress(out string macAddress, out string ipAddress)
        {
            // Takes the first adapter in enumeration order that is up and not loopback, so the
            // choice can vary on machines with several active adapters.
            var adapter = NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(x => x.OperationalStatus == OperationalStatus.Up && x.NetworkInterfaceType != NetworkInterfaceType.Loopback);

            // Both outputs fall back to an empty string when no adapter qualifies, and the IP
            // address also does so when the adapter has no IPv4 unicast address.
            macAddress = adapter?.GetPhysicalAddress().ToString() ?? string.Empty;
            ipAddress = adapter?.GetIPProperties().UnicastAddresses
                .FirstOrDefault(x => x.Address.AddressFamily == AddressFamily.InterNetwork)?.Address.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Gives null when /proc/cpuinfo is missing, as on non-Linux hosts, or holds no flags line.
        /// Otherwise it gives true when any flags line lists vmx (Intel VT-x) or svm (AMD-V).
        /// </summary>
        public static bool? IsVirtualizationEnabled(string installPath)
        {
            if (!File.Exists(CpuInfoFile))
            {
                log.Warn($"Can't check hardware virtualization: '{CpuInfoFile}' not found.");
                return null;
            }

            var flags = File.ReadLines(CpuInfoFile).Where(x => x.StartsWith("flags")).ToList();
            if (flags.Count == 0)
            {
                log.Warn($"Can't check hardware virtualization: no CPU flags in '{CpuInfoFile}'.");
                return null;
            }

            // Splitting on spaces and tabs gives exact tokens, so "flags\t: fpu vmx sse" matches
            // while a longer flag merely containing "vmx" does not.
            return flags.Any(x => x.Split(' ', '\t').Any(f => f == "vmx" || f == "svm"));
        }

        private static string GetOrCreateId(string filePath)
        {
            if (File.Exists(filePath))
            {
                // The stored text is returned as is, without trimming, so any whitespace added to
                // the file becomes part of the id.
                return File.ReadAllText(filePath);
            }

            // Creates the folder first because WriteAllText fails when the directory does not
            // exist; CreateDirectory does nothing if it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            var id = Guid.NewGuid().ToString();
            File.WriteAllText(filePath, id);
            log.Info($"New id '{id}' is saved to '{filePath}'.");
            return id;
        }
    }
}
