// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IRectangle
    {
        int Left { get; }

        int Right { get; }

        int Height { get; }

        int Top { get; }

        int Width { get; }

        bool Contains(Point ptCanvas);
    }
}
