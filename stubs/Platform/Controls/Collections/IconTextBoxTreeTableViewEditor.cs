// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Collections
{
    public class IconTextBoxTreeTableViewEditor
    {
        public static object TextBox { get; set; }
    }
}
