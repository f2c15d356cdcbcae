// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariableDataSourceItem
    {
        PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo AddressInfo { get; set; }

        string Type { get; }

        string QualifiedName { get; }

        string Path { get; }

        PELTELOR.ElreVia.Core.DataSourceAccessRights AccessRight { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.TypeClass TypeClass { get; }

        string GetAttributeValue(string arg0);

        bool HasAttribute(string arg0);
    }
}
