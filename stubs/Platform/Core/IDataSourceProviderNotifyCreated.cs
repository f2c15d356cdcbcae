// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IDataSourceProviderNotifyCreated
    {
        void ObjectCreated(int nProjectHandle, Guid guidObject);
    }
}
