/*
 * Server version manifest, also cached as version.json: per-architecture MSI URLs and the version.
 */
using System;

namespace DorviVo
{
    public class UpdateData
    {
        public string DownloadUrl { get; set; }

        public string DownloadUrlx86 { get; set; }

        public Version Version { get; set; }
    }
}
