// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualManagerObject3 : IVisualManagerObject2
    {
        object VisualizationInstantiationStorage { get; }
    }
}
