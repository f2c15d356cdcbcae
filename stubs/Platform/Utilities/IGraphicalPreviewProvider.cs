// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IGraphicalPreviewProvider
    {
        void Paint(Graphics graphics, Rectangle clipRectangle);
    }
}
