// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualManagerObject3 : PELTELOR.ElreVia.Core.Objects.IVisualManagerObject2
    {
        object VisualizationInstantiationStorage { get; }
    }
}
