/*
 * Serializable settings model for one Android package as the client receives it. It holds the
 * package name and download URL, display text, an MD5 hash, and nested option objects for emulator
 * key bindings, a window opened on close, a URL shortcut, an embedded browser and idle timeouts.
 * ApplicationData extends ApplicationDataBase, so it also carries the shared terms-of-service,
 * icon and media URLs. The classes only hold data and nothing here validates or defaults them, so
 * any list or nested option can be null after deserialization and readers must check.
 */
using System;
using System.Collections.Generic;

namespace Common.Objects
{
    [Serializable]
    public class ApplicationData : ApplicationDataBase
    {
        public string ApkPackageName { get; set; }
        public string ApkUrl { get; set; }
        public bool ForceInstallApk { get; set; }
        public string Orientation { get; set; }
        public string ApkImageUrl { get; set; }
        public string SiteName { get; set; }
        public string AppName { get; set; }
        public string Publisher { get; set; }
        public string TrademarkString { get; set; }
        public bool NeedGoogleAccount { get; set; }
        public string MD5Hash { get; set; }
        public string ReferrerUrl { get; set; }
        public string Gpu { get; set; }
        public EmulatorOption EmulatorOptions { get; set; }
        public List<string> EmulatorCommands { get; set; }
        public OpenWindowOnClose OpenWindowOnClose { get; set; }
        public UrlShortcut UrlShortcut { get; set; }
        public WebBrowserOption WebBrowserOptions { get; set; }
        public IdleOption IdleOptions { get; set; }
        public string GoogleAnalyticsId { get; set; }

        /// <summary>
        /// AdditionalFiles and SplitFiles have the same shape as the AdditionalFiles and SplitFiles
        /// history lists on InstallationHistory, which keep a status per file.
        /// </summary>
        public List<AdditionalFile> AdditionalFiles { get; set; }
        public List<SplitFile> SplitFiles { get; set; }

        /// <summary>
        /// VersionCode is a long, like the VersionCode fields on AdditionalFile and
        /// InstallationHistory, so the values can be compared directly.
        /// </summary>
        public long VersionCode { get; set; }
        public long ApkDownloadSize { get; set; }
        public bool ApkNeedReinstall { get; set; }
    }

    /// <summary>
    /// Groups the five kinds of key binding with an optional overall binding size; each list may be
    /// absent.
    /// </summary>
    [Serializable]
    public class EmulatorOption
    {
        public List<KeyBindingSwipe> KeyBindingSwipes { get; set; }
        public List<KeyBindingTap> KeyBindingTaps { get; set; }
        public List<KeyBindingsJoy> KeyBindingsJoy { get; set; }
        public List<KeyBindingsTilt> KeyBindingsTilt { get; set; }
        public List<KeyBindingsMultiTouch> KeyBindingsMultiTouch { get; set; }
        /// <summary>
        /// These sizes are nullable so that a size left out can be told apart from an explicit 0.
        /// The coordinates in the binding classes are plain ints that stay 0 when unset.
        /// </summary>
        public int? KeyBindingsSizeH { get; set; }
        public int? KeyBindingsSizeW { get; set; }
    }

    /// <summary>
    /// A swipe binding maps a key to a drag from point (X1, Y1) to point (X2, Y2).
    /// </summary>
    [Serializable]
    public class KeyBindingSwipe
    {
        public string Key { get; set; }
        public string Description { get; set; }
        public int X1 { get; set; }
        public int X2 { get; set; }
        public int Y1 { get; set; }
        public int Y2 { get; set; }
    }

    [Serializable]
    public class KeyBindingTap
    {
        public string Key { get; set; }
        public string Description { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    /// <summary>
    /// A joystick binding is a centre point (X, Y) with a Radius, plus a key and a description for
    /// each of the four directions.
    /// </summary>
    [Serializable]
    public class KeyBindingsJoy
    {
        public string KeyUp { get; set; }
        public string KeyUpDescription { get; set; }
        public string KeyDown { get; set; }
        public string KeyDownDescription { get; set; }
        public string KeyLeft { get; set; }
        public string KeyLeftDescription { get; set; }
        public string KeyRight { get; set; }
        public string KeyRightDescription { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Radius { get; set; }
    }

    [Serializable]
    public class KeyBindingsTilt
    {
        public string KeyDown { get; set; }
        public string KeyLeft { get; set; }
        public string KeyRight { get; set; }
        public string KeyUp { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    /// <summary>
    /// Unlike the other bindings, a multi-touch binding has no coordinates; its hold and touch
    /// types are free-form strings.
    /// </summary>
    [Serializable]
    public class KeyBindingsMultiTouch
    {
        public string Description { get; set; }
        public string HoldType { get; set; }
        public string Key { get; set; }
        public string MultiTouchType { get; set; }
    }

    [Serializable]
    public class OpenWindowOnClose
    {
        public string Url { get; set; }
        /// <summary>
        /// Mode is an enum value, so it takes the enum's zero member when it is not set.
        /// </summary>
        public WindowMode Mode { get; set; }
    }

    [Serializable]
    public class UrlShortcut
    {
        public string Caption { get; set; }
        public string Url { get; set; }
        public string IconUrl { get; set; }
    }

    /// <summary>
    /// Url, plus the position and size of the browser area given as four ints.
    /// </summary>
    [Serializable]
    public class WebBrowserOption
    {
        public string Url { get; set; }
        public int LocationX { get; set; }
        public int LocationY { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    [Serializable]
    public class IdleOption
    {
        /// <summary>
        /// Both timeouts are whole seconds; when they are not set, each stays 0.
        /// </summary>
        public int IdleUserTimeoutSeconds { get; set; }
        public int InactiveWindowTimeoutSeconds { get; set; }
    }
}
