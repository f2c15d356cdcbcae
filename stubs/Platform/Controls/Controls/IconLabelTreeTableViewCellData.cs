// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The value of a cell that shows a small image and a label (a text, or an object shown by its text).</summary>
    public class IconLabelTreeTableViewCellData : IComparable
    {
        public IconLabelTreeTableViewCellData(Image image, object stLabel)
        {
            Image = image;
            Label = stLabel;
        }

        public Image Image { get; set; }

        public object Label { get; set; }

        public int CompareTo(object obj)
        {
            IconLabelTreeTableViewCellData other = obj as IconLabelTreeTableViewCellData;
            return string.Compare(Label != null ? Label.ToString() : null, other != null ? (other.Label != null ? other.Label.ToString() : null) : obj != null ? obj.ToString() : null, StringComparison.CurrentCulture);
        }

        public override string ToString()
        {
            return Label != null ? Label.ToString() : string.Empty;
        }
    }
}
