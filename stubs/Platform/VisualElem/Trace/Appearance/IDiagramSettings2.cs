// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    public interface IDiagramSettings2 : IDiagramSettings
    {
        bool UseBgColor { get; set; }
    }
}
