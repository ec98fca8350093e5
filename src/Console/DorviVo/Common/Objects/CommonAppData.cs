/*
 * Plain holder for the four values that CommonAppDataManager parses out of a file name and later
 * uses to fill URL templates.
 */
namespace Common.Objects
{
    public class CommonAppData
    {
        public string AppId { get; set; }
        public string GameTitle { get; set; }
        public string Source { get; set; }
        public string GoogleAnalyticsId { get; set; }
    }
}
