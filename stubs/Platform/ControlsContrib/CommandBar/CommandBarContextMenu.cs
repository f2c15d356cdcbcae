// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ControlsContrib.CommandBar
{
    public class CommandBarContextMenu
    {
        public CommandBarContextMenu()
        {
        }
        public PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.IItems Items { get; set; }

        public void Show(CFCGfxEdControl control, object arg1)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }
}
