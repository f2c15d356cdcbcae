// Stand-in for the platform (declared from what its callers use): a data source that lists the tasks
// of its remote application.
using System.Collections.Generic;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    public interface IDataSourceObject2 : IDataSourceObject
    {
        IEnumerable<ITaskDescription> Tasks { get; }
    }
}
