// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CheckBoxTreeTableViewRenderer
    {
        public static object CheckBoxWithReadOnly { get; set; }

        public static ITreeTableViewRenderer CheckBox { get; set; }
        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g) { }
    }
}
