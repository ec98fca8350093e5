/*
 * Common filter fields for the reference-book requests: an optional From/To range, with null
 * meaning unset, and a free-text Search string.
 */
using System;
using ServiceStack;

namespace ServiceStatistics.ServiceModel.ReferenceBooks
{
    public class FilteredRequest
    {
        [ApiMember]
        public virtual DateTime? From { get; set; }

        [ApiMember]
        public virtual DateTime? To { get; set; }

        [ApiMember]
        public virtual string Search { get; set; }
    }
}
