// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IFontDescription3 : PELTELOR.ElreVia.Core.IFontDescription2
    {
        double DoubleFontSize { get; set; }
    }
}
