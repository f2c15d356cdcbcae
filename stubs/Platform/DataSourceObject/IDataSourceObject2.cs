// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSourceObject2 : IDataSourceObject
    {
        IEnumerable<ITaskDescription> Tasks { get; }
    }
}
