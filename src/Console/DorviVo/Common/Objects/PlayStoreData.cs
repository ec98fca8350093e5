/*
 * Serializable settings for a store page: source, caption, image, main-page, blacklist and
 * custom-style URLs, plus a Schedule made of one default Type/Value pair and a list of dated
 * Type/Value entries.
 */
using System;

namespace Common.Objects
{
    [Serializable]
    public class PlayStoreData : ApplicationDataBase
    {
        public string SourceUrl { get; set; }
        public string Caption { get; set; }
        public string ImageUrl { get; set; }
        public Schedule Schedule { get; set; }
        public string ApplicationBlacklistUrl { get; set; }
        public string MainPageUrl { get; set; }
        /// <summary>
        /// GoogleAnalyticsId is declared here and on ApplicationData instead of on
        /// ApplicationDataBase, so each subclass carries its own copy.
        /// </summary>
        public string GoogleAnalyticsId { get; set; }
        public string CustomStylesUrl { get; set; }
    }

    [Serializable]
    public class Schedule
    {
        public ScheduleDefault ScheduleDefault { get; set; }
        public System.Collections.Generic.List<ScheduleData> ScheduleData { get; set; }
    }

    [Serializable]
    public class ScheduleDefault
    {
        public string Type { get; set; }
        public string Value { get; set; }
    }

    [Serializable]
    public class ScheduleData
    {
        /// <summary>
        /// Date is a plain string, so any parsing or ordering of schedule entries is left to
        /// whoever reads them.
        /// </summary>
        public string Date { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
    }
}
