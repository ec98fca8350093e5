/*
 * Creates an IHttpWebRequest from a request URI string.
 */
namespace Common.Interfaces
{
    public interface IHttpWebRequestFactory
    {
        IHttpWebRequest WebRequestCreate(string requestUriString);
    }
}
