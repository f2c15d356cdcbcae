// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IFontDescription
    {
        object Color { get; }

        string Name { get; }

        System.Drawing.FontStyle Style { get; }

        int Size { get; }
    }
}
