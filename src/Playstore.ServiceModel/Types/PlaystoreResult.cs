/*
 * Generic envelope holding a payload of type T, a ResultStatus and an integer ErrorCode.
 */
namespace Playstore.ServiceModel.Types
{
	public class PlaystoreResult<T>
	{
		public virtual T Params { get; set; }
		public virtual ResultStatus Status { get; set; }
		public virtual int ErrorCode { get; set; }
	}
}
