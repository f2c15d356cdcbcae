// Stand-in for the platform's data source interfaces: a source of data source items.
namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSource
    {
        IDataSourceItem[] GetItems(bool bStructuredView);
    }
}
