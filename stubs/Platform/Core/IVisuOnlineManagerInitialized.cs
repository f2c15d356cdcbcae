// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisuOnlineManagerInitialized
    {
        void Initialize(System.Guid applicationGuid, PELTELOR.ElreVia.VisuGenerated.IGeneratedVisualizationInstance instance, PELTELOR.ElreVia.VisuGenerated.IVisuMessageManager visuMessageManager);

        void WriteVariables();

        void Dispose();
    }
}
