// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IconLabelTreeTableViewCellData
    {
        public IconLabelTreeTableViewCellData(object imageToShow, string parameterName)
        {
        }
        public object Label { get; set; }

        public System.Drawing.Image Image { get; set; }
    }
}
