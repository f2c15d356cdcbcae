// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationClientInstantiationExplicitEntry
    {
        void SetBehaviourForClient(PELTELOR.ElreVia.Core.IVisualizationClientsReference client, object ic_NoInstance);

        object GetBehaviourForClient(PELTELOR.ElreVia.Core.IVisualizationClientsReference client);
    }
}
