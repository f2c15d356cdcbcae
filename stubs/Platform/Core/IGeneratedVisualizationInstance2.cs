// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core
{
    public interface IGeneratedVisualizationInstance2 : IGeneratedVisualizationInstance
    {

        object CreateOrGetClient();
    }
}
