// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    public interface IDiagramSettings4 : IDiagramSettings3
    {
        EDiagramBackground DrawBackground { get; set; }

        IAxisSettings[] AdditionalYAxes { get; set; }
    }
}
