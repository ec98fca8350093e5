/*
 * Paging contract: an int Limit and a nullable Offset, where null means no offset was given.
 */
namespace ServiceStatistics.ServiceModel.Interfaces
{
    public interface ILimitedRequest
    {
        int Limit { get; set; }
        int? Offset { get; set; }
    }
}
