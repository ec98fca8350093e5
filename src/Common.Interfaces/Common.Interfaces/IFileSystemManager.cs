/*
 * File and directory operations behind an interface: creating and checking directories, checking,
 * deleting and measuring files, opening read and write streams, and reading or writing whole text
 * files.
 */
using System.IO;

namespace Common.Interfaces
{
    public interface IFileSystemManager
    {
        DirectoryInfo CreateDirectory(string path);
        bool DirectoryExists(string path);
        void FileDelete(string path);
        bool FileExists(string path);
        long FileInfoLength(string fileName);
        Stream FileOpenRead(string path);
        Stream FileOpenWrite(string path);
        string FileReadAllText(string path);
        void FileWriteAllText(string path, string contents);
    }
}
