// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    public interface IDataSourceController
    {
        event EventHandler<DataSourceStateEventArgs> DataSourceStateChanged;
    }
}
