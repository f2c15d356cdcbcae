// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IFontDescription
    {
        object Color { get; }

        string Name { get; }

        FontStyle Style { get; }

        int Size { get; }
    }
}
