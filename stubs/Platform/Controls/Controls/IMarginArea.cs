// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IMarginArea
    {
        void Repaint();

        Point PointToClient(Point mousePosition);

        void AddExtension(TextAreaExtension currentStatementMarginExtension);
    }
}
