// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CheckBoxTreeTableViewRenderer
    {
        public static object CheckBoxWithReadOnly { get; set; }

        public static PELTELOR.ElreVia.Controls.Controls.ITreeTableViewRenderer CheckBox { get; set; }
        public virtual void DrawCell(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g) { }
    }
}
