// Stand-in for TD.SandBar: a menu of a menu bar; Show pops it up and waits for the choice.
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandBar
{
    public class MenuBarItem : MenuItemBase
    {
        public MenuBarItem()
            : this(string.Empty)
        {
        }

        public MenuBarItem(string text)
            : base(text)
        {
        }

        /// <summary>The item chosen at the point of the control (its Activate is raised); null when the menu closes without a choice.</summary>
        public MenuButtonItem Show(Control control, Point point)
        {
            OnBeforePopup(new MenuPopupEventArgs());
            MenuButtonItem chosen = null;
            using (ContextMenuStrip menu = new ContextMenuStrip())
            {
                AddEntries(menu.Items, this, item => chosen = item);
                bool bClosed = false;
                menu.Closed += (sender, e) => bClosed = true;
                menu.Show(control, point);
                while (!bClosed && menu.Visible)
                    Application.DoEvents();
                Application.DoEvents();
            }
            if (chosen != null)
                chosen.PerformActivate();
            return chosen;
        }

        static void AddEntries(ToolStripItemCollection entries, MenuItemBase parent, System.Action<MenuButtonItem> choose)
        {
            foreach (MenuButtonItem item in parent.Items)
            {
                if (!item.Visible)
                    continue;
                if (item.BeginGroup && entries.Count > 0)
                    entries.Add(new ToolStripSeparator());
                MenuButtonItem current = item;
                ToolStripMenuItem entry = new ToolStripMenuItem(item.Text, item.Icon == null ? null : item.Icon.ToBitmap());
                entry.Enabled = item.Enabled;
                entry.Checked = item.Checked;
                entry.ShortcutKeys = (Keys)item.Shortcut;
                if (item.Items.Count > 0)
                    AddEntries(entry.DropDownItems, item, choose);
                else
                    entry.Click += (sender, e) => choose(current);
                entries.Add(entry);
            }
        }
    }
}
