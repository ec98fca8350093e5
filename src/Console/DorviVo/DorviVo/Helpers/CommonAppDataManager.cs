/*
 * Derives app parameters from a file name and fills URL templates with them. ParseCommonAppData
 * strips the extension and a trailing parenthesised suffix, then splits the rest on underscores
 * into title, app id, source and an optional numeric analytics id. The two extension methods then
 * replace the {AppId}, {Source}, {ImgWidth} and {ImgHeight} placeholders in URLs. Failures are
 * logged and returned as null or an empty string instead of being thrown.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Common.Objects;
using log4net;

namespace Common.Managers
{
    public static class CommonAppDataManager
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static CommonAppData ParseCommonAppData(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                log.Error("'fileName' argument is null or empty");
                return null;
            }
            var fileNameClean = CleanFileNameFromDownloadingNumberEnding(fileName);
            log.Debug($"Parse filename: '{fileNameClean}'.");

            // appName and source allow no underscores and appId is lazy, so appId takes everything
            // between the first part and the final source part. For example "Game_com.x_y_web_123"
            // gives appName Game, appId com.x_y, source web and googleId 123. With "Game_app_123",
            // however, 123 becomes Source and googleId stays empty.
            var regexAppData = new Regex(@"^(?<appName>[^_]+)_(?<appId>.+?)_(?<source>[^_]+)(_(?<googleId>[0-9]+))?$"); // Filename template: AppName_AppId_Source_GoogleAnalyticsId.exe
            // The pattern is anchored with ^ and $ and has no Multiline option, so there is at
            // most one match and result[0] is that match.
            var result = regexAppData.Matches(fileNameClean);
            if (result.Count == 0)
            {
                log.Error($"Fail to parse filename template: '{fileNameClean}'");
                return null;
            }

            // An optional group that did not match has an empty Value, so GoogleAnalyticsId is ""
            // rather than null when there is no numeric suffix.
            var appData = new CommonAppData
            {
                GameTitle = result[0].Groups["appName"].Value,
                AppId = result[0].Groups["appId"].Value,
                Source = result[0].Groups["source"].Value,
                GoogleAnalyticsId = result[0].Groups["googleId"].Value
            };

            log.Debug($"Common application parameters: GameTitle='{appData.GameTitle}', AppId='{appData.AppId}', Source='{appData.Source}', GoogleAnalyticsId='{appData.GoogleAnalyticsId}'");
            return appData;
        }

        private static string CleanFileNameFromDownloadingNumberEnding(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                return filename;

            // GetFileNameWithoutExtension also drops directories, so a full path works. For
            // example "C:\dl\Game_app_web (2).exe" becomes "Game_app_web (2)".
            filename = Path.GetFileNameWithoutExtension(filename);
            if (filename[filename.Length - 1] == ')') // find the '(number)' ending which has to be removed in case of multi-downloading double click
            {
                // Only the last "(" is used. Everything from it to the end is removed and the
                // result is trimmed, so "Game_app_web (12)" becomes "Game_app_web". The text
                // inside the parentheses is not checked to be a number.
                var index = filename.LastIndexOf('(');
                if (index >= 0)
                {
                    return filename.Remove(index, filename.Length - index).Trim();
                }
            }
            return filename;
        }

        /// <summary>
        /// Replaces {AppId} and then {Source}, ignoring case. The braces match literally because
        /// .NET regex treats a "{" that does not start a valid quantifier as plain text. For
        /// example, with AppId g1 and Source web, "a/{appid}/{SOURCE}" becomes "a/g1/web". A null
        /// CommonAppData returns url unchanged, even when url is itself null, while an empty url
        /// returns "".
        /// </summary>
        public static string ParseTemplateUrl(this CommonAppData commonAppData, string url)
        {
            if (commonAppData == null)
            {
                log.Warn("'CommonAppData' is null.");
                return url;
            }
            if (string.IsNullOrEmpty(url))
            {
                log.Error("'Url' is null.");
                return String.Empty;
            }

            return Regex.Replace(Regex.Replace(url, @"{AppId}", commonAppData.AppId, RegexOptions.IgnoreCase),
                @"{Source}", commonAppData.Source, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Performs the same kind of substitution for {AppId}, {ImgWidth} and {ImgHeight} but
        /// leaves {Source} in place. Every failed guard, including an empty AppId, returns ""
        /// instead of the input. For example, width 320 and height 180 turn
        /// "img/{AppId}_{ImgWidth}x{ImgHeight}" into "img/g1_320x180".
        /// </summary>
        public static string ParseTemplateImageUrl(this CommonAppData commonAppData, string url, int width, int height)
        {
            if (commonAppData == null)
            {
                log.Error("'CommonAppData' is null.");
                return string.Empty;
            }
            if (string.IsNullOrEmpty(url))
            {
                log.Error("'url' is null.");
                return string.Empty;
            }
            if (string.IsNullOrEmpty(commonAppData.AppId))
            {
                log.Error("'AppId' is null.");
                return string.Empty;
            }

            return Regex.Replace(
                Regex.Replace(Regex.Replace(url, @"{AppId}", commonAppData.AppId, RegexOptions.IgnoreCase),
                    @"{ImgWidth}", width.ToString(),
                    RegexOptions.IgnoreCase), @"{ImgHeight}", height.ToString(), RegexOptions.IgnoreCase);
        }
    }
}
