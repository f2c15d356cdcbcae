// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationTargetProperties2 : IVisualizationTargetProperties
    {
        IAvailableTargetConstraintsProvider AvailableTargetConstraints { get; }
    }
}
