// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IAdditionalFontStyle
    {
        FontStyleFlags AdditionalFontStyle { get; set; }
    }
}
