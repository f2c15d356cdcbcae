// Stand-in for the platform's trace object interfaces: the look of one diagram (its background
// colors and its default Y axis).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceDiagramAppearance
    {
        IDiagramSettings DiagramSettings { get; set; }

        IAxisSettings2 YAxisDefault { get; set; }
    }
}
