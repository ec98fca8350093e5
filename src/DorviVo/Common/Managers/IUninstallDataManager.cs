/*
 * Contract for reading, writing and editing the uninstall data record, including its files,
 * executable names, shortcut URL and app ids.
 */
using Common.Objects;

namespace Common.Managers
{
    public interface IUninstallDataManager
    {
        #region Properties

        string UninstallDataPath { get; }

        #endregion Properties

        UninstallData ReadFile();

        bool WriteFile(UninstallData uninstallData);

        /// <summary>
        /// If appId is omitted, it defaults to an empty string.
        /// </summary>
        void AddFileIfNotExist(UninstallData uninstallData, string filePath, string appId = "");

        void AddExeNameIfNotExist(UninstallData uninstallData, string exeName);

        void SetShortcutUrl(UninstallData uninstallData, string shortcutUrl, UninstallDataManager.SetRule setRule);

        /// <summary>
        /// Unlike the other edit methods, this one takes no UninstallData argument and reports
        /// success as a bool.
        /// </summary>
        bool AddAppIdToUninstallData(string appId, string desktopShortcutPath);
    }
}
