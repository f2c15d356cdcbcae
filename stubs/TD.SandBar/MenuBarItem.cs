// Stand-in for TD.SandBar: a menu of a menu bar; Show pops it up and waits for the choice.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandBar
{
    public class MenuBarItem
    {
        public MenuBarItem(string text)
        {
            Text = text;
            Items = new List<MenuButtonItem>();
        }

        public string Text { get; set; }

        public List<MenuButtonItem> Items { get; private set; }

        /// <summary>The item chosen at the point of the control; null when the menu closes without a choice.</summary>
        public MenuButtonItem Show(Control control, Point point)
        {
            MenuButtonItem chosen = null;
            using (ContextMenuStrip menu = new ContextMenuStrip())
            {
                foreach (MenuButtonItem item in Items)
                {
                    if (item.BeginGroup && menu.Items.Count > 0)
                        menu.Items.Add(new ToolStripSeparator());
                    MenuButtonItem current = item;
                    ToolStripMenuItem entry = new ToolStripMenuItem(item.Text, item.Icon == null ? null : item.Icon.ToBitmap(), (sender, e) => chosen = current);
                    entry.Enabled = item.Enabled;
                    entry.Checked = item.Checked;
                    menu.Items.Add(entry);
                }
                bool bClosed = false;
                menu.Closed += (sender, e) => bClosed = true;
                menu.Show(control, point);
                while (!bClosed && menu.Visible)
                    Application.DoEvents();
                Application.DoEvents();
            }
            return chosen;
        }
    }
}
