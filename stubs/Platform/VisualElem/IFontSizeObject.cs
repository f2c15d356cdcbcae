// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IFontSizeObject
    {
        string Expression { get; }

        string Unit { get; }
    }
}
