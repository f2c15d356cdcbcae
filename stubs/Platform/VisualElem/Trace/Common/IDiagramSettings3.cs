// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem.Trace.Appearance;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    public interface IDiagramSettings3 : IDiagramSettings2
    {
        INamedStyleColor BgStyleColor { get; set; }
    }
}
