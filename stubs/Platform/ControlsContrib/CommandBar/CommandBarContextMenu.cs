// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ControlsContrib.CommandBar
{
    public class CommandBarContextMenu
    {
        public CommandBarContextMenu()
        {
        }
        public PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.IItems Items { get; set; }

        public void Show(PELTELOR.ElreVia.Controls.Controls.CFCGfxEdControl control, object arg1)
        {
            throw new System.NotImplementedException();
        }

        public void Dispose()
        {
            throw new System.NotImplementedException();
        }
    }
}
