// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IStoreListenDeviceBinding
    {
        IEnumerable<Type> GetTypes();
    }
}
