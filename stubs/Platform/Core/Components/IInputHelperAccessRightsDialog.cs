// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IInputHelperAccessRightsDialog
    {
        bool ShowErrorProvider { get; }

        bool NoUserMgmtConfigured { get; }

        System.Collections.Generic.List<PELTELOR.ElreVia.VisualObject.IVisuAccessRightHotkeyInfo> GetEntriesForHotkeyDialog();

        void InitializeForHotkeys(System.Collections.Generic.List<PELTELOR.ElreVia.VisualObject.IVisuAccessRightHotkeyInfo> lList, System.Guid parentGuid, bool arg2);
    }
}
