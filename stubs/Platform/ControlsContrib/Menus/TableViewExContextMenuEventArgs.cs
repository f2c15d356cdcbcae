// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ControlsContrib.Menus
{
    public class TableViewExContextMenuEventArgs : EventArgs
    {
        public System.Drawing.Point ClientPosition { get; set; }
    }
}
