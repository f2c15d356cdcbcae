// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDataSourceObject2 : PELTELOR.ElreVia.DataSourcesObject.IDataSourceObject
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DataSourcesObject.Provider.ITaskDescription> Tasks { get; }
    }
}
