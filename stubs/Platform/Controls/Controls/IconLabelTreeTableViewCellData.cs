// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The value of a cell that shows a small image and a label.</summary>
    public class IconLabelTreeTableViewCellData : IComparable
    {
        public IconLabelTreeTableViewCellData(Image image, string stLabel)
        {
            Image = image;
            Label = stLabel;
        }

        public Image Image { get; set; }

        public string Label { get; set; }

        public int CompareTo(object obj)
        {
            IconLabelTreeTableViewCellData other = obj as IconLabelTreeTableViewCellData;
            return string.Compare(Label, other != null ? other.Label : obj != null ? obj.ToString() : null, StringComparison.CurrentCulture);
        }

        public override string ToString()
        {
            return Label ?? string.Empty;
        }
    }
}
