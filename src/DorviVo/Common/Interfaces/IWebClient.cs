/*
 * Hides WebClient downloads behind an interface, with a factory that callers use to create
 * clients, which they must then dispose.
 */
using System;
using System.Net;

namespace Common.Interfaces
{
    public interface IWebClient : IDisposableObjectWrap<WebClient>, IDisposable
    {
        byte[] DownloadData(string address);

        void DownloadFile(string address, string fileName);
    }

    public interface IWebClientFactory
    {
        IWebClient CreateWebClient();
    }
}
