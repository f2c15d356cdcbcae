// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualizationInstantiationAvailableObjects
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IVisualizationClientsReference> CurrentlyAvailableClients { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IVisualizationClientInstantiationAvailableEntry> AvailableEntries { get; }
    }
}
