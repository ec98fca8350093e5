/*
 * Names three import modes: add and update, add only, update only.
 */
namespace Playstore.ServiceModel.Types
{
    public enum ImportStrategy
    {
        AddAndUpdate,
        AddOnly,
        UpdateOnly
    }
}
