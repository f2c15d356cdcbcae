// Stand-in for the platform's trace object interfaces: the look of one diagram (its background
// colors and its default Y axis).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceDiagramAppearance : IArchivable
    {
        IDiagramSettings DiagramSettings { get; set; }

        IAxisSettings2 YAxisDefault { get; set; }
    }
}
