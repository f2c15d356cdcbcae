// Stand-in for the platform's command bar controls: the items of a command bar menu.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ControlsContrib.CommandBar
{
    public class CommandBarItemCollection
    {
        private readonly ToolStrip _strip;

        public CommandBarItemCollection(ToolStrip strip)
        {
            _strip = strip;
        }

        public int Count
        {
            get { return _strip.Items.Count; }
        }

        public CommandBarItem this[int index]
        {
            get { return _strip.Items[index] as CommandBarItem; }
        }

        /// <summary>Adds a button that runs the handler when clicked.</summary>
        public CommandBarItem AddButton(string stText, EventHandler onClick)
        {
            CommandBarItem item = new CommandBarItem(stText);
            if (onClick != null)
                item.Click += onClick;
            _strip.Items.Add(item);
            return item;
        }

        public void AddSeparator()
        {
            _strip.Items.Add(new ToolStripSeparator());
        }
    }
}
