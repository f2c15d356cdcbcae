// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDataSourceObject2 : IDataSourceObject
    {
        IEnumerable<ITaskDescription> Tasks { get; }
    }
}
