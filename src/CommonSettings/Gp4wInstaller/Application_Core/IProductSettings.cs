/*
 * Read-only contract for product identity and the filesystem locations the installer uses,
 * including the install, local app data, desktop, taskbar, uninstall data and user profile paths.
 */
namespace Playstore.Interfaces
{
    public interface IProductSettings
    {
        string AppGuid { get; }
        string Platform { get; }
        string PlayStoreFilename { get; }
        string ProductName { get; }
        string ProductVersion { get; }
        string InstallPath { get; }
        string LocalAppDataPath { get; }
        string DesktopPath { get; }
        string TaskbarPath { get; }
        string UninstallDataFilePath { get; }
        string CommunicatorPath { get; }
        string UserProfilePath { get; }

    }
}
