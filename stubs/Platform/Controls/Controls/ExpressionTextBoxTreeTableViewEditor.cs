// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ExpressionTextBoxTreeTableViewEditor
    {
        public static PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditor TextBox { get; set; }
    }
}
