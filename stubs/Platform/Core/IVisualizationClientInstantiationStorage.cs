// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationClientInstantiationStorage
    {
        PELTELOR.ElreVia.Core.IVisualizationClientInstantiationExplicitEntry CreateAndAddEntry(object visualization);

        bool TryGetEntry(object visualization, out PELTELOR.ElreVia.Core.IVisualizationClientInstantiationExplicitEntry newEntry);

        void SetUseDefaultBehaviourForClient(PELTELOR.ElreVia.Core.IVisualizationClientsReference client, bool arg1);

        bool UseDefaultBehaviourForClient(PELTELOR.ElreVia.Core.IVisualizationClientsReference client);
    }
}
