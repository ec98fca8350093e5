// Stand-in for ServiceStack.Interfaces' IReturnVoid (not served here): marks a request DTO that returns nothing.
namespace ServiceStack
{
    public interface IReturnVoid
    {
    }
}
