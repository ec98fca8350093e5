/*
 * Response body that pairs a list of ApplicationDetails with a list of UploadedApp. The
 * constructor starts both lists empty, so neither is null on a new instance.
 */
using System.Collections.Generic;

namespace Playstore.ServiceModel.Types
{
    public class ApplicationsResponse
    {
        public ApplicationsResponse()
        {
            Apps = new List<ApplicationDetails>();
            UploadedApps = new List<UploadedApp>();
        }

        public virtual List<ApplicationDetails> Apps { get; set; }
        public virtual List<UploadedApp> UploadedApps { get; set; }
    }
}
