/*
 * A disposable WebResponse wrapper that exposes the response headers and body stream.
 */
using System.IO;
using System.Net;

namespace Common.Interfaces
{
    public interface IHttpWebResponse: IDisposableObjectWrap<WebResponse>
    {
        WebHeaderCollection Headers { get; }
        Stream GetResponseStream();
    }
}
