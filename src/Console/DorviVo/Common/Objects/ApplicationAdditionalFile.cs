/*
 * Serializable record for one extra download tied to an app: its URL, an OBB type label, its
 * expected size and its version code.
 */
using System;

namespace Common.Objects
{
    [Serializable]
    public class AdditionalFile
    {
        public string FileDownloadUrl { get; set; }
        public string ObbType { get; set; }
        public long FileDownloadSize { get; set; }
        public long VersionCode { get; set; }
    }
}
