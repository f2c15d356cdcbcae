// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDataSourceProvider
    {
        PELTELOR.ElreVia.Core.IDataSourceProviderSourceNode ProviderSource { get; set; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }

        PELTELOR.ElreVia.Core.IDataSourceProviderSourceNode[] GetPossibleProviderSources(int nProjectHandle, System.Guid guidObject);

        PELTELOR.ElreVia.DataSourceObject.IDataSourceItem[] GetItems(bool arg0);

        bool AddLanguageModelSnippet(System.Xml.XmlWriter xmlwriter);
    }
}
