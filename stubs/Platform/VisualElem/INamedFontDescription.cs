// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface INamedFontDescription : IFontDescription
    {
        object Color { get; }

        string Identifier { get; }

        FontStyle Style { get; }

        int Size { get; }

        string Name { get; }

        string LocalizedName { get; }
    }
}
