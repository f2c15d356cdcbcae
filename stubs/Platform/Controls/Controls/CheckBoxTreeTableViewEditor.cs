// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CheckBoxTreeTableViewEditor
    {
        public static ITreeTableViewEditor CheckBox { get; set; }
    }
}
