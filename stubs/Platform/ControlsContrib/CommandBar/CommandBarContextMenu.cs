// Stand-in for the platform's command bar controls: a context menu of buttons and separators.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ControlsContrib.CommandBar
{
    public class CommandBarContextMenu : ContextMenuStrip
    {
        private readonly CommandBarItemCollection _items;

        public CommandBarContextMenu()
        {
            _items = new CommandBarItemCollection(this);
        }

        public new CommandBarItemCollection Items
        {
            get { return _items; }
        }

        public new void Show(Control control, Point position)
        {
            base.Show(control, position);
        }
    }
}
