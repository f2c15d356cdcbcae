// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CheckBoxTreeTableViewEditor
    {
        public static PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditor CheckBox { get; set; }
    }
}
