/*
 * Serializable base holding the fields that ApplicationData and PlayStoreData share: a
 * terms-of-service switch and URL, an Inactive flag, and several image, video and JSON URLs.
 */
using System;

namespace Common.Objects
{
    [Serializable]
    public class ApplicationDataBase
    {
        public bool TermsOfServiceEnabled { get; set; }
        public string TermsOfServiceUrl { get; set; }
        public bool Inactive { get; set; }
        public string IconUrl { get; set; }
        public string UrlJson { get; set; }
        public string LoginScreenPicture { get; set; }
        public string GameIntroVideoUrl { get; set; }
        public string DownloaderImageUrl { get; set; }
    }
}
