// Stand-in for the Stream.Write(string) extension of ServiceStack (not served here) that Service1 calls: writes the text as UTF-8.
using System.IO;
using System.Text;

namespace ServiceStack
{
    public static class StreamTextExtensions
    {
        public static void Write(this Stream stream, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
