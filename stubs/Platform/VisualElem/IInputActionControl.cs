// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputActionControl
    {
        long GetPositionOffset(Control control);

        void SetPositionOffset(long lPositionOffset, Control control);

        void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds);
    }
}
