/*
 * Store listing for one app: identity, category, language, text, media, size, rating, version,
 * install count and download locations for the APK plus any additional and split files. The
 * constructor creates all four lists empty, so a listing without screenshots, videos or extra
 * files serializes empty lists rather than null.
 */
using System.Collections.Generic;

namespace Playstore.ServiceModel.Types
{
	public class ApplicationDetails
	{
		public ApplicationDetails()
		{
			Screenshots = new List<string>();
			Videos = new List<string>();
			AdditionalFiles = new List<AdditionalFileDetails>();
			SplitFiles = new List<SplitFileDetails>();
		}

		public virtual string AppId { get; set; }
		/// <summary>
		/// CategoryId and the Category object are separate properties. Setting one does not fill
		/// the other, so a listing may carry either or both.
		/// </summary>
		public virtual string CategoryId { get; set; }
	    public virtual Category Category { get; set; }
		public virtual string Language { get; set; }
		public virtual string Title { get; set; }
		public virtual string IconUrl { get; set; }
		public virtual string Publisher { get; set; }
		public virtual string PublisherId { get; set; }
		public virtual string ShortDescription { get; set; }
		public virtual string Description { get; set; }
		public virtual List<string> Screenshots { get; set; }
		public virtual List<string> Videos { get; set; }
		public virtual long Size { get; set; }
		public virtual decimal Rating { get; set; }
		public virtual int VersionCode { get; set; }
		public virtual string VersionName { get; set; }
		public virtual long InstallsCount { get; set; }
		/// <summary>
		/// The APK location and size sit directly on the listing, while OBB-style extras go in
		/// AdditionalFiles and split parts go in SplitFiles.
		/// </summary>
		public virtual string ApkDownloadUrl { get; set; }
		public virtual long ApkDownloadSize { get; set; }
		public virtual List<AdditionalFileDetails> AdditionalFiles { get; set; }
		public virtual List<SplitFileDetails> SplitFiles { get; set; }
	}
}
