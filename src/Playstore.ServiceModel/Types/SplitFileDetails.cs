/*
 * One split file of an app: its download URL and a name.
 */
namespace Playstore.ServiceModel.Types
{
	public class SplitFileDetails
	{
		public virtual string FileDownloadUrl { get; set; }
		public virtual string Name { get; set; }
	}
}
