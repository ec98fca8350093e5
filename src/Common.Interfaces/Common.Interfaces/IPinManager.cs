/*
 * Taskbar pinning: reports the taskbar path and whether a named item is pinned, and pins or unpins
 * one name or a list.
 */
using System.Collections.Generic;

namespace Common.Interfaces
{
    public interface IPinManager
    {
        string TaskbarPath { get; }

        bool IsPinned(string name);
        void PinAllToTaskbar(List<string> names);
        void PinToTaskbar(string name);
        void UnpinAllFromTaskbar(List<string> names);
        void UnpinFromTaskbar(string name);
    }
}
