// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ControlsContrib.Menus
{
    public class MenuCommand
    {
        public MenuCommand(string goToSourceCodeCommandName)
        {
        }
        public bool Enabled { get; set; }

        public object Checked { get; set; }

        public object Tag { get; set; }
    }
}
