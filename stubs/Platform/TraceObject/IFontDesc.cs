// Stand-in for the platform's trace object interfaces: the font of an axis (name and size).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface IFontDesc
    {
        float Size { get; set; }

        string Name { get; set; }
    }
}
