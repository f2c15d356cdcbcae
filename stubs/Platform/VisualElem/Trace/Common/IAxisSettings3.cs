// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    public interface IAxisSettings3 : IAxisSettings2
    {
        INamedStyleColor GridStyleColor { get; set; }

        INamedFontDescription StyleFont { get; set; }
    }
}
