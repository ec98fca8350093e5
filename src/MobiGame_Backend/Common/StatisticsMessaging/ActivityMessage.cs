/*
 * Statistics message that joins install identifiers, network and build details with one game
 * activity's start, stop and type.
 */
using System;

namespace Common.StatisticsMessaging
{
    public class ActivityMessage : IStatisticsMessage
    {
        public string Hwid { get; set; }

        public string InstallId { get; set; }

        public string MacAddress { get; set; }

        public string IpAddressLocal { get; set; }

        public string SourceUrl { get; set; }

        public string GoogleAnalyticsId { get; set; }

        public bool? Virtualization { get; set; }

        public string Platform { get; set; }

        public string Version { get; set; }

        public string EmulatorType { get; set; }

        public string ApkPackageName { get; set; }

        public string GameTitle { get; set; }

        public DateTime DateStart { get; set; }

        public DateTime DateStop { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// Fixed at construction as the UTC creation time and has no setter, so it records when the
        /// message object was made, not when the activity happened.
        /// </summary>
        public DateTime Date { get; } = DateTime.UtcNow;
    }
}
