// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IOfflinePositionablePaintCommand
    {
        Rectangle SurroundingRectangle { get; }

        void Offset(int x, int y);

        void Scale(Point ptRef, double x, double y);
    }
}
