// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    public interface IDiagramSettings4 : PELTELOR.ElreVia.VisualElem.Trace.Common.IDiagramSettings3
    {
        PELTELOR.ElreVia.VisualElem.Trace.Objects.EDiagramBackground DrawBackground { get; set; }

        PELTELOR.ElreVia.TraceObject.IAxisSettings[] AdditionalYAxes { get; set; }
    }
}
