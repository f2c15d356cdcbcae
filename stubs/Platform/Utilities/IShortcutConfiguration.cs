// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IShortcutConfiguration
    {
        void UnassignShortcut(Guid command, Shortcut shortcut);

        Guid[] GetCommands(Shortcut shortcut);

        Shortcut[] GetShortcuts(Guid commandGuid);

        void AssignShortcut(Guid commandGuid, Shortcut shortcut);
    }
}
