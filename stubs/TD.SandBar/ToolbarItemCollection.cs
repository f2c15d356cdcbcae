// Stand-in for TD.SandBar's item collection of a bar: adding an item shows it on the bar.
using System.Collections.Generic;
using System.Windows.Forms;

namespace TD.SandBar
{
    public class ToolbarItemCollection : List<ToolbarItemBase>
    {
        private readonly ToolStrip _strip;

        internal ToolbarItemCollection(ToolStrip strip)
        {
            _strip = strip;
        }

        public new void Add(ToolbarItemBase item)
        {
            base.Add(item);
            if (item.BeginGroup && _strip.Items.Count > 0)
                _strip.Items.Add(new ToolStripSeparator());
            _strip.Items.Add(item.Item);
        }

        public new void Clear()
        {
            base.Clear();
            _strip.Items.Clear();
        }

        public new void AddRange(IEnumerable<ToolbarItemBase> items)
        {
            foreach (ToolbarItemBase item in items)
                Add(item);
        }
    }
}
