/*
 * Declares an empty public type with no members or behavior.
 */
namespace ServiceStatistics.ServiceModel
{
    public class FailedInstallInfo
    {
    }
}
