/*
 * Enumerates result statuses; Success is the only value declared.
 */
namespace Playstore.ServiceModel.Types
{
    public enum ResultStatus
    {
        Success
    }
}
