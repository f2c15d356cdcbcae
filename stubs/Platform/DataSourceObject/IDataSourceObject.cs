// Stand-in for the platform's data source interfaces: a data source object of a project, the
// provider it reads its items from and the selection of items it offers.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSourceObject : IObject
    {
        IDataSourceProvider Provider { get; set; }

        IDataSourceSelection Selection { get; set; }
    }
}
