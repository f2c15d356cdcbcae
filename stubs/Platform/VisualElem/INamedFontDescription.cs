// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface INamedFontDescription : PELTELOR.ElreVia.VisualElem.IFontDescription
    {
        object Color { get; }

        string Identifier { get; }

        System.Drawing.FontStyle Style { get; }

        int Size { get; }

        string Name { get; }

        string LocalizedName { get; }
    }
}
