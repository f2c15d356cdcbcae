// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IFontDescription3 : IFontDescription2
    {
        double DoubleFontSize { get; set; }
    }
}
