// Stand-in for the platform's command bar controls: a button of a command bar menu.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ControlsContrib.CommandBar
{
    public class CommandBarItem : ToolStripMenuItem
    {
        public CommandBarItem(string stText)
            : base(stText)
        {
        }

        public bool IsEnabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }
    }
}
