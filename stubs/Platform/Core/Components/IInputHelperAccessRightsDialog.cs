// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IInputHelperAccessRightsDialog
    {
        bool ShowErrorProvider { get; }

        bool NoUserMgmtConfigured { get; }

        List<IVisuAccessRightHotkeyInfo> GetEntriesForHotkeyDialog();

        void InitializeForHotkeys(List<IVisuAccessRightHotkeyInfo> lList, Guid parentGuid, bool arg2);
    }
}
