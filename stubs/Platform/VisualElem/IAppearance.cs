// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IAppearance : PELTELOR.ElreVia.TraceObject.IAppearanceSettings
    {
        PELTELOR.ElreVia.TraceObject.IAxisSettings TimeAxis { get; }

        PELTELOR.ElreVia.VisualElem.IYAxisCommon YAxisCommon { get; }

        PELTELOR.ElreVia.VisualElem.IDiagram Diagram { get; }
    }
}
