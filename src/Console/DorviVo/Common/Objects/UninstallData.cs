/*
 * Serializable list of what an uninstall removes: shortcuts, executable names and a taskbar URL.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Common.Objects
{
    [Serializable()]
    public class UninstallData
    {
        public List<Shortcut> Shortcuts { get; set; }
        public List<String> ExeNames { get; set; }
        public string TaskbarUrl { get; set; }
    }

    [Serializable()]
    public class Shortcut
    {
        public string AppId { get; set; }
        public string FilePath { get; set; }

        /// <summary>
        /// XmlAttribute makes XmlSerializer write Type as an attribute named "type" on the Shortcut
        /// element instead of as a child element.
        /// </summary>
        [XmlAttribute("type")]
        public UninstallShortcutType Type { get; set; }
    }
}
