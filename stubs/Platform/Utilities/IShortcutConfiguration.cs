// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IShortcutConfiguration
    {
        void UnassignShortcut(System.Guid command, System.Windows.Forms.Shortcut shortcut);

        System.Guid[] GetCommands(System.Windows.Forms.Shortcut shortcut);

        System.Windows.Forms.Shortcut[] GetShortcuts(System.Guid commandGuid);

        void AssignShortcut(System.Guid commandGuid, System.Windows.Forms.Shortcut shortcut);
    }
}
