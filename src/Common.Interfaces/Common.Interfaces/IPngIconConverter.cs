/*
 * Converts data read from an input stream into icon data on an output stream, returning a bool
 * result.
 */
using System.IO;

namespace Common.Interfaces
{
    public interface IPngIconConverter
    {
        bool ConvertToIcon(Stream input, Stream output);
    }
}
