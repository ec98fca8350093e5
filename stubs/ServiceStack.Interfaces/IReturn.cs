// Stand-in for ServiceStack.Interfaces' IReturn<T> (not served here): marks a request DTO by the response it returns.
namespace ServiceStack
{
    public interface IReturn<T>
    {
    }
}
