// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    public interface IDiagramSettings3 : PELTELOR.ElreVia.VisualElem.Trace.Appearance.IDiagramSettings2
    {
        PELTELOR.ElreVia.VisualElem.INamedStyleColor BgStyleColor { get; set; }
    }
}
