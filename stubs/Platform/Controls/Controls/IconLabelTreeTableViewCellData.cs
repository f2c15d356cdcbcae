// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IconLabelTreeTableViewCellData
    {
        public IconLabelTreeTableViewCellData(object imageToShow, string parameterName)
        {
        }
        public object Label { get; set; }

        public Image Image { get; set; }
    }
}
