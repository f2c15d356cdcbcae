// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface IFontDesc2 : IFontDesc
    {
        uint Flags { get; set; }
    }
}
