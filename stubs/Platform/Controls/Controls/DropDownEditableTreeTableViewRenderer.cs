// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class DropDownEditableTreeTableViewRenderer
    {
        public DropDownEditableTreeTableViewRenderer(bool arg0, short nBorderLength, string strDescText)
        {
        }
    }
}
