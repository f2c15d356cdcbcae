// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewModelProvider3 : IPropertyViewModelProvider2
    {
        Guid PersistenceGuid { get; }

        PropertyViewNodeExpansionType ExpansionType { get; }

        void SetExpandedNodes(Guid persistenceGuid, string[] expandedNodes);

        string[] GetExpandedNodes(Guid persistenceGuid);
    }
}
