// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface IFontDesc2 : PELTELOR.ElreVia.Core.Objects.IFontDesc
    {
        uint Flags { get; set; }

        float Size { get; set; }

        string Name { get; set; }
    }
}
