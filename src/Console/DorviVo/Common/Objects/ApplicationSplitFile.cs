/*
 * Serializable entry that names one split file and the URL it is downloaded from.
 */
using System;

namespace Common.Objects
{
    [Serializable]
    public class SplitFile
    {
        public string FileDownloadUrl { get; set; }
        public string Name { get; set; }
    }
}
