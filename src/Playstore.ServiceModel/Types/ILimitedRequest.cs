/*
 * Paging contract: Limit caps the result count, and Offset is nullable so it can be left unset.
 */
namespace Playstore.ServiceModel.Types
{
    public interface ILimitedRequest
    {
        int Limit { get; set; }
        int? Offset { get; set; }
    }
}
