// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.ControlsContrib.Menus
{
    public class PopupMenu
    {
        public PopupMenu()
        {
        }
        public IMenuCommands MenuCommands { get; set; }

        public MenuCommand TrackPopup(Point clientPos)
        {
            throw new NotImplementedException();
        }
    }
}
