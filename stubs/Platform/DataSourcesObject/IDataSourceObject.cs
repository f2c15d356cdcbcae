// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DataSourcesObject
{
    public interface IDataSourceObject
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DataSourcesObject.Provider.IAdditionalBrowseInfo> LastAdditionalBrowseInfoResult { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        PELTELOR.ElreVia.DataSourcesObject.IProviderSettings ProviderSettings { get; }

        System.Collections.Generic.IEnumerable<string> Applications { get; }
    }
}
