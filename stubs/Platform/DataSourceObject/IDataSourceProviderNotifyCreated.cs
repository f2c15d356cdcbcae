// Stand-in for the platform (declared from what its callers use).
using System;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSourceProviderNotifyCreated
    {
        void ObjectCreated(int nProjectHandle, Guid guidObject);
    }
}
