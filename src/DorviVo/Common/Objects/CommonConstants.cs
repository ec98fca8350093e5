/*
 * Shared enums in two namespaces. Launch commands and shortcut kinds are in Common.Interfaces.
 * Window mode, install history status, uninstall shortcut kinds and pin actions are in
 * Common.Objects.
 */
namespace Common.Interfaces
{
    public enum LaunchingCommand
    {
        OpenHomePage,
        RunApp,
        OpenCategory
    }

    public enum ShortcutType
    {
        Communicator,
        Url,
        Playstore
    }
}

namespace Common.Objects
{
    public enum WindowMode
    {
        Window,
        Fullscreen
    }

    public enum InstallationHistoryStatus
    {
        None,
        Installed
    }

    public enum UninstallShortcutType
    {
        Unknown,
        Application,
        Playstore
    }

    /// <summary>
    /// Every member except None carries a System.ComponentModel Description attribute holding a
    /// slash-prefixed switch string, which code can read through reflection.
    /// </summary>
    public enum PinAction
    {
        /// <summary>
        /// None has no Description, so a lookup of its switch text finds no attribute.
        /// </summary>
        None,

        [System.ComponentModel.Description("/pintb")]
        PinToTaskbar,

        [System.ComponentModel.Description("/unpintb")]
        UnpinFromTaskbar,

        [System.ComponentModel.Description("/pinsm")]
        PinToStartMenu,

        [System.ComponentModel.Description("/unpinsm")]
        UnpinFromStartMenu,

        [System.ComponentModel.Description("/sync")]
        Sync,

        [System.ComponentModel.Description("/pinall")]
        PinAll,

        [System.ComponentModel.Description("/unpinall")]
        UnpinAll,

        [System.ComponentModel.Description("/reglgp")]
        RegPolicy,

        [System.ComponentModel.Description("/unreglgp")]
        UnregPolicy
    }
}
