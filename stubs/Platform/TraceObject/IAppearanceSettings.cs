// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface IAppearanceSettings
    {
        PELTELOR.ElreVia.TraceObject.IAxisSettings YAxisCommon { get; set; }

        PELTELOR.ElreVia.TraceObject.IDiagramSettings Diagram { get; set; }

        PELTELOR.ElreVia.TraceObject.IAxisSettings TimeAxis { get; set; }
    }
}
