/*
 * Downloads JSON text from a fixed URL and turns it into a typed object in two chained steps.
 * TryDownload stores the text in the json field and returns the same instance. TryParse then
 * deserializes that text with ServiceStack.Text and checks it with a caller-supplied predicate.
 * Download and parse errors are caught and logged, so a caller sees only null for any failure.
 */
using System;
using System.Net;
using System.Reflection;
using log4net;
using ServiceStack.Text;

namespace Common
{
    public class JsonProvider
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly string url;
        private string json;

        public JsonProvider(string url)
        {
            this.url = url;
        }

        /// <summary>
        /// If the download fails, json keeps whatever it held before, which is null on a first
        /// call, so the following TryParse reports empty data.
        /// </summary>
        public JsonProvider TryDownload()
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    // Appends a random q value so the URL differs on each call, keeping URL-keyed
                    // caches from returning an earlier copy.
                    json = client.DownloadString($"{url}?q={new Random().Next()}");
                }
            }
            catch (Exception ex)
            {
                log.Error($"Error during downloading json data from '{url}'.", ex);
            }

            return this;
        }

        /// <summary>
        /// Returns null in three cases: no text, text that deserializes to null or fails the
        /// predicate, or an exception from deserialization or the predicate.
        /// </summary>
        public T TryParse<T>(Func<T, bool> isValid) where T : class
        {
            if (string.IsNullOrEmpty(json))
            {
                log.Error($"Json data from '{url}' is empty.");
                return null;
            }

            try
            {
                var data = JsonSerializer.DeserializeFromString<T>(json);
                if (data != null && isValid(data))
                {
                    return data;
                }

                log.Error($"Json data from '{url}' is not valid: {json}");
            }
            catch (Exception ex)
            {
                log.Error($"Error during parsing json data from '{url}': {json}", ex);
            }

            return null;
        }
    }
}
