// Stand-in for TD.SandBar's StatusBarItem: a text field of a status bar.
using System.Windows.Forms;

namespace TD.SandBar
{
    public class StatusBarItem : ToolbarItemBase
    {
        public StatusBarItem() : base(new ToolStripStatusLabel())
        {
        }

        /// <summary>The least width of the field in pixels.</summary>
        public int MinimumSize
        {
            get { return Item.Width; }
            set { ((ToolStripStatusLabel)Item).AutoSize = value == 0; if (value > 0) Item.Width = value; }
        }
    }
}
