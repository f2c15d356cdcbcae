// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ControlsContrib.Menus
{
    public class TableViewExContextMenuEventArgs : System.EventArgs
    {
        public object ClientPosition { get; set; }
    }
}
