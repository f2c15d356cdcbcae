// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface IFontDescription2 : IFontDescription
    {
    }
}
