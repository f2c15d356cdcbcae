// Stand-in for the platform's controls: a drop-down list whose items (IconComboBoxItem) show an
// icon before their text.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IconComboBox : ComboBox
    {
        public IconComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                object item = Items[e.Index];
                IconComboBoxItem iconItem = item as IconComboBoxItem;
                int x = e.Bounds.Left;
                if (iconItem != null && iconItem.Icon != null)
                {
                    e.Graphics.DrawIcon(iconItem.Icon, new Rectangle(x, e.Bounds.Top, e.Bounds.Height, e.Bounds.Height));
                    x += e.Bounds.Height + 2;
                }
                using (Brush brush = new SolidBrush(e.ForeColor))
                    e.Graphics.DrawString(item.ToString(), e.Font ?? Font, brush, x, e.Bounds.Top);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
