/*
 * Three ServiceStack GET requests for installation reports share one parameter set: an optional
 * From/To date range plus country, source and version lists. The summary and text variants inherit
 * every field and differ only by route and answer, so a field added to InstallReportRequest
 * appears on all three routes.
 */
using System;
using System.Collections.Generic;
using ServiceStack;

namespace ServiceStatistics.ServiceModel
{
    [Api("Get installation report")]
    [Route("/reports/installreport", "GET")]
    public class InstallReportRequest : IReturn<InstallReportResponse>
    {
        /// <summary>
        /// The filter lists start empty rather than null, so a handler can enumerate them without a
        /// null check when the caller sends no filter.
        /// </summary>
        public InstallReportRequest()
        {
            Country = new List<string>();
            Source = new List<string>();
            Versions = new List<string>();
        }

        [ApiMember(Description = "Start date of the report")]
        public virtual DateTime? From { get; set; }

        [ApiMember(Description = "End date of the report")]
        public virtual DateTime? To { get; set; }

        [ApiMember(Description = "List of countries")]
        public virtual List<string> Country { get; set; }

        [ApiMember(Description = "List of sources")]
        public virtual List<string> Source { get; set; }

        [ApiMember(Description = "List of versions")]
        public virtual List<string> Versions { get; set; }
    }

    [Api("Get installation report summary")]
    [Route("/reports/installreportsummary", "GET")]
    public class InstallReportSummaryRequest : InstallReportRequest
    {
    }

    [Api("Get installation report in text form")]
    [Route("/reports/installreporttext", "GET")]
    public class InstallReportTextRequest : InstallReportRequest
    {
    }
}
