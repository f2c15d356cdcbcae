// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface INamedFontDescription : IFontDescription
    {

        string Identifier { get; }

        string LocalizedName { get; }
    }
}
