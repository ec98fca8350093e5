/*
 * Extra download attached to an app: a URL, an ObbType string, a long download size and a long
 * VersionCode.
 */
namespace Playstore.ServiceModel.Types
{
	public class AdditionalFileDetails
	{
		public virtual string FileDownloadUrl { get; set; }
		public virtual string ObbType { get; set; }
		public virtual long FileDownloadSize { get; set; }
		public virtual long VersionCode { get; set; }
	}
}
