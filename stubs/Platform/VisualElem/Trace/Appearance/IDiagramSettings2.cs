// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    public interface IDiagramSettings2 : PELTELOR.ElreVia.TraceObject.IDiagramSettings
    {
        bool UseBgColor { get; set; }
    }
}
