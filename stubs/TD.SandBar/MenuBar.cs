// Stand-in for TD.SandBar: a menu bar, the menus it holds; SetSandBarMenu makes a menu the context
// menu of a control (shown on a right click).
using System.Windows.Forms;

namespace TD.SandBar
{
    public class MenuBar : ToolBar
    {
        public enum MdiButtonDisplayMode { Always, Never, WhenMaximized }

        public MdiButtonDisplayMode MdiButtonDisplay { get; set; }

        public Form OwnerForm { get; set; }

        public bool ShowMdiSystemMenu { get; set; }

        public void SetSandBarMenu(Control control, MenuBarItem menu)
        {
            control.MouseUp += (sender, e) =>
            {
                if (e.Button == MouseButtons.Right)
                    menu.Show(control, e.Location);
            };
        }
    }
}
