// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>An item of an icon combo box: its text, its icon and the value it stands for.</summary>
    public class IconComboBoxItem
    {
        public IconComboBoxItem(string stText, Icon icon, object tag)
        {
            Text = stText;
            Icon = icon;
            Tag = tag;
        }

        public string Text { get; set; }

        public Icon Icon { get; set; }

        public object Tag { get; set; }

        public override string ToString()
        {
            return Text ?? string.Empty;
        }
    }
}
