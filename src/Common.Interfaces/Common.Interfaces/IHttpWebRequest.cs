/*
 * An HTTP request with a settable method that yields a wrapped response.
 */
namespace Common.Interfaces
{
    public interface IHttpWebRequest
    {
        string Method { get; set; }
        IHttpWebResponse GetResponse();
    }
}
