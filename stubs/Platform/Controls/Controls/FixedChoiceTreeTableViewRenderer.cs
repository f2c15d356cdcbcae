// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Collections;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// Draws a value out of a fixed list of items: an int value is the index of the item shown
    /// (none for an index of no item, -1), any other value is shown itself.
    /// </summary>
    public class FixedChoiceTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        private readonly ArrayList _items;

        public FixedChoiceTreeTableViewRenderer(ICollection items)
            : base(false)
        {
            _items = items != null ? new ArrayList(items) : new ArrayList();
        }

        protected override string ConvertToString(object value)
        {
            if (value is int)
                return (int)value >= 0 && (int)value < _items.Count ? base.ConvertToString(_items[(int)value]) : string.Empty;
            return base.ConvertToString(value);
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            int width = base.GetPreferredWidth(node, nColumnIndex, g);
            foreach (object item in _items)
                width = System.Math.Max(width, MeasureText(node, nColumnIndex, g, base.ConvertToString(item)));
            return width;
        }
    }
}
