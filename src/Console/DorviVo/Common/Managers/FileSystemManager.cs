/*
 * Thin instance wrapper over the static System.IO File and Directory calls that implements
 * IFileSystemManager, so callers can depend on the interface instead of the static API. Each
 * method passes its arguments through unchanged and returns the library result. Exceptions from
 * System.IO, such as a missing file or a denied path, reach the caller unhandled.
 */
using System.IO;
using Common.Interfaces;

namespace Common.Managers
{
    public class FileSystemManager : IFileSystemManager
    {
        public DirectoryInfo CreateDirectory(string path)
        {
            return Directory.CreateDirectory(path);
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public void FileDelete(string path)
        {
            File.Delete(path);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// FileInfo.Length is read as soon as the object is built, so a path that does not exist
        /// throws FileNotFoundException here rather than returning 0.
        /// </summary>
        public long FileInfoLength(string fileName)
        {
            return new FileInfo(fileName).Length;
        }

        public Stream FileOpenRead(string path)
        {
            return File.OpenRead(path);
        }

        /// <summary>
        /// FileMode.Create truncates an existing file or creates a new one. FileShare.None stops
        /// any other handle from opening the file until the returned stream is disposed, so the
        /// caller owns that stream and must dispose it.
        /// </summary>
        public Stream FileOpenWrite(string path)
        {
            return File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None);
        }

        public string FileReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        public void FileWriteAllText(string path, string contents)
        {
            File.WriteAllText(path, contents);
        }
    }
}
