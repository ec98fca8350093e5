/*
 * Declares an empty public class with no members or behavior.
 */
namespace Common.Objects
{
    public class CommunicatorExtension
    {
    }
}
