/*
 * Contract for creating or refreshing an app shortcut from name, icon and JSON path, and for
 * getting a desktop shortcut path by name.
 */
namespace Common.Interfaces
{
    public interface IShortcutManager
    {
        void UpdateShortcut(string appId, string name, string iconPath, string jsonPath, ShortcutType shortcutType = ShortcutType.Communicator, bool updateUninstallData = false);

        string GetDektopShortcutPath(string name);
    }
}
