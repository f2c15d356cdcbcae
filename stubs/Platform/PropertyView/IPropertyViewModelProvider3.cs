// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewModelProvider3 : PELTELOR.ElreVia.PropertyView.IPropertyViewModelProvider2
    {
        System.Guid PersistenceGuid { get; }

        PELTELOR.ElreVia.PropertyView.PropertyViewNodeExpansionType ExpansionType { get; }

        void SetExpandedNodes(System.Guid persistenceGuid, string[] expandedNodes);

        string[] GetExpandedNodes(System.Guid persistenceGuid);
    }
}
