// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.TraceObject
{
    public interface IAppearanceSettings
    {
        IAxisSettings YAxisCommon { get; set; }

        IDiagramSettings Diagram { get; set; }

        IAxisSettings TimeAxis { get; set; }
    }
}
