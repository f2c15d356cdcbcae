// Stand-in for the platform (declared from what its callers use).

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IVariableDataSourceItem
    {
        IAddressInfo AddressInfo { get; set; }

        string Type { get; }

        string QualifiedName { get; }

        string Path { get; }

        DataSourceAccessRights AccessRight { get; set; }

        TypeClass TypeClass { get; }

        string GetAttributeValue(string arg0);

        bool HasAttribute(string arg0);
    }
}
