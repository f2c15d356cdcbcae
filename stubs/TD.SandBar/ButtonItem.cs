// Stand-in for TD.SandBar's ButtonItem: a tool bar button, raising Activate when clicked.
using System.Windows.Forms;

namespace TD.SandBar
{
    public class ButtonItem : ToolbarItemBase
    {
        public ButtonItem() : base(new ToolStripButton())
        {
        }

        private ToolStripButton Button
        {
            get { return (ToolStripButton)Item; }
        }

        public bool Checked
        {
            get { return Button.Checked; }
            set { Button.Checked = value; }
        }

        public AutoToggleType AutoToggle
        {
            get { return Button.CheckOnClick ? AutoToggleType.CheckOnClick : AutoToggleType.None; }
            set { Button.CheckOnClick = value == AutoToggleType.CheckOnClick; }
        }
    }
}
