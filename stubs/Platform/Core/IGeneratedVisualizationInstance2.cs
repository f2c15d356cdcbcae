// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IGeneratedVisualizationInstance2 : PELTELOR.ElreVia.VisuGenerated.IGeneratedVisualizationInstance
    {
        object VisualizationData { get; }

        object CreateOrGetClient();
    }
}
