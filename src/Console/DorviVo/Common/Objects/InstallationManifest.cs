/*
 * Data model for a record of past installs. A manifest holds a list of per-APK history entries,
 * and each entry keeps its version code, a status, and status lists for its additional files and
 * split files. An additional-file entry carries its own version code and size, while a split-file
 * entry has only a name, a size and a status.
 */
using System.Collections.Generic;

namespace Common.Objects
{
    public class InstallationManifest
    {
        public List<InstallationHistory> InstallationHistory { get; set; }
    }

    public class InstallationHistory
    {
        public string ApkName { get; set; }
        public long VersionCode { get; set; }
        public InstallationHistoryStatus Status { get; set; }
        public List<AdditionalFileHistory> AdditionalFiles { get; set; }
        public List<SplitFileHistory> SplitFiles { get; set; }
    }

    public class AdditionalFileHistory
    {
        public string FileName { get; set; }
        public long Size { get; set; }
        public long VersionCode { get; set; }
        public InstallationHistoryStatus Status { get; set; }
    }

    public class SplitFileHistory
    {
        public string FileName { get; set; }
        public long Size { get; set; }
        public InstallationHistoryStatus Status { get; set; }
    }
}
