// Stand-in for TD.SandBar's ToolBar: a tool strip holding the bar's items, wrapping them into rows
// where they do not fit.
using System;
using System.Windows.Forms;

namespace TD.SandBar
{
    public class ToolBar : ToolStrip
    {
        public ToolBar()
        {
            Items = new ToolbarItemCollection(this);
            LayoutStyle = ToolStripLayoutStyle.Flow;
        }

        public new ToolbarItemCollection Items { get; private set; }

        /// <summary>Identifies the bar in the saved layout of its form.</summary>
        public Guid Guid { get; set; }
    }
}
