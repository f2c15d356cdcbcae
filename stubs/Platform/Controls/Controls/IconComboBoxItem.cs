// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IconComboBoxItem
    {
        public IconComboBoxItem(string stApplication, Icon icon, object stApplication2)
        {
        }
        public object Tag { get; set; }
    }
}
