// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualObject.ElementVisitors;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IHotkeyInput2 : IHotkeyInput
    {
        List<IVisuAccessRightHotkeyInfo> AccessRights { get; set; }
    }
}
