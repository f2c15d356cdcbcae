// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ControlsContrib.Menus
{
    public class PopupMenu
    {
        public PopupMenu()
        {
        }
        public PELTELOR.ElreVia.ControlsContrib.Menus.IMenuCommands MenuCommands { get; set; }

        public PELTELOR.ElreVia.ControlsContrib.Menus.MenuCommand TrackPopup(System.Drawing.Point clientPos)
        {
            throw new System.NotImplementedException();
        }
    }
}
