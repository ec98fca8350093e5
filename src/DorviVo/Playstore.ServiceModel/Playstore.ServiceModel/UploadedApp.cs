/*
 * Declares an empty public type with no members or behavior.
 */
namespace Playstore.ServiceModel.Types
{
    public class UploadedApp
    {
    }
}
